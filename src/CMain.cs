/*
 * Drives the in-game HUD: stage and wave counters, gold, boss or monster health, gate health, the
 * mana gauge, buff slots, three weapon panels and six skill buttons. Awake finds every widget by
 * its child path, groups them into the nested helper classes, registers button handlers by method
 * name and hooks the CWallManager static callbacks. Update polls stage, gold, the tutorial hint
 * and the mana gauge title every frame. Weapon panels and skill buttons are refreshed by delegates
 * set on characters and skills, so update_bullet_info and update_skill_info must bind them before
 * those callbacks can do anything. Static helpers switch between normal and survival UI states,
 * and the show_item_up coroutines take pop-up widgets from a pool of six clones.
 */
using GameServer.Models.Account;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MonoBehaviour placed on the HUD root; every widget path used in Awake is relative to this
/// object's transform.
/// </summary>
public class CMain : MonoBehaviour {
    private Transform root_boss;
    private Transform root_level;
    private Transform root_wave;
    private UILabel label_stage;
    private UILabel label_wave;
    private UILabel label_wave_max;
    private UILabel label_gold;
    private UISlider slider_bosses_health;
    private UILabel label_bosses_health;
    private UISlider slider_zombies_health;
    private UILabel label_zombies_health;
    private GameObject zombie_g;
    private GameObject coin_z;
    private GameObject obj_day;
    private GameObject obj_wave;
    private Transform root_buff;
    /// <summary>
    /// Five buff slots, filled in Awake from the children buff1 through buff1 (4) in that order.
    /// </summary>
    private CMainBuffInfo[] buff_info;
    private UILabel label_current_dps;
    private UILabel label_maximun_dps;
    private UILabel label_support_dps;
    private Transform root_gate;
    private UISlider slider_gate_health;
    private UILabel label_gate_health;
    private UISlider slider_gate_health_overlay;
    /// <summary>
    /// Added at runtime in Awake onto the gate's Overlay2 child and refreshed through the wall
    /// health initialization callback.
    /// </summary>
    private CWallHealthbarOverlay health_bar_overlay;
    /// <summary>
    /// One panel per team slot 1 to 3; update_bullet_info binds slot n to hero_manager.characters[n
    /// - 1].
    /// </summary>
    private CMainBulletInfo[] bullet_info;
    private CMainResource resource_info;
    /// <summary>
    /// Six skill buttons; on_skill_1..on_skill_6 are wired to entries 0..5 in the same order.
    /// </summary>
    private CMainSkillInfo[] skill_info;
    private CMainNotice notice;
    /// <summary>
    /// Pool of six pop-up widgets cloned in Awake; show_item_up takes entries from the front and
    /// removes them from the list.
    /// </summary>
    public List<CMainItemUp> item_up;
    private CTutorialSkillAttack tutorial_skill_attack;
    private GameObject b_pause;
    private GameObject b_pause_on;
    private GameObject b_pause_on_wave;
    private GameObject b_play;

    [System.Serializable]
    public class CMainBuffInfo {
        public Transform root;
        public UISprite icon;
        public UILabel remain_time;

        /// <summary>
        /// Needs children named icon and time under root; if either is missing, Find returns null
        /// and the GetComponent call throws.
        /// </summary>
        public CMainBuffInfo(Transform root) {
            this.root = root;
            this.icon = root.Find("icon").GetComponent<UISprite>();
            this.remain_time = root.Find("time").GetComponent<UILabel>();
        }
    }

    [System.Serializable]
    public class CMainBulletInfo {
        public Transform root;
        public Transform root_fire;
        public UILabel fire_count;
        public Transform root_reload;
        public UILabel reload_count;
        public UISprite bullet_gauge_max;
        public UISprite bullet_gauge;
        public CCharacter cache_character;

        /// <summary>
        /// Caches the sub-widgets of one weapon panel: the delay node for shots left before a
        /// pause, the no node for reload taps left, and the level sprite with its Overlay fill.
        /// </summary>
        public CMainBulletInfo(Transform root) {
            this.root = root;
            this.root_fire = root.Find("delay");
            this.fire_count = root.Find("delay/Label").GetComponent<UILabel>();
            this.root_reload = root.Find("no");
            this.reload_count = root.Find("no/Label").GetComponent<UILabel>();
            this.bullet_gauge_max = root.Find("level").GetComponent<UISprite>();
            this.bullet_gauge = root.Find("level/Overlay").GetComponent<UISprite>();
        }

        /// <summary>
        /// Requires set_character first, because every branch reads cache_character. Reload state
        /// shows the taps still needed: reload_count 3.0 with one tap done gives ceil(3) - 1 = 2.
        /// Otherwise the shot counter appears only for weapons with more than one attack, and the
        /// gauge is updated. While reloading the gauge is not touched and keeps its last fill.
        /// </summary>
        public void refresh() {
            int count = 0;
            if (cache_character.weapon.is_reload_state()) {
                int reload_max = Mathf.CeilToInt(cache_character.weapon.ref_core_data.reload_count);
                count = reload_max - cache_character.weapon.get_tap_count();
                reload_count.text = count.ToString();
                root_fire.gameObject.SetActive(false);
                root_reload.gameObject.SetActive(true);
            }
            else {
                int fire_max = Mathf.CeilToInt(cache_character.weapon.ref_core_data.attack_count);
                // A single-shot weapon (attack_count up to 1) has no counter, so both the fire and
                // reload nodes are hidden.
                if (1 < fire_max) {
                    count = fire_max - cache_character.weapon.get_tap_count();
                    fire_count.text = count.ToString();
                    root_fire.gameObject.SetActive(true);
                    root_reload.gameObject.SetActive(false);
                }
                else {
                    root_fire.gameObject.SetActive(false);
                    root_reload.gameObject.SetActive(false);
                }
                // Small magazines fill in fixed steps of 0.2 per bullet, so 3 bullets give 0.6 no
                // matter what the magazine size is. Larger magazines use a plain ratio, e.g. 12 of
                // 30 gives 0.4.
                if (cache_character.weapon.ref_core_data.ammo <= 5.0f) {
                    float fill_amount = 0.2f * cache_character.weapon.get_bullet_count();
                    bullet_gauge.fillAmount = fill_amount;
                }
                else {
                    float fill_amount = cache_character.weapon.get_bullet_count() / cache_character.weapon.ref_core_data.ammo;
                    bullet_gauge.fillAmount = fill_amount;
                }
            }
        }

