// The scenes of the build, one builder each. A builder makes the scene's root objects and sets only
// what the scene holds that the code cannot find by Transform.Find on a placeholder: the roots the code
// searches by type, inspector references, tags and colliders.
using System.Reflection;
using UnityEngine;

static class Scenes
{
    public static void register()
    {
        EngineLoop.register_scene("start", start);
        EngineLoop.register_scene("loading", loading);
        EngineLoop.register_scene("main", main);
        EngineLoop.register_scene("login", login);
        EngineLoop.register_scene("map_1", map);
    }

    // A root standing for scene content that is not written: a placeholder, so Find makes its children.
    static GameObject root(string scene, string name)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("scenes/" + scene + "/" + name));
        go.name = name;
        return go;
    }

    static GameObject child(GameObject parent, string path) => parent.transform.Find(path).gameObject;

    // An inspector field the class keeps private ([SerializeField]).
    static void set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // scene "start", the first scene: loads the loading and main scenes.
    static void start()
    {
        new GameObject("start").AddComponent<CStartSceneManager>();
    }

    // scene "loading": the loading bar, found by CLoadingManager under its UIRoot.
    static void loading()
    {
        GameObject go = root("loading", "loading_manager");
        child(go, "UI Root").AddComponent<UIRoot>();
        child(go, "UI Root/loading");
        go.AddComponent<CLoadingManager>();
    }

    // scene "main": the game manager and the sub-managers its inspector points at.
    static void main()
    {
        GameObject go = root("main", "game_manager");
        CGameManager gm = go.AddComponent<CGameManager>();
        gm.hero_manager = child(go, "hero_manager").AddComponent<CHeroManager>();
        gm.skill_manager = child(go, "skill_manager").AddComponent<CSkillManager>();
        gm.wall_manager = child(go, "wall_manager").AddComponent<CWallManager>();
        gm.spawn_manager = child(go, "spawn_manager").AddComponent<CSpawnManager>();
        gm.stage_manager = child(go, "stage_manager").AddComponent<CStageManager>();
        gm.stage_lighting_manager = child(go, "stage_lighting_manager").AddComponent<CStageLightingManager>();
        gm.bgm_manager = child(go, "bgm_manager").AddComponent<CBGMManager>();
        gm.local_offtime_manager = child(go, "local_offtime_manager").AddComponent<CLocalOffTimeManager>();
        set(gm.spawn_manager, "small", new[] { zombie("zombie_small") });
        set(gm.spawn_manager, "medium", new[] { zombie("zombie_medium") });
        set(gm.spawn_manager, "large", new[] { zombie("zombie_large") });
    }

    // A zombie prefab: the projectiles hit what is tagged Target.
    static GameObject zombie(string name)
    {
        GameObject prefab = Resources.Load<GameObject>("prefab/monster/" + name);
        prefab.tag = "Target";
        prefab.AddComponent<SphereCollider>();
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

    // scene "map_N": the camera, the ground, the scenery and the spawn points of heroes, wall and zombies.
    static void map()
    {
        GameObject camera = root("map", "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject ground = root("map", "ground");
        ground.tag = "Map";
        ground.AddComponent<BoxCollider>();

        root("map", "environment").AddComponent<CEnvironment>();

        GameObject points = root("map", "spawn_points");
        var heroes = points.AddComponent<CSpawnPointHero>();
        heroes.hero_spawn_point = new Transform[9];
        for (int i = 0; i < 9; i++) heroes.hero_spawn_point[i] = points.transform.Find("hero_" + (i + 1));
        points.AddComponent<CSpawnPointWall>().wall_spawn_point = points.transform.Find("wall");
        points.AddComponent<CSpawnPointMonster>().spawn_point = new[] { points.transform.Find("zombie_1"), points.transform.Find("zombie_2") };
    }
}
