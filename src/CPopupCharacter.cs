/*
 * Shows a hero detail popup under UI_STATE.POPUP_CHARACTER: stats, the basic active skill, three
 * passive upgrade counts and the three items equipped in the active team preset. Awake caches each
 * section's labels and sprites through small holder classes, whose constructors look up fixed
 * child names. The static show opens the popup through CUIManager and then calls refresh. refresh
 * reads hero stats from CCoreManager, the player's levels, skills and items from CDataManager, and
 * names from the reference tables, and passes the text through Localization format strings. The
 * background, exit button and back button all close it.
 */
#pragma warning disable 649

using UnityEngine;

public class CPopupCharacter : MonoBehaviour
{
    private UILabel     title;

    /// <summary>
    /// Holds the top section; refresh fills each info label from its own localized format string.
    /// </summary>
    public class CharacterInfo
    {
        public Transform    root;
        public UISprite     icon;
        public UILabel      name;
        public UILabel      info1;
        public UILabel      info2;
        public UILabel      info3;
        public UILabel      info4;
        public UILabel      info5;
        public UILabel      info6;

        public CharacterInfo(Transform root)
        {
            this.root = root;

            icon = root.Find("img").GetComponent<UISprite>();
            name = root.Find("name").GetComponent<UILabel>();
            info1 = root.Find("info1").GetComponent<UILabel>();
            info2 = root.Find("info2").GetComponent<UILabel>();
            info3 = root.Find("info3").GetComponent<UILabel>();
            info4 = root.Find("info4").GetComponent<UILabel>();
            info5 = root.Find("info5").GetComponent<UILabel>();
            info6 = root.Find("info6").GetComponent<UILabel>();
        }
    }
    private CharacterInfo       character_info;
    
    public class SkillInfo
    {
        public Transform    root;
        public UISprite     icon;
        public UILabel      name;
        public UILabel      level;
        public UILabel      info;

        public SkillInfo(Transform root)
        {
            this.root = root;

            icon = root.Find("img").GetComponent<UISprite>();
            name = root.Find("name").GetComponent<UILabel>();
            level = root.Find("lv").GetComponent<UILabel>();
            info = root.Find("info").GetComponent<UILabel>();
        }
    }
    private SkillInfo           skill_info;

    public class PassiveInfo
    {
        public Transform    root;
        public UISprite     icon;
        public UILabel      no;

        public PassiveInfo(Transform root)
        {
            // root is the "img" child, not the transform passed in, and the icon sprite sits on
            // that same child with the count label "no" below it.
            this.root = root.Find("img");

            icon = root.Find("img").GetComponent<UISprite>();
            no = root.Find("img/no").GetComponent<UILabel>();
        }
    }
    private PassiveInfo         passive1;
    private PassiveInfo         passive2;
    private PassiveInfo         passive3;

    public class EquipInfo
    {
        public Transform    root;
        public UISprite     icon;
        public UILabel      level;

        public EquipInfo(Transform root)
        {
            // root is the "item" child, so when refresh hides an empty slot it hides only the item
            // icon and level, not the "equipN" transform itself.
            this.root = root.Find("item");

            icon = root.Find("item").GetComponent<UISprite>();
            level = root.Find("item/Label").GetComponent<UILabel>();
        }
    }
    private EquipInfo           equip_weapon;
    private EquipInfo           equip_ammo;
    private EquipInfo           equip_accessory;



    // Use this for initialization
    void Awake()
    {
        // The background and the exit button both close the popup.
        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_exit");
        CUIManager.add_button_event(this.transform.Find("b_exit").gameObject, this.gameObject, "on_exit");

        // 캐릭터
        character_info = new CharacterInfo(this.transform.Find("character"));

        // 스킬
        skill_info = new SkillInfo(this.transform.Find("skill"));

        // 패시브
        passive1 = new PassiveInfo(this.transform.Find("passive1"));
        passive2 = new PassiveInfo(this.transform.Find("passive2"));
        passive3 = new PassiveInfo(this.transform.Find("passive3"));

        // 장비
        equip_weapon = new EquipInfo(this.transform.Find("equip1"));
        equip_ammo = new EquipInfo(this.transform.Find("equip2"));
        equip_accessory = new EquipInfo(this.transform.Find("equip3"));
    }


    // 정보 갱신해 주는 코드
    public void refresh(RefHero hero)
    {
        // hero_data supplies the computed stats shown in info1 to info6, while the levels come
        // from the player's own hero and skill records.
        var hero_data = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(hero.idx);

        var skill = RefSkillList.find(hero.basic_active_skill_id);
        var user_skill = CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.find(hero.idx, skill.idx);

        // This is the hero's slot in the currently active team preset; its equip_items holds the
        // weapon at index 0, ammo at 1 and the accessory at 2, as read further down.
        var team_slot = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number()).find_slot(hero.idx);


        // The type shown in info3 comes from the item type of the item in equip_items[0], the same
        // slot shown below as the weapon.
        var ammo = RefItemType.get_item_type(RefItemList.get_item(team_slot.equip_items[0].ref_item_idx).type);