        /// <summary>
        /// Binds the character and sizes the static gauge frame. The counter visibility uses a
        /// truncating cast here, so an attack_count of 2.7 counts as 2, while refresh uses
        /// CeilToInt.
        /// </summary>
        public void set_character(CCharacter character) {
            this.cache_character = character;
            this.root_fire.gameObject.SetActive((1 < (int)character.weapon.ref_core_data.attack_count ? true : false));
            // For ammo up to 5 the frame matches the 0.2-per-bullet steps used by refresh: 4 ammo
            // gives a frame of 0.8. For larger ammo the raw ammo count, which is above 5, is
            // assigned.
            if (character.weapon.ref_core_data.ammo <= 5.0f) {
                float fill_amount = character.weapon.ref_core_data.ammo * 0.2f;
                bullet_gauge_max.fillAmount = fill_amount;
            }
            else {
                float fill_amount = character.weapon.ref_core_data.ammo * 1.0f;
                bullet_gauge_max.fillAmount = fill_amount;
            }
        }

        /// <summary>
        /// Toggles the whole panel root, unlike CMainSkillInfo.set_visible, which hides only the
        /// children.
        /// </summary>
        public void set_visible(bool flag) {
            this.root.gameObject.SetActive(flag);
        }
    }

    [System.Serializable]
    public class CMainResource {
        public Transform root;
        public UISlider gauge;
        public UILabel gauge_no;
        public UILabel title;
        public Transform infinite;

        /// <summary>
        /// The root itself carries the UISlider used as the mana bar. gauge_no shows current/max
        /// text, title shows the label and time to full, and infinite marks unlimited mana.
        /// </summary>
        public CMainResource(Transform root) {
            this.root = root;
            this.gauge = root.GetComponent<UISlider>();
            this.gauge_no = root.Find("no").GetComponent<UILabel>();
            this.title = root.Find("Label").GetComponent<UILabel>();
            this.infinite = root.Find("infinite");
        }
    }

    [System.Serializable]
    public class CMainSkillInfo {
        public Transform root;
        public UIButton button;
        public UISprite icon;
        public UILabel remain_time;
        public UILabel mp_cost;
        public GameObject effect;
        public UISprite circle_gauge;
        public ActiveSkill cache_active_skill;

        /// <summary>
        /// The root carries the UIButton, and its BoxCollider is toggled by set_visible. The
        /// children img, time, no, effect and circle must all exist, or construction throws.
        /// </summary>
        public CMainSkillInfo(Transform root) {
            this.root = root;
            this.button = root.GetComponent<UIButton>();
            this.icon = root.Find("img").GetComponent<UISprite>();
            this.remain_time = root.Find("time").GetComponent<UILabel>();
            this.mp_cost = root.Find("no").GetComponent<UILabel>();
            this.effect = root.Find("effect").gameObject;
            this.circle_gauge = root.Find("circle").GetComponent<UISprite>();
        }

        /// <summary>
        /// States are checked in priority order: an active duration wins over cooldown, and
        /// cooldown wins over ready. Duration and cooldown grey the icon to 94/255, show the
        /// remaining time and hide the mana cost. Duration draws the ring in amber (255, 200, 0)
        /// and cooldown in white, each filled by its own percent.
        /// </summary>
        public void refresh() {
            if (cache_active_skill.is_duration()) {
                icon.color = new Color(94.0f / 255.0f, 94.0f / 255.0f, 94.0f / 255.0f, 1.0f);
                remain_time.text = CCoreSettings.convert_remain_time_active_skill(cache_active_skill.duration_time);
                mp_cost.enabled = false;
                circle_gauge.color = new Color(1.0f, 200.0f / 255.0f, 0.0f, 1.0f);
                circle_gauge.fillAmount = cache_active_skill.is_duration_percent();
            }
            else if (cache_active_skill.is_cooltime()) {
                icon.color = new Color(94.0f / 255.0f, 94.0f / 255.0f, 94.0f / 255.0f, 1.0f);
                remain_time.text = CCoreSettings.convert_remain_time_active_skill(cache_active_skill.cooltime);
                mp_cost.enabled = false;
                circle_gauge.color = Color.white;
                circle_gauge.fillAmount = cache_active_skill.is_cooltime_percent();
            }
            else {
                icon.color = (cache_active_skill.is_enough_mana() ? Color.white : new Color(94.0f / 255.0f, 94.0f / 255.0f, 94.0f / 255.0f, 1.0f));
                remain_time.text = string.Empty;
                mp_cost.enabled = true;
                circle_gauge.color = Color.white;
                circle_gauge.fillAmount = 1.0f;
            }
        }

        /// <summary>
        /// Sets only the sprite name and the mana cost text; callers follow it with refresh to
        /// apply the state colours and the ring.
        /// </summary>
        public void set_active_skill(ActiveSkill skill) {
            this.cache_active_skill = skill;
            this.icon.spriteName = skill.ref_skill.icon_name;
            this.mp_cost.text = skill.ref_skill.mp_use.ToString();
        }

