// The scenes of the build, one builder each. A builder makes the scene's root objects and sets only
// what the scene (or a prefab it spawns) holds that the code cannot find by Transform.Find on a
// placeholder: the roots the code searches by type, inspector references, positions, tags and colliders.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    public static void register()
    {
        add("start", start);
        add("loading", loading);
        add("main", main);
        add("login", login);
        for (int map_idx = 1; map_idx <= 4; map_idx++) add("map_" + map_idx, map);
        add("lab_apiserver", lab_apiserver);
        add("CUITest_Login", ui_test);
    }

    static void add(string name, Action builder) => EngineLoop.register_scene(name, () =>
    {
        Console.WriteLine("[scene] " + name);
        builder();
    });

    // A root standing for scene content that is not written: a placeholder, so Find makes its children.
    static GameObject root(string scene, string name, Vector3 position = default)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("scenes/" + scene + "/" + name), position, Quaternion.identity);
        go.name = name;
        return go;
    }

    static GameObject child(GameObject parent, string path, Vector3 position = default)
    {
        Transform t = parent.transform.Find(path);
        t.localPosition = position;
        return t.gameObject;
    }

    // An inspector field the class keeps private ([SerializeField]).
    static void set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // scene "start", the first scene: loads the loading and main scenes.
    static void start()
    {
        new GameObject("start").AddComponent<CStartSceneManager>();
    }

    // The developer pages log in without asking the gateway for the API server (serverinfo): the API
    // server is the one the gateway setting names, as the game server stand-in answers serverinfo.
    // Their logins fill the user through User.update_from_server, which reads the design tables
    // (achievements): the page's scene holds the table manager with its tables loaded, as main's
    // game manager loads them.
    static void dev_api_server()
    {
        CMirotraApiManager.Instance.set_apiserver_addr(CMirotraApiManager.GATEWAY_SERVER_URL);
        CTableManager.Instance.initialize();
    }

    // scene "lab_apiserver", the developer page of API calls (CApiTestManager reloads it by this name),
    // with its login and ranking panels. The senders it calls save through the game manager, read its hero
    // manager (hire cost) and the UI's main list (new items), and CNetLoading finds the UI in the scene:
    // the scene holds a game manager (its Awake registers the API callbacks before the page's Start takes
    // them back; with no wall it stops before making the UI and loading login) and the game's UI.
    static void lab_apiserver()
    {
        dev_api_server();
        GameObject page = root("lab_apiserver", "api_test");
        page.AddComponent<CApiTestManager>();
        child(page, "panel_login").AddComponent<CTestLoginPage>();
        child(page, "panel_ranking").AddComponent<CTestRankingPage>();
        // The input fields the pages read their numbers from.
        foreach (string field in new[] { "input_dev_item_idx", "input_dev_item_quantity", "input_dev_cash_quantity",
            "input_dev_skillpoint_quantity", "input_takemail", "input_openbox", "input_repairitem", "input_enhanceitem",
            "input_disassembleitem", "input_registerhero", "input_openskill_char", "input_openskill_skill",
            "input_upgradeskill_char", "input_upgradeskill_skill", "panel_ranking/input_save_score",
            "panel_ranking/input_save_expedition_score" })
            child(page, field).AddComponent<UnityEngine.UI.InputField>();
        GameObject gm = root("lab_apiserver", "game_manager");
        gm.AddComponent<CGameManager>().hero_manager = child(gm, "hero_manager").AddComponent<CHeroManager>();
        CUIManager.create_ui();
    }

    // scene "CUITest_Login", the developer pages of the login UI: the login page, and its option popup
    // (hidden until a login) beside it.
    static void ui_test()
    {
        dev_api_server();
        GameObject ui = root("CUITest_Login", "UI Root");
        child(ui, "login").AddComponent<CUITest_Login>();
        GameObject option = child(ui, "popup_option");
        option.SetActive(false);
        option.AddComponent<CUITest_Option>();
    }

    // scene "loading": the loading bar, found by CLoadingManager under its UIRoot.
    static void loading()
    {
        GameObject go = root("loading", "loading_manager");
        child(go, "UI Root").AddComponent<UIRoot>();
        GameObject gauge = child(go, "UI Root/loading/gauge");
        gauge.AddComponent<UISlider>().value = 0f;
        gauge.AddComponent<ProgressLog>();
        go.AddComponent<CLoadingManager>();
    }

    // The panels of the UI prefab (Export/UI_2D) that CUIManager registers are saved hidden: their
    // scripts wake when first shown.
    static readonly string[] ui_panels =
    {
        "touch", "main", "main_day", "main_list", "main_button", "menu_button", "popup_skilltree", "popup_equip",
        "popup_equip_info", "popup_option", "popup_language", "popup_onebutton", "popup_twobutton", "popup_twobutton_buy",
        "popup_twobutton_info", "popup_threebutton", "popup_facebook", "popup_reward", "popup_achievement", "loading",
        "popup_ad", "popup_rank", "popup_expedition", "popup_expedition_start", "popup_expedition_rank",
        "popup_expedition_prize", "popup_dailygift", "popup_character", "popup_survival", "menu_survival", "main_survival",
        "tutorial", "popup_flag", "popup_rate", "popup_dressshop", "popup_money", "popup_time",
    };

    // scene "main": the game manager, the sub-managers its inspector points at (the skill manager with
    // its skills), the zombie prefabs of the spawn manager, and the dress shop's preview.
    static void main()
    {
        GameObject ui = Resources.Load<GameObject>("Export/UI_2D");
        foreach (string panel in ui_panels) child(ui, "Anchor_center/" + panel).SetActive(false);
        child(ui, "Camera").AddComponent<UICamera>(); // NGUI's camera, UICamera.mainCamera (CMain.show_item_up)

        GameObject go = root("main", "game_manager");
        CGameManager gm = go.AddComponent<CGameManager>();
        gm.hero_manager = child(go, "hero_manager").AddComponent<CHeroManager>();
        gm.skill_manager = child(go, "skill_manager").AddComponent<CSkillManager>();
        gm.wall_manager = child(go, "wall_manager").AddComponent<CWallManager>();
        gm.spawn_manager = child(go, "spawn_manager").AddComponent<CSpawnManager>();
        gm.stage_manager = child(go, "stage_manager").AddComponent<CStageManager>();
        gm.stage_lighting_manager = child(go, "stage_lighting_manager").AddComponent<CStageLightingManager>();
        gm.bgm_manager = child(go, "bgm_manager").AddComponent<CBGMManager>();
        gm.bgm_manager.audio = gm.bgm_manager.GetComponent<AudioSource>();
        gm.local_offtime_manager = child(go, "local_offtime_manager").AddComponent<CLocalOffTimeManager>();

        // The shadow clone's prefab is a hero, copied by AS_BunshinMagic's Awake.
        hero(Resources.Load<GameObject>("prefab/hero/hero_5_shadow"));
        GameObject skills = gm.skill_manager.gameObject;
        foreach (Type skill in new[] { typeof(AS_CarpetBombing), typeof(AS_BunshinMagic), typeof(AS_MissileBombing),
            typeof(AS_IncreasedReloadSpeed), typeof(AS_IncreasedNPCAttackSpeed), typeof(AS_StrengthBarrier),
            typeof(AS_IncreasedCriticalChance), typeof(AS_IncreasedGoldChance), typeof(AS_IncreasedDamage) })
            child(skills, skill.Name).AddComponent(skill);
        set(skills.GetComponentInChildren<AS_CarpetBombing>(), "world_shadow", child(skills, "AS_CarpetBombing/world_shadow"));
        // The carpet bombing's shell: its body, the blast it leaves and the blast's range.
        GameObject mortar = Resources.Load<GameObject>("prefab/projectile/mortar");
        var shell = mortar.GetComponent<CProjectileMortar>();
        set(shell, "rigid_body", mortar.GetComponent<Rigidbody>());
        set(shell, "hit_effect", Resources.Load<GameObject>("prefab/hit_effect/hit_mortar"));
        set(shell, "explosion_range", 3f);
        set(shell, "explosion_force", 5f);
        set(skills.GetComponentInChildren<AS_CarpetBombing>(), "projectile", mortar);
        set(skills.GetComponentInChildren<AS_MissileBombing>(), "bomb_shadow_effect", child(skills, "AS_MissileBombing/bomb_shadow_effect"));
        set(skills.GetComponentInChildren<AS_MissileBombing>(), "bomb_object", Resources.Load<GameObject>("prefab/hit_effect/missile_bombing"));

        // The supply drone prefab carries its box (tapped, it falls by physics) under it.
        GameObject box = child(Resources.Load<GameObject>("prefab/item/Drone"), "box", new Vector3(0f, -1f, 0f));
        box.AddComponent<CSupplyDroneBox>();
        box.AddComponent<BoxCollider>();

        set(gm.spawn_manager, "small", new[] { zombie("zombie_small", 2f) });
        set(gm.spawn_manager, "medium", new[] { zombie("zombie_medium", 1.5f) });
        set(gm.spawn_manager, "large", new[] { zombie("zombie_large", 1f) });

        // The dress shop's 3D preview: its camera, the root the costume turns on and the drag zone.
        root("main", "preview_manager").AddComponent<CPreviewManager>();
    }

    // A zombie prefab: the parts its script points at, its stats and clip names, and its collider
    // tagged Target that the projectiles hit.
    static GameObject zombie(string name, float move_speed)
    {
        GameObject prefab = Resources.Load<GameObject>("prefab/monster/" + name);
        prefab.tag = "Target";
        prefab.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        prefab.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
        CZombie zombie = prefab.GetComponent<CZombie>();
        zombie.hit_point = child(prefab, "hit_point", new Vector3(0f, 1f, 0f)).transform;
        zombie.agent = prefab.GetComponent<UnityEngine.AI.NavMeshAgent>();
        zombie.anim = prefab.GetComponent<Animation>();
        var attack = new AnimationClip();          // its blow lands half-way through the clip
        attack.AddEvent(new AnimationEvent { functionName = "on_attack", floatParameter = 1f, time = 0.5f });
        zombie.anim.AddClip(attack, "attack");
        zombie.parts_of_body = new[] { prefab.GetComponent<CPartsOfBody>() };
        zombie.hit_interaction = prefab.GetComponent<CHitInteraction>();
        zombie.dissolve = prefab.GetComponent<CDissolve>();
        zombie.cc_burn = prefab.GetComponent<CCrowdControlBurn>();
        zombie.cc_freeze = prefab.GetComponent<CCrowdControlFreeze>();
        foreach (CCrowdControl cc in new CCrowdControl[] { zombie.cc_burn, zombie.cc_freeze })
        {
            set(cc, "target", zombie);
            set(cc, "body", prefab.GetComponent<MeshRenderer>());
            set(cc, "effect", child(prefab, cc.GetType().Name).GetComponent<ParticleSystem>());
        }
        zombie.monster_info = new CMonster.MonsterInfo { move_speed = move_speed, attack_range = 1.5f, attack_delay_time = 0.5f, attack_rate_time = 1f, knockdown_duration = 0.5f };
        zombie.monster_animations = new CMonster.MonsterAnimations { spawn = "spawn", idle = "idle", walk = "walk", run = "run", knockdown = "knockdown", attack = "attack", death = "death", headshot = "headshot" };
        zombie.monster_sound_fx.audio = prefab.GetComponent<AudioSource>();
        return prefab;
    }

    // scene "login": the login page and its message box, found by CLoginManager under its UIRoot.
    static void login()
    {
        GameObject go = root("login", "login_manager");
        child(go, "UI Root").AddComponent<UIRoot>();
        child(go, "UI Root/login");
        child(go, "UI Root/popup_onebutton");
        go.AddComponent<CLoginManager>();
    }

    // scene "map_N" (N = 1 to 4, the map types of the lighting table): the camera, the ground (tagged
    // Map), the scenery, the HUD, the spawn points of heroes (behind the wall), wall and zombies (up
    // the road on +z), and the prefabs placed there: the HUD's health bar, walls, heroes with their
    // weapons, and the projectiles the weapons fire (named by the tables and RSC's folders, which the
    // main scene has loaded by now).
    static void map()
    {
        root("map", "Main Camera", new Vector3(0f, 10f, -14f)).AddComponent<Camera>().tag = "MainCamera";
        GameObject ground = root("map", "ground", new Vector3(0f, -0.5f, 20f));
        ground.tag = "Map";
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 80f);
        root("map", "environment").AddComponent<CEnvironment>();
        root("map", "HUD").AddComponent<HUDRoot>();
        GameObject health_bar = RSC.Get("HUD_health");
        set(health_bar.GetComponent<HUDHealth>(), "health", child(health_bar, "health").transform);

        GameObject points = root("map", "spawn_points");
        var heroes = points.AddComponent<CSpawnPointHero>();
        heroes.hero_spawn_point = new Transform[9];
        for (int i = 0; i < 9; i++) heroes.hero_spawn_point[i] = child(points, "hero_" + (i + 1), new Vector3(i % 3 * 2f - 2f, 0f, -2f - i / 3 * 1.5f)).transform;
        points.AddComponent<CSpawnPointWall>().wall_spawn_point = child(points, "wall").transform;
        points.AddComponent<CSpawnPointMonster>().spawn_point = new[]
        {
            child(points, "zombie_1", new Vector3(-3f, 0f, 30f)).transform, child(points, "zombie_2", new Vector3(0f, 0f, 30f)).transform,
            child(points, "zombie_3", new Vector3(3f, 0f, 30f)).transform,
        };

        for (int i = 1; i <= 6; i++) wall(RSC.Get("wall_" + i));
        foreach (RefHeroSkin skin in CTableManager.Instance.hero_skin.Values) hero(Resources.Load<GameObject>("prefab/hero/" + skin.prefab_name));
        foreach (RefItemType type in CTableManager.Instance.item_type.Values)
        {
            GameObject weapon = Resources.Load<GameObject>("prefab/weapon/weapon_" + type.name);
            weapon.GetComponent<CWeapon>().shoot_point = child(weapon, "shoot_point", new Vector3(0f, 1.2f, 0.5f)).transform;
        }
        foreach (RefBulletType bullet in CTableManager.Instance.bullet_type.Values) projectile(bullet);
    }

    // A wall prefab (wall_N, made through RSC): its models, hit animation and sound.
    static void wall(GameObject prefab)
    {
        CWall wall = prefab.GetComponent<CWall>();
        set(wall, "orign_object", child(prefab, "orign"));
        set(wall, "broken_object", child(prefab, "broken"));
        set(wall, "anim", prefab.GetComponent<Animation>());
        set(wall, "audio", prefab.GetComponent<AudioSource>());
        set(wall, "hit_interaction", prefab.GetComponent<CHitInteraction>());
    }

    // A hero prefab (prefab/hero/<skin>): its mount, animation and points.
    static void hero(GameObject prefab)
    {
        CCharacter hero = prefab.GetComponent<CCharacter>();
        hero.mount_info = prefab.GetComponent<CCharacterMountInfo>();
        hero.mount_info.root_weapon = child(prefab, "root_weapon").transform;
        hero.animation = prefab.GetComponent<CCharacterAnimation>();
        set(hero.animation, "anim", prefab.GetComponent<Animation>());
        set(hero, "shop_point", child(prefab, "shop_point").transform);
        hero.foot_point = child(prefab, "foot_point").transform;
    }

    // A projectile prefab (the bullet type's name, made through RSC): its script by the bullet's track
    // (1 straight, 2 grenade arc, 3 rocket), its body, a trigger as long as one frame's flight, and
    // the hit effect it leaves, which destroys itself a second later (CAutoDestroy, a prefab-only script).
    static void projectile(RefBulletType bullet)
    {
        GameObject prefab = RSC.Get(bullet.name);
        Type script = bullet.track_type == 2 ? typeof(CProjectileGrenade) : bullet.track_type == 3 ? typeof(CProjectileRocket) : typeof(CBullet);
        var projectile = (CProjectile)prefab.GetComponent(script);
        set(projectile, "rigid_body", prefab.GetComponent<Rigidbody>());
        var trigger = prefab.GetComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(0.2f, 0.2f, bullet.speed * EngineLoop.frame_step);
        GameObject hit = RSC.Get("hit_" + bullet.name);
        set(hit.GetComponent<CAutoDestroy>(), "duration", 1f);   // the effect's prefab goes away on its own timer
        if (script == typeof(CBullet)) { set(projectile, "hit_particle", hit); set(projectile, "test_hit_particle", hit); }
        else { set(projectile, "hit_effect", hit); set(projectile, "explosion_range", (float)bullet.splash); set(projectile, "explosion_force", 5f); }
    }
}