        // 상단
        character_info.icon.spriteName = hero.icon_name;
        // The level comes from the player's own hero entry whose ref_char_idx matches hero.idx.
        character_info.name.text = string.Format(Localization.Get("popup_character/character/name"), Localization.Get(hero.description_name), CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == hero.idx).level);
        character_info.info1.text = string.Format(Localization.Get("popup_character/character/info1"), CCurrencyConverter.get_currency_into_string(hero_data.character.damage));
        character_info.info2.text = string.Format(Localization.Get("popup_character/character/info2"), CCurrencyConverter.get_currency_into_string((hero_data.damage)), hero_data.attack_count);
        character_info.info3.text = string.Format(Localization.Get("popup_character/character/info3"), Localization.Get(ammo.description_name));
        character_info.info4.text = string.Format(Localization.Get("popup_character/character/info4"), hero_data.ammo, hero_data.reload_count);
        character_info.info5.text = string.Format(Localization.Get("popup_character/character/info5"), hero_data.range);
        // critical_chance is a fraction and is shown times 100, so 0.15 becomes 15.
        character_info.info6.text = string.Format(Localization.Get("popup_character/character/info6"), hero_data.critical_chance * 100);


        // 중단
        skill_info.icon.spriteName = skill.icon_name;
        skill_info.name.text = Localization.Get(skill.description_name);
        skill_info.level.text = string.Format(Localization.Get("popup_character/skill/lv"), CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.find(hero.idx, skill.idx).level);
        // The get_skill_value result for the player's buff_value and skill level is also scaled by
        // 100 before it goes into the skill's own description format, so 0.2 becomes 20.
        skill_info.info.text = string.Format(Localization.Get(skill.description_text), CCoreSettings.get_skill_value(user_skill.buff_value, user_skill.level) * 100);


        // 하단
        passive1.no.text = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_passive_upgrade_count(hero.idx, SKILL_TYPE.Passive_A_Type).ToString();
        // As with passive1 above, each box shows the player's upgrade count for one passive type,
        // B here and C on the next line.
        passive2.no.text = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_passive_upgrade_count(hero.idx, SKILL_TYPE.Passive_B_Type).ToString();
        passive3.no.text = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_passive_upgrade_count(hero.idx, SKILL_TYPE.Passive_C_Type).ToString();

        {
            var weapon_item_idx = team_slot.equip_items[0].ref_item_idx;
            var ammo_item_idx = team_slot.equip_items[1].ref_item_idx;
            var accessory_item_idx = team_slot.equip_items[2].ref_item_idx;

            // A ref_item_idx of 0 marks an empty slot and hides the item; otherwise the icon comes
            // from the reference item.
            if (weapon_item_idx != 0)
            {
                equip_weapon.icon.spriteName = RefItemList.get_item(weapon_item_idx).icon_name;

                // The level is read from the player's owned item whose item_idx matches the slot's
                // item_idx, not its reference index.
                var item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(x => x.item_idx == team_slot.equip_items[0].item_idx);
                // The level label shows only for a found item with a nonzero level, so level 3
                // gives "+3". Otherwise the label is disabled rather than cleared, which also
                // hides any text left from an earlier hero.
                if (item != null && item.level != 0)
                {
                    equip_weapon.level.text = string.Format("+{0}", item.level);
                    equip_weapon.level.enabled = true;
                }
                else
                {
                    equip_weapon.level.enabled = false;
                }

                equip_weapon.root.gameObject.SetActive(true);
            }
            else
            {
                equip_weapon.root.gameObject.SetActive(false);
            }


            // Same steps as the weapon, for the ammo slot at index 1.
            if (ammo_item_idx != 0)
            {
                equip_ammo.icon.spriteName = RefItemList.get_item(ammo_item_idx).icon_name;

                var item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(x => x.item_idx == team_slot.equip_items[1].item_idx);
                if (item != null && item.level != 0)
                {
                    equip_ammo.level.text = string.Format("+{0}", item.level);
                    equip_ammo.level.enabled = true;
                }
                else
                {
                    equip_ammo.level.enabled = false;
                }

                equip_ammo.root.gameObject.SetActive(true);
            }
            else
            {
                equip_ammo.root.gameObject.SetActive(false);
            }


            // Same steps again, for the accessory slot at index 2.
            if (accessory_item_idx != 0)
            {
                equip_accessory.icon.spriteName = RefItemList.get_item(accessory_item_idx).icon_name;

                var item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(x => x.item_idx == team_slot.equip_items[2].item_idx);
                if (item != null && item.level != 0)
                {
                    equip_accessory.level.text = string.Format("+{0}", item.level);
                    equip_accessory.level.enabled = true;
                }
                else
                {
                    equip_accessory.level.enabled = false;
                }

                equip_accessory.root.gameObject.SetActive(true);
            }
            else
            {
                equip_accessory.root.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// refresh runs after show, on the component that CUIManager returns, so every open repaints
    /// all sections for the given hero.
    /// </summary>
    public static void show(RefHero hero)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_CHARACTER);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupCharacter>().refresh(hero);
    }

    private void on_exit()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_CHARACTER);
    }
    private void on_backbutton()
    {
        on_exit();
    }
}