        /// <summary>
        /// The button root stays active and only its collider is turned off, so a hidden slot keeps
        /// its layout position but cannot be tapped.
        /// </summary>
        public void set_visible(bool flag) {
            this.button.GetComponent<BoxCollider>().enabled = flag;
            this.icon.gameObject.SetActive(flag);
            this.remain_time.gameObject.SetActive(flag);
            this.mp_cost.gameObject.SetActive(flag);
            this.effect.gameObject.SetActive(flag);
            this.circle_gauge.gameObject.SetActive(flag);
        }

        /// <summary>
        /// Greys the icon at once and switches the effect off and on again, so its components get
        /// OnDisable and OnEnable even when the effect was already active.
        /// </summary>
        public void turn_on() {
            icon.color = new Color(94.0f / 255.0f, 94.0f / 255.0f, 94.0f / 255.0f, 1.0f);
            effect.gameObject.SetActive(false);
            effect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// All lookups are by hierarchy path; renaming or moving a child in the prefab makes Find
    /// return null and breaks the chained GetComponent or gameObject calls.
    /// </summary>
    void Awake() {
        label_stage = transform.Find("day").Find("no").GetComponent<UILabel>();
        obj_day = transform.Find("day").Find("day").gameObject;
        obj_wave = transform.Find("day").Find("wave").gameObject;
        // The local shadows the field; the next line copies it into the field, and the local is
        // used for the lookups below.
        Transform root_boss = transform.Find("boss");
        this.root_boss = root_boss;
        this.slider_bosses_health = root_boss.Find("bar_hp").GetComponent<UISlider>();
        this.label_bosses_health = root_boss.Find("bar_hp").Find("no").GetComponent<UILabel>();
        Transform root_level = transform.Find("level");
        this.root_level = root_level;
        Transform root_wave = transform.Find("wave");
        this.root_wave = root_wave;
        this.label_wave = root_wave.Find("no").GetComponent<UILabel>();
        this.label_wave_max = root_wave.Find("no_w").GetComponent<UILabel>();
        label_gold = transform.Find("main_coin").Find("no").GetComponent<UILabel>();
        this.slider_zombies_health = transform.Find("level").GetComponent<UISlider>();
        this.label_zombies_health = transform.Find("level").Find("no").GetComponent<UILabel>();
        // The zombie_g and coin_z nodes are hidden at start and nothing else in this class changes
        // them.
        zombie_g = transform.Find("zombie_g").gameObject; zombie_g.SetActive(false);
        coin_z = transform.Find("coin_z").gameObject; coin_z.SetActive(false);
        // The b_puase container name is used as it appears in the hierarchy; b_pause_on_wave is a
        // child of the b_pause_on button.
        b_pause = transform.Find("b_puase/b_pause").gameObject;
        b_pause_on = transform.Find("b_puase/b_pause_on").gameObject;
        b_pause_on_wave = transform.Find("b_puase/b_pause_on").Find("wave").gameObject;
        b_play = transform.Find("b_play").gameObject;

        transform.Find("hud_damage").gameObject.SetActive(false);
        root_buff = transform.Find("buff");
        // With hideInactive set, deactivated buff slots take no space when the grid lays out its
        // children, so visible buffs pack together.
        root_buff.GetComponent<UIGrid>().hideInactive = true;
        buff_info = new CMainBuffInfo[5];
        buff_info[0] = new CMainBuffInfo(transform.Find("buff/buff1"));
        buff_info[1] = new CMainBuffInfo(transform.Find("buff/buff1 (1)"));
        buff_info[2] = new CMainBuffInfo(transform.Find("buff/buff1 (2)"));
        buff_info[3] = new CMainBuffInfo(transform.Find("buff/buff1 (3)"));
        buff_info[4] = new CMainBuffInfo(transform.Find("buff/buff1 (4)"));

        label_current_dps = transform.Find("info").Find("dps_action").Find("Label").GetComponent<UILabel>();
        label_maximun_dps = transform.Find("info").Find("dps_main").Find("Label").GetComponent<UILabel>();
        label_support_dps = transform.Find("info").Find("dps_sub").Find("Label").GetComponent<UILabel>();

        root_gate = transform.Find("gate");
        this.slider_gate_health = root_gate.GetComponent<UISlider>();
        this.label_gate_health = root_gate.Find("no").GetComponent<UILabel>();
        this.slider_gate_health_overlay = root_gate.Find("Overlay_up").gameObject.GetComponent<UISlider>();
        // AddComponent attaches a new overlay script every time Awake runs on this object.
        health_bar_overlay = root_gate.Find("Overlay2").gameObject.AddComponent<CWallHealthbarOverlay>();

        bullet_info = new CMainBulletInfo[3];
        bullet_info[0] = new CMainBulletInfo(transform.Find("bullet_info1"));
        bullet_info[1] = new CMainBulletInfo(transform.Find("bullet_info2"));
        bullet_info[2] = new CMainBulletInfo(transform.Find("bullet_info3"));

        // The mana gauge and the six skill buttons share the skill container.
        resource_info = new CMainResource(transform.Find("skill/gauge"));
        skill_info = new CMainSkillInfo[6];
        skill_info[0] = new CMainSkillInfo(transform.Find("skill/b_s1"));
        skill_info[1] = new CMainSkillInfo(transform.Find("skill/b_s2"));
        skill_info[2] = new CMainSkillInfo(transform.Find("skill/b_s3"));
        skill_info[3] = new CMainSkillInfo(transform.Find("skill/b_s4"));
        skill_info[4] = new CMainSkillInfo(transform.Find("skill/b_s5"));
        skill_info[5] = new CMainSkillInfo(transform.Find("skill/b_s6"));
        // The tutorial hint sits on the second skill button; refresh_tutorial feeds it that slot's
        // skill index.
        tutorial_skill_attack = skill_info[1].root.gameObject.AddComponent<CTutorialSkillAttack>();

        // Handlers are registered by method name string, so renaming on_setting, on_pause, on_play
        // or on_skill_n here or in the methods silently breaks the button. Both pause buttons
        // route to on_pause.
        CUIManager.add_button_event(transform.Find("setting/b_setting").gameObject, this.gameObject, "on_setting");
        CUIManager.add_button_event(transform.Find("b_puase/b_pause").gameObject, this.gameObject, "on_pause");
        CUIManager.add_button_event(transform.Find("b_puase/b_pause_on").gameObject, this.gameObject, "on_pause");
        CUIManager.add_button_event(transform.Find("b_play").gameObject, this.gameObject, "on_play");

        // Button n calls on_skill_n, and each handler uses a fixed hero table index rather than
        // the skill bound to that slot by update_skill_info.
        CUIManager.add_button_event(skill_info[0].button.gameObject, this.gameObject, "on_skill_1");
        CUIManager.add_button_event(skill_info[1].button.gameObject, this.gameObject, "on_skill_2");
        CUIManager.add_button_event(skill_info[2].button.gameObject, this.gameObject, "on_skill_3");
        CUIManager.add_button_event(skill_info[3].button.gameObject, this.gameObject, "on_skill_4");
        CUIManager.add_button_event(skill_info[4].button.gameObject, this.gameObject, "on_skill_5");
        CUIManager.add_button_event(skill_info[5].button.gameObject, this.gameObject, "on_skill_6");

        notice = transform.Find("notice").gameObject.AddComponent<CMainNotice>();

        item_up = new List<CMainItemUp>();
        GameObject item_up_template = transform.Find("item_up").gameObject;
        // Each clone is reparented to the HUD root. Setting parent keeps the world scale, so
        // localScale is reset to one to match the UI root scale.
        for (int i = 0; i < 6; ++i) {
            GameObject obj_to = GameObject.Instantiate(item_up_template);
            obj_to.transform.parent = transform;
            obj_to.transform.localScale = Vector3.one;
            item_up.Add(obj_to.AddComponent<CMainItemUp>());
        }
        // The template is hidden after cloning so only the pooled copies are used.
        item_up_template.SetActive(false);

        // These are static single-delegate assignments, so each CMain that wakes replaces the
        // previous handlers.
        CWallManager.OnInitializeWallHealth = update_gate_health_bar_overlay;
        CWallManager.OnRefreshWallHealth = refresh_wall_health;
        CWallManager.OnRefreshWallMana = refresh_mana;

        // Subscribes to the survival ticket event after all widgets are cached.
        initialize();
    }


    void initialize() {
        // Removing before adding keeps exactly one subscription even if initialize runs more than
        // once.
        CGameEventNotifier.Instance.on_refresh_survival_ticket -= refresh_survival_ticket;
        CGameEventNotifier.Instance.on_refresh_survival_ticket += refresh_survival_ticket;
    }

    /// <summary>
    /// Forwards the ticket change to the separate main button panel.
    /// </summary>
    void refresh_survival_ticket() {
        CUIManager.Instance.get_component<CMainButton>().refresh_survival();
    }

    /// <summary>
    /// Polled every frame, in contrast to the callback-driven panels. The mana title gets a grey
    /// MAX countdown only while the wall's mana is not full.
    /// </summary>
    void Update() {
        update_stage_info();
        update_gold();
        refresh_tutorial();
        if (CWall.is_mana_full()) {
            resource_info.title.text = string.Format("{0}", Localization.Get("main/skill/gauge/Label"));
        }
        else {
            // The countdown is truncated to whole seconds by the int cast before it is formatted.
            resource_info.title.text = string.Format("{0}    [b2b2b2]MAX  {1}[-]", Localization.Get("main/skill/gauge/Label"), CCoreSettings.convert_remain_mp_healing_time((int)CGameManager.Instance.wall_manager.get_mana_full_time()));
        }
    }

    /// <summary>
    /// Does nothing until update_skill_info binds slot 1, then passes the bound skill's table index
    /// to the tutorial hint every frame.
    /// </summary>
    void refresh_tutorial() {
        if(null == skill_info[1].cache_active_skill) {
            return;
        }
        tutorial_skill_attack.show(skill_info[1].cache_active_skill.ref_skill.idx);
    }

    /// <summary>
    /// Has no body; show_normal_mode and show_survival_mode still call it before their
    /// mode-specific refresh.
    /// </summary>
    public void refresh() {
    }

    /// <summary>
    /// The stage number is always written; the health display depends on the stage type. Stage
    /// types other than GENERAL and BOSS leave the panels as they are.
    /// </summary>
    public void update_stage_info() {
        label_stage.text = CGameManager.Instance.stage_manager.get_current_stage_num().ToString();

        if (CGameManager.Instance.stage_manager.stage_type == StageType.GENERAL) {
            root_boss.gameObject.SetActive(false);
            root_level.gameObject.SetActive(true);
            root_wave.gameObject.SetActive(true);

            label_wave.text = CGameManager.Instance.stage_manager.get_current_wave_num().ToString();
            label_wave_max.text = CDataManager.Instance.user.calculate_max_wave().ToString();

            // The ratio is current over total monster health, e.g. 250 of 1000 gives 0.25, and the
            // division happens before the cast to float.
            slider_zombies_health.value = (float)(CGameManager.Instance.spawn_manager.get_monster_all_health_current() / CGameManager.Instance.spawn_manager.health_all_max);
            label_zombies_health.text = string.Format("HP {0}", CCurrencyConverter.get_currency_into_string(CGameManager.Instance.spawn_manager.get_monster_all_health_current()));
        }
        else if (CGameManager.Instance.stage_manager.stage_type == StageType.BOSS) {
            // Boss stages swap the wave and level bars for the boss bar but read the same spawn
            // manager totals.
            root_boss.gameObject.SetActive(true);
            root_level.gameObject.SetActive(false);
            root_wave.gameObject.SetActive(false);

            slider_bosses_health.value = (float)(CGameManager.Instance.spawn_manager.get_monster_all_health_current() / CGameManager.Instance.spawn_manager.health_all_max);
            label_bosses_health.text = string.Format("HP {0}", CCurrencyConverter.get_currency_into_string(CGameManager.Instance.spawn_manager.get_monster_all_health_current()));
        }
    }

    /// <summary>
    /// Runs every frame from Update and reformats the user's gold through the currency converter.
    /// </summary>
    public void update_gold() {
        string money = CCurrencyConverter.get_currency_into_string(CDataManager.Instance.user.gold);
        label_gold.text = money;
    }

    /// <summary>
    /// Not called by this class; callers push DPS updates when CDPSManager values change.
    /// </summary>
    public void refresh_dps() {
        label_current_dps.text = CCurrencyConverter.get_currency_into_string(CDPSManager.Instance.current_dps);
        label_maximun_dps.text = CCurrencyConverter.get_currency_into_string(CDPSManager.Instance.maximum_dps);
        label_support_dps.text = CCurrencyConverter.get_currency_into_string(CDPSManager.Instance.support_dps);
    }

    /// <summary>
    /// Called through CWallManager.OnRefreshWallHealth. At 30% or less, e.g. 300 of 1000 = 0.3, the
    /// warning overlay slider is shown; above that it is hidden. The activeSelf checks avoid
    /// calling SetActive when the state is already right.
    /// </summary>
    void refresh_wall_health() {
        float health_ratio = (float)(CWall.get_current_health() / CWall.get_max_health());
        if (health_ratio <= 0.3f) {
            if (null != slider_gate_health_overlay && false == slider_gate_health_overlay.gameObject.activeSelf) {
                slider_gate_health_overlay.gameObject.SetActive(true);
            }
        }
        else {
            if (null != slider_gate_health_overlay && true == slider_gate_health_overlay.gameObject.activeSelf) {
                slider_gate_health_overlay.gameObject.SetActive(false);
            }
        }
        // The main bar and the overlay get the same ratio so they line up whenever the overlay is
        // visible.
        slider_gate_health.value = health_ratio;
        slider_gate_health_overlay.value = health_ratio;
        label_gate_health.text = string.Format("HP [ffae00]{0}[-]",
                                               CCurrencyConverter.get_currency_into_string(CWall.get_current_health()));
    }

    /// <summary>
    /// Hooked to CWallManager.OnInitializeWallHealth in Awake.
    /// </summary>
    public void update_gate_health_bar_overlay() {
        health_bar_overlay.refresh();
    }

    /// <summary>
    /// Called through CWallManager.OnRefreshWallMana. Every bound skill slot is refreshed first,
    /// because the ready-state icon colour depends on whether mana is enough.
    /// </summary>
    void refresh_mana() {
        if (null != skill_info[0].cache_active_skill) {
            skill_info[0].refresh();
        }
        if (null != skill_info[1].cache_active_skill) {
            skill_info[1].refresh();
        }
        if (null != skill_info[2].cache_active_skill) {
            skill_info[2].refresh();
        }
        if (null != skill_info[3].cache_active_skill) {
            skill_info[3].refresh();
        }
        if (null != skill_info[4].cache_active_skill) {
            skill_info[4].refresh();
        }
        if (null != skill_info[5].cache_active_skill) {
            skill_info[5].refresh();
        }

        // Tweens the bar from its shown value to the new ratio over 0.3 seconds. Both operands are
        // cast to float, so 45 of 100 gives 0.45 and not integer 0.
        float prev = resource_info.gauge.value;
        float cur = (float)(CWall.get_current_mana()) / (float)(CWall.get_max_mana());
        DG.Tweening.DOTween.To(x => { resource_info.gauge.value = x; }, prev, cur, 0.3f);

        // With the unlimited-mana buff the numeric text is cleared and the infinite marker is
        // shown in its place.
        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            resource_info.infinite.gameObject.SetActive(true);
            resource_info.gauge_no.text = string.Empty;
        }
        else {
            resource_info.infinite.gameObject.SetActive(false);
            resource_info.gauge_no.text = string.Format("[59fef0]{0}[-]/{1}", CWall.get_current_mana(), CWall.get_max_mana());
        }
    }

