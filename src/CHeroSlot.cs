/*
 * Drives one hero row in the main hero list: the hire button for heroes not yet owned, and level,
 * damage, upgrade cost and a level-up button for owned ones. set_data supplies the hero row,
 * initialize sets up the fixed layout and decides is_open from the user's hero list, and refresh
 * rewrites the figures and picks the active or grey buttons. Holding the level-up button repeats
 * upgrades from Update using press_state and press_time, which on_press, on_drag_start and
 * OnDisable reset. Hiring runs through a server request whose callback adds the hero to every team
 * preset, saves, and spawns it.
 */
using System;
using UnityEngine;
using System.Collections;

public class CHeroSlot : CSlot
{
    /// <summary>
    /// Wraps the "up" badge child and its number label, which routine_custom_up shows briefly.
    /// </summary>
    [Serializable]
    public class LevelUp
    {
        public GameObject root;
        public UILabel label_no;

        public LevelUp(Transform root)
        {
            this.root = root.gameObject;
            this.label_no = root.Find("no").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Wraps a hire button and its cost label; the slot keeps an active and a grey copy and
    /// switches between them.
    /// </summary>
    [Serializable]
    public class ButtonHire
    {
        public UIButton root;
        public UILabel label_money;

        public ButtonHire(Transform root)
        {
            this.root = root.GetComponent<UIButton>();
            this.label_money = root.Find("money").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Wraps a level-up button with its cost label and a second line showing the damage gained per
    /// level.
    /// </summary>
    [Serializable]
    public class ButtonLevelUp
    {
        public UIButton root;
        public UILabel label_money;
        public UILabel label_line2;

        public ButtonLevelUp(Transform root)
        {
            this.root = root.GetComponent<UIButton>();
            this.label_money = root.Find("money").GetComponent<UILabel>();
            this.label_line2 = root.Find("line2").GetComponent<UILabel>();
        }
    }

    private UISprite sprite_icon;
    private UISprite icon_new;

    private UILabel label_title1;
    private UILabel label_title2;
    private UILabel label_title3;
    private UILabel label_info1;
    private UILabel label_info2;
    private UILabel label_info3;
    private UISlider slider_level;

    private UIButton button_b_skill;

    private LevelUp custom_up;

    private ButtonHire custom_b_hire;
    private ButtonHire custom_b_hire_disabled;

    private ButtonLevelUp custom_b_levelup;
    private ButtonLevelUp custon_b_levelup_disabled;

    private RefHero ref_data;

    private bool is_open = false;

    private CTutorialHire tutorial_hire;
    private CTutorialSkillInfo tutorial_skill;
    private CTutorialUpgrade tutorial_upgrade;

    /// <summary>
    /// Stops the badge coroutine, hides the badge and clears the hold state so a held level-up does
    /// not keep repeating when the row returns.
    /// </summary>
    void OnDisable()
    {
        this.StopAllCoroutines();
        custom_up.root.SetActive(false);

        this.initialize_press_button();
    }

    void Awake()
    {
        this.sprite_icon = this.transform.Find("icon").GetComponent<UISprite>();
        this.icon_new = this.transform.Find("new").GetComponent<UISprite>();

        this.label_title1 = this.transform.Find("title1").GetComponent<UILabel>();
        this.label_title2 = this.transform.Find("title2").GetComponent<UILabel>();
        this.label_title3 = this.transform.Find("title3").GetComponent<UILabel>();

        this.label_info1 = this.transform.Find("info1").GetComponent<UILabel>();
        this.label_info2 = this.transform.Find("info2").GetComponent<UILabel>();
        this.label_info3 = this.transform.Find("info3").GetComponent<UILabel>();

        this.slider_level = this.transform.Find("level").GetComponent<UISlider>();

        this.button_b_skill = this.transform.Find("b_skill").GetComponent<UIButton>();

        this.custom_up = new LevelUp(this.transform.Find("up"));

        this.custom_b_hire = new ButtonHire(this.transform.Find("b_hire"));
        this.custom_b_hire_disabled = new ButtonHire(this.transform.Find("b_hire_gray"));

        this.custom_b_levelup = new ButtonLevelUp(this.transform.Find("b_levelup"));
        this.custon_b_levelup_disabled = new ButtonLevelUp(this.transform.Find("b_levelup_gray"));

        // Icon, skill and hire clicks are bound by method name string, so these names must match
        // the handler methods.
        CUIManager.add_button_event(this.sprite_icon.gameObject, this.gameObject, "on_show");
        CUIManager.add_button_event(this.button_b_skill.gameObject, this.gameObject, "on_skill");
        CUIManager.add_button_event(this.custom_b_hire.root.gameObject, this.gameObject, "on_hire");
        // Level-up uses press and drag-start events instead of a click so holding the button can
        // repeat upgrades and a drag cancels the hold.
        UIEventListener.Get(this.custom_b_levelup.root.gameObject).onPress = this.on_press;
        UIEventListener.Get(this.custom_b_levelup.root.gameObject).onDragStart = this.on_drag_start;

        tutorial_hire = this.transform.Find("b_hire").gameObject.AddComponent<CTutorialHire>();
        tutorial_skill = this.transform.Find("b_skill").gameObject.AddComponent<CTutorialSkillInfo>();
        tutorial_upgrade = this.transform.Find("b_levelup").gameObject.AddComponent<CTutorialUpgrade>();
    }

    /// <summary>
    /// Must be called before initialize, since every other method reads ref_data.
    /// </summary>
    public void set_data(RefHero data)
    {
        this.ref_data = data;
    }

    //Update graphic
    public override void initialize()
    {
        this.gameObject.SetActive(true);

        // A skin index of 0 means no skin is set and the hero's own icon is used; otherwise the
        // skin's icon replaces it.
        int ref_hero_skin_idx = GameServer.Models.userdata.HeroSkinInventory.get_hero_skin_idx(ref_data.idx);
        if (ref_hero_skin_idx == 0)
        {
            this.sprite_icon.spriteName = ref_data.icon_name;
        }
        else
        {
            var ref_hero_skin = RefHeroSkin.find(ref_hero_skin_idx);
            this.sprite_icon.spriteName = ref_hero_skin.icon_name;
        }

        // Titles and skill names are set as localization keys, so UILocalize resolves the
        // displayed text.
        this.label_title1.GetComponent<UILocalize>().key = ref_data.description_name;
        this.label_title2.enabled = false;
        this.label_title3.enabled = false;
        this.label_info1.text = string.Empty;
        this.label_info2.text = string.Empty;
        this.label_info3.GetComponent<UILocalize>().key = CSingletonMonobehaviour<CTableManager>.Instance.skill_list[ref_data.basic_active_skill_id].description_name;

        this.label_info2.enabled = false;
        this.label_info3.enabled = false;
        // Everything that depends on ownership is hidden first, and the branch below turns back on
        // only what applies.
        this.slider_level.transform.gameObject.SetActive(false);
        this.slider_level.value = 0;

        this.button_b_skill.gameObject.SetActive(false);

        this.custom_up.root.SetActive(false);

        this.custom_b_hire.root.gameObject.SetActive(false);
        this.custom_b_hire_disabled.root.gameObject.SetActive(false);

        this.custom_b_levelup.root.gameObject.SetActive(false);
        this.custon_b_levelup_disabled.root.gameObject.SetActive(false);

        // An owned hero shows its stats and skill button; the level-up buttons are left for
        // refresh to choose.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.exists(x => x.ref_char_idx == ref_data.idx))
        {
            this.label_title2.enabled = true;
            this.label_title3.enabled = true;

            this.label_info2.enabled = true;
            this.label_info3.enabled = true;
            this.slider_level.transform.gameObject.SetActive(true);
            this.button_b_skill.gameObject.SetActive(true);

            is_open = true;
        }
        else
        {
            // A hero not yet owned shows its open cost on both the active and the grey hire
            // button; refresh picks which one is visible.
            double open_cost = CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.get_hero_open_cost(ref_data.idx);

            this.custom_b_hire.label_money.text = CCurrencyConverter.get_currency_into_string(open_cost);
            this.custom_b_hire_disabled.label_money.text = CCurrencyConverter.get_currency_into_string(open_cost);
            is_open = false;
        }
    }

    //Update status
    public override void refresh()
    {
        if (is_open)
        {
            // Reads the owned hero's level; this assumes is_open is only true when the hero is in
            // the user's list.
            int level = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == this.ref_data.idx).level;
            this.label_info1.text = string.Format("Lv.[{0}]{1}[-]", CCoreSettings.get_hero_level_color(level), level);

            double damage = CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.get_hero_damage(this.ref_data.idx);
            this.label_info2.text = CCurrencyConverter.get_currency_into_string(damage);

            double upgrade_cost = CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.get_hero_upgrade_cost(this.ref_data.idx);
            this.custom_b_levelup.label_money.text = CCurrencyConverter.get_currency_into_string(upgrade_cost);
            this.custon_b_levelup_disabled.label_money.text = CCurrencyConverter.get_currency_into_string(upgrade_cost);

            double damage_per_levelup = CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.get_hero_damage_per_levelup(this.ref_data.idx);
            this.custom_b_levelup.label_line2.text = string.Format(Localization.Get("main_list/hero/Scroll view/UIGrid/slot02/b_levelup/line2"), CCurrencyConverter.get_currency_into_string_v2(damage_per_levelup));
            this.custon_b_levelup_disabled.label_line2.text = string.Format(Localization.Get("main_list/hero/Scroll view/UIGrid/slot02/b_levelup_gray/line2"), CCurrencyConverter.get_currency_into_string_v2(damage_per_levelup));

            // When an upgrade is not possible the grey button is shown and the hold state is
            // cleared, which stops repeated upgrades mid-hold.
            if (CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.can_upgrade(this.ref_data.idx))
            {
                this.custom_b_levelup.root.gameObject.SetActive(true);
                this.custon_b_levelup_disabled.root.gameObject.SetActive(false);
            }
            else
            {
                this.custom_b_levelup.root.gameObject.SetActive(false);
                this.custon_b_levelup_disabled.root.gameObject.SetActive(true);

                this.initialize_press_button();
            }

            // The slider shows progress within a block of 20 levels, e.g. level 47 gives 7/20 =
            // 0.35 and level 60 gives 0.
            float new_value = 0f;
            int remainder = level % 20;
            new_value = (remainder / 20f);

            float prev_value = this.slider_level.value;
            this.slider_level.value = new_value;
            // A drop to 0 from a nonzero value means a multiple of 20 was just reached, so the
            // badge plays; initialize resets the slider to 0, so a first refresh after it never
            // plays the badge.
            if (new_value == 0f && prev_value != 0f)
            {
                this.StopAllCoroutines();
                StartCoroutine(this.routine_custom_up());
            }
        }
        else
        {
            if (CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.can_hire(this.ref_data.idx))
            {
                this.custom_b_hire.root.gameObject.SetActive(true);
                this.custom_b_hire_disabled.root.gameObject.SetActive(false);
            }
            else
            {
                this.custom_b_hire.root.gameObject.SetActive(false);
                this.custom_b_hire_disabled.root.gameObject.SetActive(true);
            }
        }

        // The new marker is shown only while the hero is not yet hired.
        this.icon_new.enabled = !is_open;
    }

    void on_show()
    {
        Debug.Log("on_show");
        // The character popup opens only for owned heroes.
        if (is_open)
        {
            CPopupCharacter.show(CSingletonMonobehaviour<CTableManager>.Instance.hero[this.ref_data.idx]);
        }
    }

    void on_skill()
    {
        Debug.Log("on_skill");

        // Opens the skill tree with the user's data for this hero and marks the skill tutorial
        // done.
        GameServer.Models.userdata.Character character_data = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == this.ref_data.idx);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupSkilltree>().set_data(character_data);
        CPopupSkilltree.show();

        tutorial_skill.complete();
    }

    void on_hire()
    {
        Debug.Log("on_hire : " + this.ref_data.idx);

        // can_hire is checked here before the request is sent, so clicks while hiring is not
        // allowed do nothing.
        if (CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.can_hire(this.ref_data.idx))
        {
            CMirotraApiSender.register_hero(this.ref_data.idx, (GameServer.Models.Hero.HeroRegisterAck obj) =>
            {

                // The UI changes only if the server returns the hero this row shows.
                if (obj.hero.ref_char_idx == this.ref_data.idx)
                {
                    CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_registered();
                    Debug.Log("completed!");
                    this.label_title2.enabled = true;
                    this.label_title3.enabled = true;

                    this.label_info2.enabled = true;
                    this.label_info3.enabled = true;
                    this.slider_level.transform.gameObject.SetActive(true);
                    this.custom_b_hire.root.gameObject.SetActive(false);
                    this.button_b_skill.gameObject.SetActive(true);
                    this.custom_b_levelup.root.gameObject.SetActive(true);

                    is_open = true;

                    // Each team preset gets a new slot for the hero with the slot number sent by
                    // the server and its basic item in weapon position 0; the user data is then
                    // saved.
                    for (int i = 0; i < CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.get_count(); i++)
                    {
                        GameServer.Models.userdata.TeamPreset team_preset = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.get_at(i);

                        GameServer.Models.userdata.TeamSlot team_slot = new GameServer.Models.userdata.TeamSlot();
                        team_slot.initialize(this.ref_data.idx);
                        team_slot.update_slot_number(obj.slot_number);

                        team_slot.update_equip_items(EQUIP_GROUP.Weapon, 0, ref_data.basic_item_id);
                        team_preset.slots.Add(team_slot);
                    }
                    CSingletonMonobehaviour<CDataManager>.Instance.save();

                    // The new hero is spawned, buff effects and the core are refreshed, and the
                    // hero list is rebuilt and scrolled to it.
                    CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn(ref_data.idx);
                    CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();

                    CSingletonMonobehaviour<CCoreManager>.Instance.refresh();
                    CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.refresh_slot();
                    CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.scroll_to_new_hero(this.ref_data.idx);
                    CSingletonMonobehaviour<CGameManager>.Instance.on_new_hero_received(this.ref_data);
                }
            });
        }
    }

    void on_levelup()
    {
        Debug.Log("on_levelup");
        // Performs one upgrade if allowed, completes the upgrade tutorial the first time, then
        // redraws the row.
        if (CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.can_upgrade(ref_data.idx))
        {
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.upgrade(ref_data.idx);
            if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.upgrade) == false)
            {
                tutorial_upgrade.complete();
            }

            this.refresh();
        }
    }

