/*
 * Drives one equipment row in the equip popup: it shows an item's icon, name and stats and lets
 * the player equip it to, or remove it from, the character chosen in CPopupEquip. The caller first
 * gives the item through set_item, then calls initialize to draw the static graphics and refresh
 * to work out the equip state and buttons. refresh reads the active team preset to decide whether
 * the item is on the selected character, on another one, or free. The equip and remove handlers
 * send a server request, and only in its callback do they redraw this row and the popup and
 * respawn the character's hero.
 */
using UnityEngine;
using GameServer.Models;
using GameServer.Models.userdata;

public class CEquipSlot : CSlot
{
    /// <summary>
    /// Computed by refresh; Equip shows the remove button, CanEquip an enabled equip button, and
    /// EquipOther a disabled equip button.
    /// </summary>
    public enum State : byte
    {
        Equip = 0,
        CanEquip,
        EquipOther,
    }

    private UISprite icon;
    private UILabel level;
    private UISprite repair;

    private UILabel label_name;
    private UILabel label_info1;
    private UILabel label_info2;
    private UILabel label_info3;

    private UIButton button_b_equip;
    private UIButton button_b_remove;

    public State state { get; private set; }

    /// <summary>
    /// Set by set_item; initialize, refresh and the handlers all dereference item and
    /// ref_item_list, so set_item must run first.
    /// </summary>
    public Item item = null;
    public RefItemList ref_item_list = null;
    private RefItemType ref_item_type;
    private RefItemTypeOption ref_item_type_option;

    private CTutorialEquip tutorial_equip;
    // Use this for initialization
    void Awake()
    {
        // Handlers are bound by method name string, so renaming on_show, on_equip or on_remove
        // without updating these strings silently breaks the clicks.
        CUIManager.add_button_event(transform.Find("item").gameObject, this.gameObject, "on_show");
        CUIManager.add_button_event(transform.Find("b_equip").gameObject, this.gameObject, "on_equip");
        CUIManager.add_button_event(transform.Find("b_remove").gameObject, this.gameObject, "on_remove");

        icon = transform.Find("item").GetComponent<UISprite>();
        level = transform.Find("item/Label").GetComponent<UILabel>();
        repair = transform.Find("item/icon_repair").GetComponent<UISprite>();

        label_name = transform.Find("name").GetComponent<UILabel>();
        label_info1 = transform.Find("info1").GetComponent<UILabel>();
        label_info2 = transform.Find("info2").GetComponent<UILabel>();
        label_info3 = transform.Find("info3").GetComponent<UILabel>();

        button_b_equip = transform.Find("b_equip").GetComponent<UIButton>();
        button_b_remove = transform.Find("b_remove").GetComponent<UIButton>();

        // The tutorial component is attached at runtime to the equip button's text child; refresh
        // shows it while the item can be equipped and the equip callback marks it complete.
        tutorial_equip = transform.Find("b_equip").Find("txt").gameObject.AddComponent<CTutorialEquip>();
    }

    /// <summary>
    /// Resolves all table rows from the item's ref_item_idx; the type and option rows are both
    /// keyed by the list row's type.
    /// </summary>
    public void set_item(Item data)
    {
        item = data;
        ref_item_list = RefItemList.get_item(data.ref_item_idx);
        ref_item_type = RefItemType.get_item_type(ref_item_list.type);
        ref_item_type_option = RefItemTypeOption.get_item_type_option(ref_item_list.type);
    }