    /// <summary>
    /// Hides all three panels, then shows only the ones backed by a slot of the active team preset.
    /// Slot numbers above 3 are skipped, and any other value matches no branch.
    /// </summary>
    public void update_bullet_info() {
        bullet_info[0].set_visible(false);
        bullet_info[1].set_visible(false);
        bullet_info[2].set_visible(false);

        int preset = CDataManager.Instance.user.get_active_preset_number();
        foreach (var data in TeamPresetInventory.get_team_preset(preset).slots) {
            if (3 < data.slot_num) {
                continue;
            }
            if (1 == data.slot_num) {
                CCharacter cache_character = CGameManager.Instance.hero_manager.characters[0].character;
                bullet_info[0].set_character(cache_character);
                bullet_info[0].refresh();
                bullet_info[0].set_visible(true);

                // Replaces any earlier handler on the character so weapon state changes repaint
                // this panel.
                cache_character.OnRefreshBulletInfo = refresh_bullet_info1;
            }
            else if (2 == data.slot_num) {
                CCharacter cache_character = CGameManager.Instance.hero_manager.characters[1].character;
                bullet_info[1].set_character(cache_character);
                bullet_info[1].refresh();
                bullet_info[1].set_visible(true);

                cache_character.OnRefreshBulletInfo = refresh_bullet_info2;
            }
            else if (3 == data.slot_num) {
                CCharacter cache_character = CGameManager.Instance.hero_manager.characters[2].character;
                bullet_info[2].set_character(cache_character);
                bullet_info[2].refresh();
                bullet_info[2].set_visible(true);

                cache_character.OnRefreshBulletInfo = refresh_bullet_info3;
            }
        }
    }