    /// <summary>
    /// Shows the "up" badge for one second; refresh stops any earlier run first so the badge timing
    /// restarts.
    /// </summary>
    private IEnumerator routine_custom_up()
    {
        this.custom_up.label_no.text = string.Format(Localization.Get("main_list/hero/Scroll view/UIGrid/slot02/up/no"), 2);
        this.custom_up.root.SetActive(true);
        yield return new WaitForSeconds(1f);
        this.custom_up.root.SetActive(false);

        yield break;
    }

    /// <summary>
    /// Hold-to-repeat state for the level-up button; press_state is true while the button is held.
    /// </summary>
    private bool press_state;
    private float press_time;
    private void initialize_press_button()
    {
        press_state = false;
        press_time = 0f;
    }

    void Update()
    {
        if (this.press_state == true)
        {
            // The first repeat fires 0.2 s after the press, and resetting to 0.15 makes later
            // repeats fire about every 0.05 s, e.g. at 0.20, 0.25 and 0.30 s, depending on frame
            // timing.
            press_time += Time.deltaTime;
            if (press_time >= 0.2f)
            {
                on_levelup();
                press_time = 0.15f;
            }
        }

        // Tutorial hints are re-evaluated every frame.
        refresh_tutorial();
    }

    void refresh_tutorial()
    {
        tutorial_hire.show();
        // The skill tutorial is only offered on the row for hero index 1.
        if (this.ref_data.idx == 1)
        {
            tutorial_skill.show();
        }
        tutorial_upgrade.show();
    }

    void on_press(GameObject sender, bool state)
    {
        this.press_state = state;
        this.press_time = 0f;

        // Pressing upgrades immediately and starts the hold timer from 0; releasing sends the hero
        // level-up event once.
        if (state == true)
        {
            on_levelup();
        }
        else
        {
            CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_levelup();
        }
    }

    void on_drag_start(GameObject sender)
    {
        // Starting a drag ends the hold so scrolling the list does not keep upgrading, and still
        // sends the level-up event.
        this.initialize_press_button();
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_levelup();
    }
}