    //Update graphic
    public override void initialize()
    {
        // Reactivates the row so a pooled, previously hidden slot becomes visible before its
        // labels are rewritten.
        this.gameObject.SetActive(true);

        icon.spriteName = ref_item_list.icon_name;
        // The level badge shows only for upgraded items, e.g. level 3 gives "+3"; level 0 hides
        // it.
        if (item.level != 0)
        {
            level.text = string.Format("+{0}", item.level);
            level.enabled = true;
        }
        else
        {
            level.enabled = false;
        }
        // Only Weapon, Ammo and Accessory groups fill the text labels; any other group keeps
        // whatever text the labels had before.
        EQUIP_GROUP equip_group = (EQUIP_GROUP)ref_item_list.equip_group;
        if (equip_group == EQUIP_GROUP.Weapon)
        {
            if (item.state == Item.ITEM_STATE.NORMAL)
            {
                // An unupgraded normal weapon shows the raw table damage; the text is wrapped in
                // NGUI colour tags of the form [RRGGBB]text[-].
                if (item.level == 0)
                {
                    label_name.text = string.Format("[E4D9C4]{0}[-]", Localization.Get(ref_item_list.description_name));
                    label_info1.text = string.Format("[ffb400]{0}[-]", Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.item_type[ref_item_list.type].description_name));

                    float damage = ref_item_list.damage;
                    float attack_count = ref_item_list.attack_count;
                    label_info2.text = string.Format(Localization.Get("popup_equip_info/info/info1@weapon_damage"),
                        string.Format("[D8FF00]{0}[-]", CCoreSettings.damage_to_string_F2(damage)), attack_count);

                    float ammo = ref_item_list.ammo;
                    float time = ref_item_list.reload_count;
                    label_info3.text = string.Format(Localization.Get("popup_equip_info/info/info1@weapon_ammo"), ammo, time);
                }
                else
                {
                    // Upgraded items add a green "+level" after the name, e.g. "+2".
                    label_name.text = string.Format("[E4D9C4]{0}[-] [54FF00]+{1}[-]", Localization.Get(ref_item_list.description_name), item.level);
                    label_info1.text = string.Format("[ffb400]{0}[-]", Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.item_type[ref_item_list.type].description_name));

                    // Damage and its bonus come from CCoreSettings using the level; the localized
                    // format gets an extra {2} placeholder appended to show the bonus in brackets.
                    float damage = CCoreSettings.get_item_damage(Item.ITEM_STATE.NORMAL, ref_item_list.damage, item.level);
                    float attack_count = ref_item_list.attack_count;
                    float add_damage = CCoreSettings.get_item_add_damage(Item.ITEM_STATE.NORMAL, ref_item_list.damage, item.level);
                    label_info2.text = string.Format(Localization.Get("popup_equip_info/info/info1@weapon_damage") + " [54FF00](+{2})[-]",
                        string.Format("[54FF00]{0}[-]", CCoreSettings.damage_to_string_F2(damage)), attack_count, CCoreSettings.damage_to_string_F2(add_damage));

                    float ammo = ref_item_list.ammo;
                    float time = ref_item_list.reload_count;
                    label_info3.text = string.Format(Localization.Get("popup_equip_info/info/info1@weapon_ammo"), ammo, time);
                }
            }
            else
            {
                // Broken items show the name in red and the damage difference with a minus sign,
                // computed for the BROKEN state.
                label_name.text = string.Format("[DF0000]{0}[-]", Localization.Get(ref_item_list.description_name));
                label_info1.text = string.Format("[ffb400]{0}[-]", Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.item_type[ref_item_list.type].description_name));

                float damage = CCoreSettings.get_item_damage(Item.ITEM_STATE.BROKEN, ref_item_list.damage, item.level);
                float attack_count = ref_item_list.attack_count;
                float add_damage = CCoreSettings.get_item_add_damage(Item.ITEM_STATE.BROKEN, ref_item_list.damage, item.level);
                label_info2.text = string.Format(Localization.Get("popup_equip_info/info/info1@weapon_damage") + " [DF0000](-{2})[-]",
                    string.Format("[DF0000]{0}[-]", CCoreSettings.damage_to_string_F2(damage)), attack_count, CCoreSettings.damage_to_string_F2(add_damage));