    void refresh_bullet_info1() {
        bullet_info[0].refresh();
    }

    void refresh_bullet_info2() {
        bullet_info[1].refresh();
    }

    void refresh_bullet_info3() {
        bullet_info[2].refresh();
    }

    /// <summary>
    /// Hides all six buttons, then binds skills in hero list order, skipping heroes whose active
    /// skill is of type Active_C. The index advances only for heroes that are kept.
    /// </summary>
    public void update_skill_info() {
        Debug.Log("update_skill_info");
        skill_info[0].set_visible(false);
        skill_info[1].set_visible(false);
        skill_info[2].set_visible(false);
        skill_info[3].set_visible(false);
        skill_info[4].set_visible(false);
        skill_info[5].set_visible(false);

        int index = 0;
        foreach (var elem in CDataManager.Instance.user.heroes.elements) {
            RefSkillList skill_elem = RefSkillList.get_skill(elem.active_skill.ref_skill_idx);
            // Active_C skills get no button, so the following heroes move up one slot.
            if ((int)SKILL_TYPE.Active_C == skill_elem.skill_type) { continue; }
            ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(skill_elem.idx);
            skill_info[index].set_active_skill(skill);
            skill_info[index].refresh();
            skill_info[index].set_visible(true);
            // Each bound skill gets the refresh callback for its own slot, so cooldown and
            // duration ticks repaint only that button.
            if (0 == index) {
                skill.OnRefreshSkillInfo = refresh_skill_info1;
            }
            else if (1 == index) {
                skill.OnRefreshSkillInfo = refresh_skill_info2;
            }
            else if (2 == index) {
                skill.OnRefreshSkillInfo = refresh_skill_info3;
            }
            else if (3 == index) {
                skill.OnRefreshSkillInfo = refresh_skill_info4;
            }
            else if (4 == index) {
                skill.OnRefreshSkillInfo = refresh_skill_info5;
            }
            else if (5 == index) {
                skill.OnRefreshSkillInfo = refresh_skill_info6;
            }
            ++index;
        }
    }

    void refresh_skill_info1() {
        skill_info[0].refresh();
    }

    void refresh_skill_info2() {
        skill_info[1].refresh();
    }

    void refresh_skill_info3() {
        skill_info[2].refresh();
    }

    void refresh_skill_info4() {
        skill_info[3].refresh();
    }

    void refresh_skill_info5() {
        skill_info[4].refresh();
    }

    void refresh_skill_info6() {
        skill_info[5].refresh();
    }

    /// <summary>
    /// When buffs are off globally, all five slots are hidden and the inventory is not read.
    /// </summary>
    public void update_buffskill_info() {
        if (false == CGameManager.Instance.is_buff_on()) {
            foreach (CMainBuffInfo info in buff_info) {
                info.root.gameObject.SetActive(false);
            }
            return;
        }

        int size = CDataManager.Instance.user.buffskill_inven.skills.Count;
        // Slot i mirrors buff inventory entry i. Entries past the inventory size, or with no
        // remaining time, are hidden, and entries beyond the fifth are never shown.
        for (int index = 0; index < 5; ++index) {
            if (index < size) {
                GameServer.Models.userdata.BuffSkill cache = CDataManager.Instance.user.buffskill_inven.skills[index];
                if (0.0d < cache.apply_remain_time) {
                    buff_info[index].icon.spriteName = CCoreSettings.buff_type_to_icon_name(cache.buff_type);
                    buff_info[index].remain_time.text = CCoreSettings.convert_remain_time(cache.apply_remain_time);
                    buff_info[index].root.gameObject.SetActive(true);
                }
                else {
                    buff_info[index].root.gameObject.SetActive(false);
                }
            }
            else {
                buff_info[index].root.gameObject.SetActive(false);
            }
        }
        // Enables the grid after slots are toggled so the layout covers the current set of visible
        // slots.
        this.root_buff.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// Shows the day label instead of the wave label. The pause and play buttons are updated only
    /// when no monsters are alive; otherwise they keep their current state.
    /// </summary>
    public void refresh_normal_mode() {
        obj_day.SetActive(true);
        obj_wave.SetActive(false);

        if (0 == CGameManager.Instance.spawn_manager.get_monster_count()) {
            bool is_wave_pause = CGameManager.Instance.is_wave_pause;
            // A paused wave shows the paused button and the play button; a running wave shows only
            // the plain pause button.
            b_pause.SetActive(!is_wave_pause);
            b_pause_on.SetActive(is_wave_pause);
            b_play.SetActive(is_wave_pause);
        }
    }

    /// <summary>
    /// Survival mode hides the pause, paused and play buttons together.
    /// </summary>
    public void refresh_survival_mode() {
        obj_day.SetActive(false);
        obj_wave.SetActive(true);

        bool is_wave_pause = false;
        b_pause.SetActive(is_wave_pause);
        b_pause_on.SetActive(is_wave_pause);
        b_play.SetActive(is_wave_pause);
    }

    /// <summary>
    /// Hides every UI state, then shows touch, main and main button. CMain and the main button
    /// panel are refreshed after they are shown, then the normal menu is shown and the survival
    /// menu hidden.
    /// </summary>
    public static void show_normal_mode() {
        CUIManager.Instance.hide_all();

        CUIManager.Instance.show(UI_STATE.TOUCH);
        CUIManager.Instance.show(UI_STATE.MAIN);
        CUIManager.Instance.show(UI_STATE.MAIN_BUTTON);
        CUIManager.Instance.get_component<CMain>().refresh();
        CUIManager.Instance.get_component<CMain>().refresh_normal_mode();
        CUIManager.Instance.get_component<CMainButton>().refresh();
        CUIManager.Instance.get_component<CMainButton>().refresh_survival();

        CUIManager.Instance.show(UI_STATE.MENU_BUTTON);
        CUIManager.Instance.get_component<CMenuButton>().refresh();

        CUIManager.Instance.hide(UI_STATE.SURVIVAL_MENU_BUTTON);
    }

    /// <summary>
    /// Shows touch and main with the survival layout and the survival menu. It hides the normal
    /// menu and main button panels and turns off the survival button on the main button panel.
    /// </summary>
    public static void show_survival_mode() {
        CUIManager.Instance.hide_all();

        CUIManager.Instance.show(UI_STATE.TOUCH);
        CUIManager.Instance.show(UI_STATE.MAIN);
        CUIManager.Instance.get_component<CMain>().refresh();
        CUIManager.Instance.get_component<CMain>().refresh_survival_mode();

        CUIManager.Instance.show(UI_STATE.SURVIVAL_MENU_BUTTON);
        CUIManager.Instance.get_component<CSurvivalMenuButton>().refresh();

        CUIManager.Instance.hide(UI_STATE.MENU_BUTTON);
        CUIManager.Instance.hide(UI_STATE.MAIN_BUTTON);
        CUIManager.Instance.get_component<CMainButton>().enable_survival_button(false);
    }

    void on_setting() {
        CPopupOption.show();
    }

    /// <summary>
    /// Swaps the pause and paused buttons by state and always shows the wave marker under the
    /// paused button.
    /// </summary>
    public void refresh_wave_pause_ui(bool is_wave_pause) {
        b_pause.SetActive(!is_wave_pause);
        b_pause_on.SetActive(is_wave_pause);
        b_pause_on_wave.SetActive(true);
    }

    /// <summary>
    /// Sets the play button from the argument and always hides the wave marker on the paused
    /// button.
    /// </summary>
    public void set_visible_wave_start_ui(bool is_active) {
        b_play.SetActive(is_active);
        b_pause_on_wave.SetActive(false);
    }

    /// <summary>
    /// Wired to both pause buttons in Awake.
    /// </summary>
    void on_pause() {
        CGameManager.Instance.wave_pause();
    }

    void on_play() {
        CGameManager.Instance.wave_start();
    }

    /// <summary>
    /// Fires hero table entry 2's basic active skill from the first button. Nothing happens while
    /// the skill is in duration, cooling down or already executing. With the unlimited-mana buff it
    /// fires without a mana check or cost; otherwise it needs enough mana and spends it before
    /// use_skill.
    /// </summary>
    public void on_skill_1() {
        int idx_hero = 2;
        int active_skill_idx = CTableManager.Instance.hero[idx_hero].basic_active_skill_id;
        ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(active_skill_idx);
        if (true == skill.is_duration()) {
            return;
        }
        else if (true == skill.is_cooltime()) {
            return;
        }
        else if (true == skill.is_execute) {
            return;
        }

        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[0].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
        else if (true == CGameManager.Instance.skill_manager.is_enough_mana(skill.ref_skill.idx)) {
            CGameManager.Instance.skill_manager.use_mana(skill.ref_skill.idx);
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[0].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
    }

    /// <summary>
    /// Same flow as on_skill_1 for hero table entry 3 and the second button.
    /// </summary>
    public void on_skill_2() {
        int idx_hero = 3;
        int active_skill_idx = CTableManager.Instance.hero[idx_hero].basic_active_skill_id;
        ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(active_skill_idx);
        if (true == skill.is_duration()) {
            return;
        }
        else if (true == skill.is_cooltime()) {
            return;
        }
        else if (true == skill.is_execute) {
            return;
        }

        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[1].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
        else if (true == CGameManager.Instance.skill_manager.is_enough_mana(skill.ref_skill.idx)) {
            CGameManager.Instance.skill_manager.use_mana(skill.ref_skill.idx);
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[1].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
    }

    /// <summary>
    /// Same flow as on_skill_1 for hero table entry 4 and the third button.
    /// </summary>
    public void on_skill_3() {
        int idx_hero = 4;
        int active_skill_idx = CTableManager.Instance.hero[idx_hero].basic_active_skill_id;
        ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(active_skill_idx);
        if (true == skill.is_duration()) {
            return;
        }
        else if (true == skill.is_cooltime()) {
            return;
        }
        else if (true == skill.is_execute) {
            return;
        }

        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[2].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
        else if (true == CGameManager.Instance.skill_manager.is_enough_mana(skill.ref_skill.idx)) {
            CGameManager.Instance.skill_manager.use_mana(skill.ref_skill.idx);
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[2].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
    }

    /// <summary>
    /// Same flow as on_skill_1 for hero table entry 5 and the fourth button.
    /// </summary>
    public void on_skill_4() {
        int idx_hero = 5;
        int active_skill_idx = CTableManager.Instance.hero[idx_hero].basic_active_skill_id;
        ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(active_skill_idx);
        if (true == skill.is_duration()) {
            return;
        }
        else if (true == skill.is_cooltime()) {
            return;
        }
        else if (true == skill.is_execute) {
            return;
        }

        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[3].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
        else if (true == CGameManager.Instance.skill_manager.is_enough_mana(skill.ref_skill.idx)) {
            CGameManager.Instance.skill_manager.use_mana(skill.ref_skill.idx);
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[3].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
    }

    /// <summary>
    /// Same flow as on_skill_1 for hero table entry 7 and the fifth button.
    /// </summary>
    public void on_skill_5() {
        int idx_hero = 7;
        int active_skill_idx = CTableManager.Instance.hero[idx_hero].basic_active_skill_id;
        ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(active_skill_idx);
        if (true == skill.is_duration()) {
            return;
        }
        else if (true == skill.is_cooltime()) {
            return;
        }
        else if (true == skill.is_execute) {
            return;
        }

        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[4].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
        else if (true == CGameManager.Instance.skill_manager.is_enough_mana(skill.ref_skill.idx)) {
            CGameManager.Instance.skill_manager.use_mana(skill.ref_skill.idx);
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[4].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
    }

    /// <summary>
    /// Same flow as on_skill_1 for hero table entry 9 and the sixth button.
    /// </summary>
    public void on_skill_6() {
        int idx_hero = 9;
        int active_skill_idx = CTableManager.Instance.hero[idx_hero].basic_active_skill_id;
        ActiveSkill skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(active_skill_idx);
        if (true == skill.is_duration()) {
            return;
        }
        else if (true == skill.is_cooltime()) {
            return;
        }
        else if (true == skill.is_execute) {
            return;
        }

        if (CCoreManager.Instance.get_public_data().buff.mp_unlimited) {
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[5].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
        else if (true == CGameManager.Instance.skill_manager.is_enough_mana(skill.ref_skill.idx)) {
            CGameManager.Instance.skill_manager.use_mana(skill.ref_skill.idx);
            CGameManager.Instance.skill_manager.use_skill(skill.ref_skill.idx, false);
            skill_info[5].turn_on();
            CGameManager.Instance.hero_manager.get_hero_info(idx_hero).character.use_skill_animation();
        }
    }

    /// <summary>
    /// Always returns the first skill slot, whether or not a skill is bound to it.
    /// </summary>
    public CMainSkillInfo get_any_skillinfo() {
        return skill_info[0];
    }

    /// <summary>
    /// Static entry point that finds the CMain registered with CUIManager and forwards the text to
    /// its notice widget.
    /// </summary>
    public static void show_notice(string text) {
        CUIManager.Instance.get_component<CMain>().notice.show_message(text, 1.0f);
    }

    /// <summary>
    /// Coroutine started by callers: it waits delay seconds, then takes the first pooled pop-up. An
    /// empty pool shows nothing. An item index of 0 shows gold; any other value shows that item.
    /// </summary>
    public static IEnumerator show_item_up(int ref_item_idx, Vector3 world_position, float delay = 0.0f) {
        yield return new WaitForSeconds(delay);

        CMain ref_main = CUIManager.Instance.get_component<CMain>();
        if (0 < ref_main.item_up.Count) {
            CMainItemUp ref_item_up = ref_main.item_up[0];
            ref_main.item_up.RemoveAt(0);
            // Projects the world point through the main camera to viewport coordinates, then back
            // out through the UI camera, so the pop-up appears over the object. Storing the result
            // in a Vector2 drops the depth.
            Vector2 viewport = Camera.main.WorldToViewportPoint(world_position);
            ref_item_up.root.position = UICamera.mainCamera.ViewportToWorldPoint(viewport);
            if (0 == ref_item_idx) {
                ref_item_up.show(CMainItemUp.BoxItemType.Gold, 0);
            }
            else {
                ref_item_up.show(CMainItemUp.BoxItemType.Item, ref_item_idx);
            }
        }
    }

    /// <summary>
    /// Drone box variant: picks the pop-up type from the reward type. Cash uses index 0, and an
    /// item reward shows only the first received item.
    /// </summary>
    public static IEnumerator show_item_up(TakeDroneBoxAck data, Vector3 world_position, float delay = 0.0f) {
        yield return new WaitForSeconds(delay);

        CMain ref_main = CUIManager.Instance.get_component<CMain>();
        if (ref_main.item_up.Count > 0) {
            CMainItemUp ref_item_up = ref_main.item_up[0];
            ref_main.item_up.RemoveAt(0);
            Vector2 viewport = Camera.main.WorldToViewportPoint(world_position);
            ref_item_up.root.position = UICamera.mainCamera.ViewportToWorldPoint(viewport);
            if (GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.CASH == data.reward_type) {
                ref_item_up.show(CMainItemUp.BoxItemType.Cash, 0);
            }
            else if (GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.ITEM == data.reward_type) {
                ref_item_up.show(CMainItemUp.BoxItemType.Item, data.received_items[0].ref_item_idx);
            }
            else if (GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.SKILL == data.reward_type) {
                // A skill reward shows received_skill's table index when it is present and falls
                // back to refskill_idx otherwise.
                if (null != data.received_skill) {
                    ref_item_up.show(CMainItemUp.BoxItemType.Skill, data.received_skill.ref_skill_idx);
                }
                else {
                    ref_item_up.show(CMainItemUp.BoxItemType.Skill, data.refskill_idx);
                }
            }
        }
    }
}