                float ammo = ref_item_list.ammo;
                float time = ref_item_list.reload_count;
                label_info3.text = string.Format(Localization.Get("popup_equip_info/info/info1@weapon_ammo"), ammo, time);
            }
        }
        else if (equip_group == EQUIP_GROUP.Ammo || equip_group == EQUIP_GROUP.Accessory)
        {
            if (item.state == Item.ITEM_STATE.NORMAL)
            {
                if (item.level == 0)
                {
                    label_name.text = string.Format("[E4D9C4]{0}[-]", Localization.Get(ref_item_list.description_name));
                    label_info1.text = string.Format("[ffb400]{0}[-]", Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.item_type[ref_item_list.type].description_name));

                    // Ammo and accessory damage is stored as a fraction and shown as a whole
                    // percentage, e.g. 0.25 becomes "25%".
                    float damage = ref_item_list.damage * 100;
                    label_info2.text = string.Format(Localization.Get("popup_equip_info/info/info1@damage"), string.Format("[D8FF00]{0}%[-]", damage.ToString("F0")));

                    label_info3.text = CCoreSettings.get_item_ability(ref_item_list);
                }
                else
                {
                    label_name.text = string.Format("[E4D9C4]{0}[-] [54FF00]+{1}[-]", Localization.Get(ref_item_list.description_name), item.level);
                    label_info1.text = string.Format("[ffb400]{0}[-]", Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.item_type[ref_item_list.type].description_name));

                    float damage = CCoreSettings.get_item_damage(Item.ITEM_STATE.NORMAL, ref_item_list.damage, item.level) * 100;
                    float add_damage = CCoreSettings.get_item_add_damage(Item.ITEM_STATE.NORMAL, ref_item_list.damage, item.level) * 100;
                    label_info2.text = string.Format(Localization.Get("popup_equip_info/info/info1@damage") + " [54FF00](+{1}%)[-]",
                        string.Format("[54FF00]{0}%[-]", damage.ToString("F0")), add_damage.ToString("F0"));

                    label_info3.text = CCoreSettings.get_item_ability(ref_item_list);
                }
            }
            else
            {
                label_name.text = string.Format("[DF0000]{0}[-]", Localization.Get(ref_item_list.description_name));
                label_info1.text = string.Format("[ffb400]{0}[-]", Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.item_type[ref_item_list.type].description_name));

                float damage = CCoreSettings.get_item_damage(Item.ITEM_STATE.BROKEN, ref_item_list.damage, item.level) * 100;
                float add_damage = CCoreSettings.get_item_add_damage(Item.ITEM_STATE.BROKEN, ref_item_list.damage, item.level) * 100;
                label_info2.text = string.Format(Localization.Get("popup_equip_info/info/info1@damage") + " [DF0000](-{1}%)[-]",
                    string.Format("[DF0000]{0}%[-]", damage.ToString("F0")), add_damage.ToString("F0"));

                label_info3.text = CCoreSettings.get_item_ability(ref_item_list);
            }

            // Reads the type of the selected character's first equipped item (index 0) and asks
            // the option row whether this item can go with that type.
            int ref_weapon_type = RefItemList.get_item(CPopupEquip.ref_slot.ref_data.equip_items[0].ref_item_idx).type;
            bool add_result = ref_item_type_option.can_add(ref_weapon_type);

            if (ref_item_type_option.can_add(ref_weapon_type) == true)
            {

                // Compatible items keep white ability text; incompatible ones get a grey tint so
                // the ability reads as inactive.
                label_info3.color = Color.white;
            }
            else
            {
                label_info3.color = CMirotraUtility.hexToColor("6A6A6A");
            }
        }
    }

    //Update status
    public override void refresh()
    {
        // Starts from CanEquip and only changes it if a slot in the active preset already holds
        // this item.
        state = State.CanEquip;

        // Converts the popup's group to a zero-based index into equip_items, e.g. a group whose
        // value is 1 reads index 0.
        int idx = (int)CPopupEquip.ref_equip_gruop - 1;
        TeamPreset team_preset = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number());
        // Every character slot of the active preset is checked for this item's item_idx in the
        // same group position.
        foreach (TeamSlot slot in team_preset.slots)
        {
            if (slot.equip_items[idx].item_idx == this.item.item_idx)
            {
                if (slot.ref_char_idx == CPopupEquip.ref_slot.ref_data.ref_char_idx)
                {
                    state = State.Equip;
                }
                else
                {
                    state = State.EquipOther;
                }
                // Stops at the first slot holding the item, so the state reflects that slot alone.
                break;
            }
        }

        if (state == State.CanEquip)
        {
            button_b_equip.isEnabled = true;
            button_b_equip.gameObject.SetActive(true);
            button_b_remove.gameObject.SetActive(false);
            // The equip tutorial hint is offered only while the item can be equipped.
            tutorial_equip.show();
        }
        else if (state == State.Equip)
        {
            button_b_equip.gameObject.SetActive(false);
            button_b_remove.gameObject.SetActive(true);
        }
        else if (state == State.EquipOther)
        {
            // The equip button stays visible but disabled when another character holds the item.
            button_b_equip.isEnabled = false;
            button_b_equip.gameObject.SetActive(true);
            button_b_remove.gameObject.SetActive(false);
        }

        // The repair icon is shown exactly when the item is broken.
        bool is_setting_active_broken = item.state == Item.ITEM_STATE.BROKEN;
        repair.gameObject.SetActive(is_setting_active_broken);
    }
    /// <summary>
    /// Returns true when the type row's equip entry at the given weapon type index is 1.
    /// </summary>
    private bool check_compatible_parts_to_this_item(int weapon_type_idx)
    {
        return (ref_item_type.equip[weapon_type_idx] == 1) ? true : false;
    }


    void on_show()
    {
        // Opens the info popup for this item in view-only mode, passing null for the second
        // argument.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().set_data(item, null);
        CPopupEquipInfo.show_only_info();
    }

    void on_equip()
    {
        TeamPreset team_preset = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number());
        TeamSlot slot_info = team_preset.find_slot(CPopupEquip.ref_slot.ref_data.ref_char_idx);

        // Sends the equip request for the selected character in the active preset; everything in
        // the callback runs only after the server responds.
        CMirotraApiSender.equip_item(slot_info, CPopupEquip.ref_equip_gruop, CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number(), slot_info.ref_char_idx, CPopupEquip.ref_equip_gruop, item.ref_item_idx, item.item_idx, (string response) =>
        {
            tutorial_equip.complete();
            this.refresh();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquip>().refresh();

            // The hero is destroyed and respawned so the new gear takes effect, then buff effects
            // are recalculated.
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.destroy_hero(slot_info.ref_char_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn(slot_info.ref_char_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
            // Clears the item's new mark and refreshes the new-item indicators once it has been
            // equipped.
            CSingletonMonobehaviour<CDataManager>.Instance.remove_from_new_item(item.item_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.refresh_new_item();
        });

    }

    void on_remove()
    {
        TeamPreset team_preset = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number());
        TeamSlot slot_info = team_preset.find_slot(CPopupEquip.ref_slot.ref_data.ref_char_idx);

        // Removal follows the same flow as equipping, but without the tutorial step or the
        // new-item cleanup.
        CMirotraApiSender.takeoff_item(slot_info, CPopupEquip.ref_equip_gruop, CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number(), slot_info.ref_char_idx, item.item_idx, (string response) =>
        {
            this.refresh();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquip>().refresh();

            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.destroy_hero(slot_info.ref_char_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn(slot_info.ref_char_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
        });
    }
}
