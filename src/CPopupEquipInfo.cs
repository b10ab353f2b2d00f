/*
 * Shows a popup with the details of one equipment item and the repair, upgrade, disassemble and
 * unequip actions that suit its state. A caller first passes the server item and its slot to
 * set_data, which also looks up the item's table row. show or show_only_info then opens the popup
 * and calls refresh, which fills the name, type and stats text and, unless only info is wanted,
 * chooses the broken, repairing or normal button panel. While the popup is active, Update calls
 * refresh_repair_view every frame to tick the repair countdown and finish the repair locally at
 * zero. Button handlers send server requests, several of them after a confirmation box, and on
 * success either run refresh again or close the popup, then refresh the main item list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Every child lookup in Awake and in the view constructors uses Transform.Find with fixed child
/// names, so renaming a child in the prefab makes the following GetComponent call throw when the
/// popup is created.
/// </summary>
public class CPopupEquipInfo : MonoBehaviour
{
    private UISprite icon = null;                   // 무기 아이콘.
    private UILabel level = null;                   // 무기 레벨 라벨.

    private UISprite icon_need_repair = null;       // 수리 필요 아이콘.
    /// <summary>
    /// refresh always turns this off, and nothing in this class turns it back on.
    /// </summary>
    private UISprite icon_new_item = null;          // 새로운 아이템 아이콘.
    /// <summary>
    /// refresh turns this off each time; only show_normal turns it back on, when the item is worn
    /// in a team preset.
    /// </summary>
    private UISprite icon_mounted_item = null;      // 장착 중인 아이템 아이콘.

    private ViewItemInfo view_info = null;          // 정보 패널 뷰.
    /// <summary>
    /// Each refresh hides this view and the other two action views, then turns on at most one of
    /// them according to the item state.
    /// </summary>
    private ViewTypeBroken view_broken = null;      // 손상된 아이템 뷰.
    private ViewTypeRepairing view_repairing = null;// 제작, 수리 관련 뷰.
    private ViewTypeNormal view_normal = null;      // 일반 상태 뷰.

    /// <summary>
    /// Set by set_data. refresh, Update and every handler read it, so set_data must run before the
    /// popup is shown.
    /// </summary>
    private GameServer.Models.userdata.Item item = null;    // 서버에서 받은 아이템 데이터.
    /// <summary>
    /// Looked up in set_data from the table manager's item_list by the item's ref_item_idx.
    /// </summary>
    private RefItemList ref_data = null;                    // 클라이언트 정의 아이템 데이터.
    /// <summary>
    /// is_mine compares against it, and refresh_repair_view calls initialize on it when a repair
    /// completes.
    /// </summary>
    private CItemSlot ref_item_slot = null;                 // 이 데이터가 할당된 슬롯.
    /// <summary>
    /// Added in Awake to the broken panel's repair button; refresh_tutorial hides it or shows it.
    /// </summary>
    private CTutorialRepair tutorial_repair = null;
    /// <summary>
    /// Added in Awake to the broken panel's disassemble button; every disassemble path that starts
    /// from the broken panel calls complete on it after the server succeeds.
    /// </summary>
    private CTutorialDisassemble tutorial_disassemble = null;

    #region TabBar
    /// <summary>
    /// The b_ok child. It is shown only when refresh runs with only_info set and hidden on every
    /// other refresh.
    /// </summary>
    private GameObject ok_button = null;
    #endregion

    /// <summary>
    /// Wraps the info child: the name label, the type line and the multi-line stats label that
    /// refresh rebuilds each time.
    /// </summary>
    [System.Serializable]
    public class ViewItemInfo
    {
        /// <summary>
        /// Kept only so set_visible can toggle the whole panel.
        /// </summary>
        private Transform root = null;
        public UILabel item_name = null;                    // 아이템 이름.
        public UILabel item_type = null;                    // 아이템 타입.
        public UILabel info1 = null;                        // 아이템 정보1 (무기 : 대미지, 장전수 , 사정거리, 기타 : 정보라벨)

        /// <summary>
        /// Finds the name, type and info1 children under root; if any of them is missing,
        /// GetComponent on the null result throws here.
        /// </summary>
        public ViewItemInfo(Transform root)                 // 생성자.
        {
            this.root = root;
            item_name = root.Find("name").GetComponent<UILabel>();
            item_type = root.Find("type").GetComponent<UILabel>();
            info1 = root.Find("info1").GetComponent<UILabel>();
        }

        /// <summary>
        /// Toggles the root GameObject, so the children keep their own active flags while the panel
        /// is hidden.
        /// </summary>
        public void set_visible(bool flag)
        {
            root.gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Panel for a broken item that is not worn: a repair button, a grey repair button that
    /// show_broken swaps in depending on craftsman counts, and a disassemble button.
    /// </summary>
    [System.Serializable]
    public class ViewTypeBroken
    {
        private Transform root = null;
        public UIButton button_b_repair = null;             // 손상된 상태의 수리비 버튼.
        public UILabel label_b_repair_time = null;          // 손상된 상태의 수리비 버튼의 제작시간 라벨.
        public UILabel label_b_repair_txt = null;           // 손상된 상태의 수리비 버튼의 '수리' 라벨.

        public UIButton button_b_repair_gray = null;        // 손상된 상태의 수리비 버튼(인력 x).
        public UILabel label_b_repair_gray_time = null;     // 손상된 상태의 수리비 버튼의 제작시간 라벨(인력 x).
        public UILabel label_b_repair_gray_txt = null;      // 손상된 상태의 수리비 버튼의 '수리' 라벨(인력 x).

        public UIButton button_b_break = null;              // 손상된 상태의 분해 버튼.
        public UILabel label_b_break_point = null;          // 손상된 상태의 분해 버튼의 재화 라벨.
        public UILabel label_b_break_txt = null;            // 손상된 상태의 분해 버튼의 '분해' 라벨.

        /// <summary>
        /// Each button's time or point label and its txt label are found by path under that button.
        /// </summary>
        public ViewTypeBroken(Transform root)
        {
            this.root = root;
            button_b_repair = root.Find("b_repair").GetComponent<UIButton>();
            label_b_repair_time = root.Find("b_repair/time").GetComponent<UILabel>();
            label_b_repair_txt = root.Find("b_repair/txt").GetComponent<UILabel>();

            // Awake registers no click handler on the grey variant, so tapping it calls nothing in
            // this class.
            button_b_repair_gray = root.Find("b_repair_gray").GetComponent<UIButton>();
            label_b_repair_gray_time = root.Find("b_repair_gray/time").GetComponent<UILabel>();
            label_b_repair_gray_txt = root.Find("b_repair_gray/txt").GetComponent<UILabel>();

            button_b_break = root.Find("b_break").GetComponent<UIButton>();
            label_b_break_point = root.Find("b_break/point").GetComponent<UILabel>();
            label_b_break_txt = root.Find("b_break/txt").GetComponent<UILabel>();
        }

        public void set_visible(bool flag)
        {
            root.gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Panel shown while the item is being repaired: the countdown, cancel, instant finish with its
    /// cost, and the ad and ad-skip buttons that refresh_repair_view swaps every frame.
    /// </summary>
    [System.Serializable]
    public class ViewTypeRepairing
    {
        private Transform root = null;
        public UILabel repair_remain_time = null;           // 수리 시간 표시 라벨.
        public UIButton button_b_cancel = null;             // 수리/제작 취소 버튼.
        public UILabel label_b_cancel_txt = null;           // 수리/제작 취소 버튼의 라벨.
        public UIButton button_b_repair = null;             // 즉시 수리/제작 버튼.
        public UILabel label_b_repair_no = null;            // 즉시 수리/제작 버튼의 라벨.
        public UILabel label_b_repair_txt = null;           // 즉시 수리/제작 '수리' 텍스트.

        public UIButton button_b_video_ads = null;          // 비디오 광고 보기 버튼 (빨강색).
        public UILabel label_b_video_ads_time = null;       // 비디오 광고 보기 시간 라벨 (재화) (3H).
        public UILabel label_b_video_ads_txt = null;        // 비디오 광고 보기 버튼의 라벨 (망치 감소).

        public UIButton button_b_video_ads_gray = null;     // 비디오 광고 보기 버튼 (회색).
        public UILabel label_b_video_ads_time_gray = null;  // 비디오 광고 보기 시간 라벨 (회색) (3H).
        public UILabel label_b_video_ads_txt_gray = null;   // 비디오 광고 보기 버튼의 라벨 (회색).

        public GameObject button_ad_skip = null;            // 즉시 시청/스킵 버튼.

        public ViewTypeRepairing(Transform root)
        {
            this.root = root;
            // The countdown is the child named Label; refresh_repair_view rewrites it every frame
            // while the item is in repair state.
            repair_remain_time = root.Find("Label").GetComponent<UILabel>();
            button_b_cancel = root.Find("b_allclear").GetComponent<UIButton>();
            label_b_cancel_txt = root.Find("b_allclear/txt").GetComponent<UILabel>();
            button_b_repair = root.Find("b_repair").GetComponent<UIButton>();
            label_b_repair_no = root.Find("b_repair/no").GetComponent<UILabel>();
            label_b_repair_txt = root.Find("b_repair/txt").GetComponent<UILabel>();

            // The active ad button is the child named b_break, which reuses the broken panel's
            // child name.
            button_b_video_ads = root.Find("b_break").GetComponent<UIButton>();
            label_b_video_ads_time = root.Find("b_break/time").GetComponent<UILabel>();
            // Set once here with NGUI colour markup around the fixed number 3; no code in this
            // class rewrites this label afterwards.
            label_b_video_ads_time.text = string.Format("[ffd800]-{0}[-]H", 3);
            label_b_video_ads_txt = root.Find("b_break/txt").GetComponent<UILabel>();

            // Grey variant shown while the item's ad cooldown is running; refresh_repair_view
            // writes the remaining cooldown into its time label.
            button_b_video_ads_gray = root.Find("b_break_gray").GetComponent<UIButton>();
            label_b_video_ads_time_gray = root.Find("b_break_gray/time").GetComponent<UILabel>();
            label_b_video_ads_txt_gray = root.Find("b_break_gray/txt").GetComponent<UILabel>();

            // Only SetActive and the click event are used on this button, so a GameObject
            // reference is enough.
            button_ad_skip = root.Find("b_quick").gameObject;
            // This txt label gets the same fixed markup as the ad time label. A second label, txt
            // (1), is filled with the skip count in refresh_repair_view.
            UILabel label_ad_skip_txt = button_ad_skip.transform.Find("txt").GetComponent<UILabel>();
            label_ad_skip_txt.text = string.Format("[ffd800]-{0}[-]H", 3);
        }

        public void set_visible(bool flag)
        {
            root.gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Panel for a usable item: upgrade with its cost, a grey upgrade, and either disassemble or
    /// full unequip depending on whether the item is worn.
    /// </summary>
    [System.Serializable]
    public class ViewTypeNormal
    {
        private Transform root = null;
        public UIButton button_b_upgrade = null;                // 업그레이드 버튼.
        public UILabel label_b_upgrade_point = null;            // 업그레이드 버튼의 재화 라벨.
        public UILabel label_b_upgrade_txt = null;              // 업그레이드 버튼의 '강화' 라벨.

        public UIButton button_b_upgrade_gray = null;           // 업그레이드 버튼(회색).
        public UILabel label_b_upgrade_gray_point = null;       // 업그레이드 버튼의 재화 라벨(회색).
        public UILabel label_b_upgrade_gray_txt = null;         // 업그레이드 버튼의 '강화' 라벨(회색).

        public UIButton button_b_break = null;                  // 분해 버튼.
        public UILabel label_b_break_point = null;              // 분해 버튼의 재화 라벨.
        public UILabel label_b_break_txt = null;                // 분해 버튼의 '분해' 라벨.

        public UIButton button_b_allclear = null;               // 완전장착해제 버튼(장착중일시 변경).
        public UILabel label_b_allclear_txt = null;             // 완전장착해제 버튼(장착중일시 변경) 라벨.

        public ViewTypeNormal(Transform root)
        {
            this.root = root;
            // The upgrade button sits under the child b_repair and its cost label under
            // b_repair/time, which reuses the broken panel's child names.
            button_b_upgrade = root.Find("b_repair").GetComponent<UIButton>();
            label_b_upgrade_point = root.Find("b_repair/time").GetComponent<UILabel>();
            label_b_upgrade_txt = root.Find("b_repair/txt").GetComponent<UILabel>();

            button_b_upgrade_gray = root.Find("b_repair_gray").GetComponent<UIButton>();
            label_b_upgrade_gray_point = root.Find("b_repair_gray/time").GetComponent<UILabel>();
            label_b_upgrade_gray_txt = root.Find("b_repair_gray/txt").GetComponent<UILabel>();

            button_b_break = root.Find("b_break").GetComponent<UIButton>();
            label_b_break_point = root.Find("b_break/point").GetComponent<UILabel>();
            label_b_break_txt = root.Find("b_break/txt").GetComponent<UILabel>();

            // show_normal activates either this button or button_b_break, never both at once.
            button_b_allclear = root.Find("b_allclear").GetComponent<UIButton>();
            label_b_allclear_txt = root.Find("b_allclear/txt").GetComponent<UILabel>();
        }

        public void set_visible(bool flag)
        {
            root.gameObject.SetActive(flag);
        }
    }

	/// <summary>
	/// Caches the icon widgets, builds the four views from the info, repair, time and powered
	/// children, and wires the buttons. Handlers are bound by method-name strings, so renaming a
	/// handler method means changing its string here too.
	/// </summary>
	private void Awake()
	{
        icon = transform.Find("item").GetComponent<UISprite>();
        level = transform.Find("item/Label").GetComponent<UILabel>();

        icon_need_repair = transform.Find("item/icon_repair").GetComponent<UISprite>();
        icon_new_item = transform.Find("item/new").GetComponent<UISprite>();
        icon_mounted_item = transform.Find("item/check").GetComponent<UISprite>();

        // Removes the item/repair child as soon as the popup is created; nothing else in this
        // class uses it.
        Destroy(transform.Find("item/repair").gameObject);

        view_info = new ViewItemInfo(transform.Find("info"));
        view_broken = new ViewTypeBroken(transform.Find("repair"));
        view_repairing = new ViewTypeRepairing(transform.Find("time"));
        view_normal = new ViewTypeNormal(transform.Find("powered"));

        // The exit button, the background and the OK button all close the popup through on_exit.
        CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_exit");
        CUIManager.add_button_event(transform.Find("b_ok").gameObject, gameObject, "on_exit");
        CUIManager.add_button_event(view_broken.button_b_repair.gameObject, gameObject, "on_broken_repair");
        CUIManager.add_button_event(view_broken.button_b_break.gameObject, gameObject, "on_broken_break");
        CUIManager.add_button_event(view_repairing.button_b_cancel.gameObject, gameObject, "on_repairing_cancel");
        CUIManager.add_button_event(view_repairing.button_b_repair.gameObject, gameObject, "on_repairing_finish");
        CUIManager.add_button_event(view_repairing.button_b_video_ads.gameObject, gameObject, "on_repairing_video_ads");
        CUIManager.add_button_event(view_repairing.button_ad_skip, gameObject, "on_repairing_video_ad_skip");
        CUIManager.add_button_event(view_normal.button_b_upgrade.gameObject, gameObject, "on_normal_powered");
        CUIManager.add_button_event(view_normal.button_b_break.gameObject, gameObject, "on_normal_break");
        CUIManager.add_button_event(view_normal.button_b_allclear.gameObject, gameObject, "on_normal_allclear");

        // The two tutorial components are attached directly to the broken panel's repair and
        // disassemble buttons, so they are tied to those buttons' GameObjects.
        tutorial_repair = view_broken.button_b_repair.gameObject.AddComponent<CTutorialRepair>();
        tutorial_disassemble = view_broken.button_b_break.gameObject.AddComponent<CTutorialDisassemble>();

        ok_button = transform.Find("b_ok").gameObject;
    }

    /// <summary>
    /// Runs every frame while the popup is active and keeps the countdown and ad buttons current.
    /// It reads item, so set_data must have run before the popup is shown.
    /// </summary>
    private void Update()
    {
        refresh_repair_view();
    }

    /// <summary>
    /// Rebuilds the popup from item and ref_data: the icon, level badge and info texts, then the
    /// action panel and tutorials unless only_info is true. Handlers call it again after a
    /// successful server call so the panels follow the item's new state.
    /// </summary>
    public void refresh(bool only_info = false)
    {
        icon.spriteName = ref_data.icon_name;

        // A level of 0 hides the badge; level 3 shows +3.
        if (item.level != 0) {
            level.text = string.Format("+{0}", item.level);
            level.enabled = true;
        }
        else {
            level.enabled = false;
        }

        // 수리 필요한 아이템이면 느낌표 아이콘을 넣는다.
        bool needs_repair = (item.state == GameServer.Models.userdata.Item.ITEM_STATE.BROKEN);
        icon_need_repair.enabled = needs_repair;
        // Both markers start off here; show_normal may turn the mounted marker back on.
        icon_new_item.enabled = false;
        icon_mounted_item.enabled = false;

        // All panels are reset first so a panel from the item's previous state does not stay
        // visible.
        view_info.set_visible(true);
        view_broken.set_visible(false);
        view_repairing.set_visible(false);
        view_normal.set_visible(false);
        StringBuilder info_text = new StringBuilder();
        info_text.Length = 0;

        // equip_group selects the text layout. Groups other than Weapon, Ammo and Accessory leave
        // the name and type labels as they were and set the stats label to an empty string.
        EQUIP_GROUP equip_group = (EQUIP_GROUP)ref_data.equip_group;

        if (equip_group == EQUIP_GROUP.Weapon)
        {
            // 부착가능 장착타입 SUB or MAIN or HIGH or SPECIAL
            int attack_type = CCoreSettings.get_can_attached_to_weapon(ref_data.idx);
            // The type line shows the weapon's own type and, in brackets, the type that
            // get_can_attached_to_weapon returns for this idx.
            view_info.item_type.text =
                                    string.Format("[ffb400]{0}[-]  [{1}]",
                                    Localization.Get(RefItemType.get_item_type(ref_data.type).description_name),
                                    Localization.Get(RefItemType.get_item_type(attack_type).description_name));

            // 타입N. (, 부가, 메인, 특수)
            if (item.state == GameServer.Models.userdata.Item.ITEM_STATE.NORMAL)
            {
                // An unupgraded weapon shows the raw table damage with no bonus suffix.
                if (item.level == 0)
                {
                    // 원본
                    view_info.item_name.text = string.Format("[E4D9C4]{0}[-]",
                                                Localization.Get(ref_data.description_name));

                    // 대미지. 공격횟수.
                    float damage = ref_data.damage;
                    // Passed into the pattern unchanged, with no level or state adjustment.
                    float attack_count = ref_data.attack_count;

                    // The localized pattern receives the coloured damage text as {0} and
                    // attack_count as {1}.
                    info_text.Append(string.Format(Localization.Get("popup_equip_info/info/info1@weapon_damage"),
                                                        string.Format("[D8FF00]{0}[-]", CCoreSettings.damage_to_string_F2(damage)),
                                                        attack_count));
                }
                else
                {
                    // 강화1~
                    view_info.item_name.text = string.Format("[E4D9C4]{0}[-] [54FF00]+{1}[-]",
                                                Localization.Get(ref_data.description_name),
                                                item.level);

                    // 대미지. 공격횟수.
                    float damage = CCoreSettings.get_item_damage(GameServer.Models.userdata.Item.ITEM_STATE.NORMAL, ref_data.damage, item.level);
                    float attack_count = ref_data.attack_count;
                    // The bonus over the base damage at this level, shown as a suffix after the
                    // localized pattern.
                    float add_damage = CCoreSettings.get_item_add_damage(GameServer.Models.userdata.Item.ITEM_STATE.NORMAL, ref_data.damage, item.level);
                    // {2} is appended after the localized pattern, so the pattern itself only
                    // needs {0} and {1}; the bonus uses the same colour markup as the +level in
                    // the name.
                    info_text.Append(string.Format(Localization.Get("popup_equip_info/info/info1@weapon_damage") + " [54FF00](+{2})[-]",
                                                        string.Format("[54FF00]{0}[-]", CCoreSettings.damage_to_string_F2(damage)),
                                                        attack_count,
                                                        CCoreSettings.damage_to_string_F2(add_damage)));
                }
            }
            else
            {
                // 고장
                view_info.item_name.text = string.Format("[DF0000]{0}[-]",
                                             Localization.Get(ref_data.description_name));

                // 대미지. 공격횟수.
                float damage = CCoreSettings.get_item_damage(GameServer.Models.userdata.Item.ITEM_STATE.BROKEN, ref_data.damage, item.level);
                // Attack count is not reduced for a broken weapon.
                float attack_count = ref_data.attack_count;
                float add_damage = CCoreSettings.get_item_add_damage(GameServer.Models.userdata.Item.ITEM_STATE.BROKEN, ref_data.damage, item.level);
                // A broken weapon uses the BROKEN formulas and shows add_damage as a (-x) suffix.
                // The level is still passed in, so a broken upgraded weapon's figures depend on
                // its level.
                info_text.Append(string.Format(Localization.Get("popup_equip_info/info/info1@weapon_damage") + " [DF0000](-{2})[-]",
                                                    string.Format("[DF0000]{0}[-]", CCoreSettings.damage_to_string_F2(damage)),
                                                    attack_count,
                                                    CCoreSettings.damage_to_string_F2(add_damage)));
            }

            // 장전수
            // 사거리
            int reload_count = (int)ref_data.reload_count;
            // The ammo and range lines follow for every weapon whatever its state. reload_count is
            // cast to int first, which truncates, so 2.7 prints as 2.
            info_text.Append("\n").Append(string.Format(Localization.Get("popup_equip_info/info/info1@weapon_ammo"),
                                                    ref_data.ammo, reload_count));
            info_text.Append("\n").Append(string.Format(Localization.Get("popup_equip_info/info/info1@weapon_range"),
                                                    ref_data.range));
        }
        else if (equip_group == EQUIP_GROUP.Ammo ||
                 equip_group == EQUIP_GROUP.Accessory)
        {
            // 타입N. (, 특수, 투구...)
            view_info.item_type.text =
                                    string.Format("[ffb400]{0}[-]",
                                    Localization.Get(RefItemType.get_item_type(ref_data.type).description_name));

            // Here damage is a ratio shown as a whole percent: a table value of 0.156 becomes
            // 15.6, and F0 rounds it to 16%.
            if (item.state == GameServer.Models.userdata.Item.ITEM_STATE.NORMAL)
            {
                if (item.level == 0)
                {
                    // 원본
                    view_info.item_name.text = string.Format("[E4D9C4]{0}[-]",
                                                Localization.Get(ref_data.description_name));

                    // 체력/ 방어력 + / -
                    float damage = ref_data.damage * 100;
                    // The pattern gets only {0}, the coloured percentage.
                    info_text.Append(string.Format(Localization.Get("popup_equip_info/info/info1@damage"),
                                                        string.Format("[D8FF00]{0}%[-]", damage.ToString("F0"))));
                }
                else
                {
                    // 강화1~
                    view_info.item_name.text = string.Format("[E4D9C4]{0}[-] [54FF00]+{1}[-]",
                                                Localization.Get(ref_data.description_name),
                                                item.level);

                    // 체력/ 방어력 + / -
                    float damage = CCoreSettings.get_item_damage(GameServer.Models.userdata.Item.ITEM_STATE.NORMAL, ref_data.damage, item.level) * 100;
                    // The bonus is scaled by 100 the same way and printed with F0 in the (+x%)
                    // suffix appended after the pattern.
                    float add_damage = CCoreSettings.get_item_add_damage(GameServer.Models.userdata.Item.ITEM_STATE.NORMAL, ref_data.damage, item.level) * 100;
                    info_text.Append(string.Format(Localization.Get("popup_equip_info/info/info1@damage") + " [54FF00](+{1}%)[-]",
                                                        string.Format("[54FF00]{0}%[-]", damage.ToString("F0")), add_damage.ToString("F0")));
                }
            }
            else
            {
                // 고장
                view_info.item_name.text = string.Format("[DF0000]{0}[-]",
                                             Localization.Get(ref_data.description_name));

                // 체력/ 방어력 + / -
                float damage = CCoreSettings.get_item_damage(GameServer.Models.userdata.Item.ITEM_STATE.BROKEN, ref_data.damage, item.level) * 100;
                // A broken ammo or accessory item shows its loss as a (-x%) suffix built the same
                // way.
                float add_damage = CCoreSettings.get_item_add_damage(GameServer.Models.userdata.Item.ITEM_STATE.BROKEN, ref_data.damage, item.level) * 100;
                info_text.Append(string.Format(Localization.Get("popup_equip_info/info/info1@damage") + " [DF0000](-{1}%)[-]",
                                                    string.Format("[DF0000]{0}%[-]", damage.ToString("F0")), add_damage.ToString("F0")));
            }

            // 성능

            info_text.Append("\n").Append(CCoreSettings.get_item_ability(ref_data));
        }

        // Written once after every branch, so a group that matches no branch clears the stats
        // label.
        view_info.info1.text = info_text.ToString();

        // Info-only mode, used by show_only_info, shows just the OK button and leaves all three
        // action panels hidden and the tutorials untouched.
        if (only_info)
        {
            ok_button.SetActive(true);
        }
        else
        {
            // The OK button is hidden whenever an action panel may be shown.
            ok_button.SetActive(false);

            // Panel selection goes through get_item_state() instead of the state field that the
            // text above reads.
            GameServer.Models.userdata.Item.ITEM_STATE item_state = item.get_item_state();
            if (item_state == GameServer.Models.userdata.Item.ITEM_STATE.BROKEN)
            {
                // A broken item that is still worn gets the normal panel. There show_normal offers
                // full unequip instead of disassemble, and because state is BROKEN the upgrade
                // button is grey.
                if (TeamPresetInventory.wearing_this_item(item.item_idx))
                {
                    show_normal();
                }
                else
                {
                    show_broken();
                }

            }
            else if (item_state == GameServer.Models.userdata.Item.ITEM_STATE.REPAIR)
            {
                // Only the panel is turned on here; refresh_repair_view fills its labels and
                // chooses its ad buttons.
                view_repairing.set_visible(true);
            }
            else if (item_state == GameServer.Models.userdata.Item.ITEM_STATE.NORMAL)
            {
                show_normal();
            }

            // Tutorials are re-evaluated on every full refresh, after the panel has been chosen.
            refresh_tutorial();
        }
    }

    /// <summary>
    /// Does nothing unless the item is in repair state. Otherwise it rewrites the countdown and the
    /// instant-finish cost from repair_remain_time, completes the repair locally once the time
    /// reaches zero, and decides which ad button shows.
    /// </summary>
    public void refresh_repair_view()
    {
        if (item.get_item_state() == GameServer.Models.userdata.Item.ITEM_STATE.REPAIR)
        {
            view_repairing.repair_remain_time.text = CCoreSettings.convert_remain_time_equip_info(item.repair_remain_time);
            // The instant-finish cost is recomputed from the remaining time every frame, so it
            // tracks the countdown.
            view_repairing.label_b_repair_no.text = string.Format("{0}", CCoreSettings.get_repair_finish_cost(item.repair_remain_time));

            // At zero or below, the item is marked NORMAL and passed on as a newly received item,
            // its slot is rebuilt, one working craftsman is freed and the popup closes.
            if (item.repair_remain_time <= 0)
            {
                Debug.Log("done");

                List<GameServer.Models.userdata.Item> items = new List<GameServer.Models.userdata.Item>();
                items.Add(item);
                // The state is set before the list is handed to on_new_item_received, so the item
                // passed on is already NORMAL.
                item.state = GameServer.Models.userdata.Item.ITEM_STATE.NORMAL;
                CSingletonMonobehaviour<CGameManager>.Instance.on_new_item_received(items);

                ref_item_slot.initialize();

                // Decrements the local working craftsmen count, which show_broken reads to decide
                // whether the repair button is grey.
                CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen--;
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh_craftsman();

                on_exit();
            }

            // While an ad cooldown is running, only the grey ad button shows, with the remaining
            // time; both the skip button and the active ad button are hidden.
            if (item.remain_ad_time > 0)
            {
                // Example: 3725 seconds gives hour 1, minute 2 and second 5, shown as 1h 2m; 125
                // gives 2m 5s; 45 gives 45s.
                int hour = item.remain_ad_time / 3600;
                int minute = (item.remain_ad_time % 3600) / 60;
                int second = (item.remain_ad_time % 3600) % 60;

                // Only the two largest non-zero units are shown, so the seconds are dropped once
                // the time reaches an hour.
                if (0 < hour)
                {
                    view_repairing.label_b_video_ads_time_gray.text = string.Format("[ffc000]{0}[-]h [ffc000]{1}[-]m", hour, minute);
                }
                else if (0 < minute)
                {
                    view_repairing.label_b_video_ads_time_gray.text = string.Format("[ffc000]{0}[-]m [ffc000]{1}[-]s", minute, second);
                }
                else if (0 < second)
                {
                    view_repairing.label_b_video_ads_time_gray.text = string.Format("[ffc000]{0}[-]s", second);
                }

                view_repairing.button_b_video_ads_gray.gameObject.SetActive(true);
                view_repairing.button_ad_skip.SetActive(false);
                view_repairing.button_b_video_ads.gameObject.SetActive(false);
            }
            else
            {
                // With no cooldown, a skip count above zero shows the skip button; otherwise the
                // active ad button shows. The two never show together.
                view_repairing.button_b_video_ads_gray.gameObject.SetActive(false);

                int ad_skip_count = CSingletonMonobehaviour<CDataManager>.Instance.user.account.ad_skip_count;
                if (0 < ad_skip_count)
                {
                    // The count goes into the label txt (1), which is separate from the txt label
                    // that the constructor set once.
                    UILabel label_ad_skip_txt = view_repairing.button_ad_skip.transform.Find("txt (1)").GetComponent<UILabel>();
                    label_ad_skip_txt.text = string.Format(Localization.Get("popup_ad/b_quick/txt (1)"), ad_skip_count);

                    view_repairing.button_ad_skip.SetActive(true);
                    view_repairing.button_b_video_ads.gameObject.SetActive(false);
                }
                else
                {
                    view_repairing.button_ad_skip.SetActive(false);
                    view_repairing.button_b_video_ads.gameObject.SetActive(true);
                }
            }
        }
    }

    // 손상된 상태의 뷰.
    private void show_broken()
    {
        // 수리 필요한 아이템이면 느낌표 아이콘을 넣는다.
        icon_need_repair.enabled = true;

        // The repair time from the item's rarity table row is formatted for both the active and
        // the grey repair button below.
        view_broken.set_visible(true);

        // 수리 버튼 텍스트.
        int fix_time = RefItemRarity.get_item_rarity(ref_data.rarity).fix_time;

        // A value of exactly 60 is shown in minutes as 1M. Every other value is shown in whole
        // hours with integer division, so 7200 gives 2H and 5400 gives 1H.
        if (fix_time == 60)
        {
            view_broken.label_b_repair_time.text = string.Format("{0}M", fix_time / 60);
            view_broken.label_b_repair_gray_time.text = string.Format("{0}M", fix_time / 60);
        }
        else
        {
            view_broken.label_b_repair_time.text = string.Format("{0}H", fix_time / 3600);
            view_broken.label_b_repair_gray_time.text = string.Format("{0}H", fix_time / 3600);
        }

        // 분해 버튼 텍스트.
        view_broken.label_b_break_point.text = string.Format("+{0}", item.calculate_disassemble_reward_skillpoint());

        // 수리 버튼.
        int craftsman_inven = CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven;
        // This count is lowered in refresh_repair_view when a repair finishes.
        int working_craftsmen = CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen;

        // Repair stays active unless craftsman_inven is exactly 5 and no craftsman is free. With
        // inven 5 and working 5 there are 0 free and the grey button shows; inven 5 with working 4
        // shows the active button; any inven other than 5 always shows the active button.
        if (craftsman_inven != 5 || 0 < (craftsman_inven - working_craftsmen))
        {
            view_broken.button_b_repair.gameObject.SetActive(true);
            view_broken.button_b_repair_gray.gameObject.SetActive(false);
        }
        else
        {
            view_broken.button_b_repair.gameObject.SetActive(false);
            view_broken.button_b_repair_gray.gameObject.SetActive(true);
        }
    }

    // 손상되지 않은 상태의 뷰.
    private void show_normal()
    {
        // Also reached for a broken item that is still worn, which the upgrade check below
        // handles.
        view_normal.set_visible(true);

        // 업그레이드 버튼.
        int payback = CCoreSettings.get_item_upgrade_cost(item.normal_payback, item.level);
        // When the user has enough skill points, the cost goes on both buttons and the active one
        // shows only in NORMAL state, so a worn broken item still gets the grey upgrade.
        if (payback <= CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point)
        {
            view_normal.label_b_upgrade_point.text = string.Format("[ffbb04]{0}[-]", payback);
            view_normal.label_b_upgrade_gray_point.text = string.Format("[ffbb04]{0}[-]", payback);

            bool able_normal = (item.state == GameServer.Models.userdata.Item.ITEM_STATE.NORMAL);
            view_normal.button_b_upgrade.gameObject.SetActive(able_normal);
            view_normal.button_b_upgrade_gray.gameObject.SetActive(!able_normal);
        }
        else
        {
            view_normal.label_b_upgrade_gray_point.text = string.Format("[ffbb04]{0}[-]", payback);
            view_normal.label_b_upgrade_gray_point.text = string.Format("[ffbb04]{0}[-]", payback);

            // When skill points are short, only the grey upgrade button shows.
            view_normal.button_b_upgrade.gameObject.SetActive(false);
            view_normal.button_b_upgrade_gray.gameObject.SetActive(true);
        }

        // 분해 버튼 텍스트.
        view_normal.label_b_break_point.text = string.Format("+{0}", item.calculate_disassemble_reward_skillpoint());

        // 장착중일시 버튼 모드변경.
        if (TeamPresetInventory.wearing_this_item(item.item_idx))
        {
            // A worn item gets the mounted marker and the full unequip button in place of
            // disassemble.
            icon_mounted_item.enabled = true;
            view_normal.button_b_break.gameObject.SetActive(false);
            view_normal.button_b_allclear.gameObject.SetActive(true);
        }
        else
        {
            icon_mounted_item.enabled = false;
            view_normal.button_b_break.gameObject.SetActive(true);
            view_normal.button_b_allclear.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides both tutorials, then shows them only for a BROKEN item whose table row has rarity 1.
    /// </summary>
    private void refresh_tutorial()
    {
        // Hiding first ensures a tutorial shown for an earlier item does not stay visible for this
        // one.
        tutorial_repair.hide();
        tutorial_disassemble.hide();

        // 수리 필요 상태가 아니다.
        if (item.state != GameServer.Models.userdata.Item.ITEM_STATE.BROKEN)
        {
            return;
        }

        // 1성 무기가 아니다.
        if (1 != RefItemList.get_item(item.ref_item_idx).rarity)
        {
            return;
        }

        tutorial_repair.show();
        tutorial_disassemble.show();

        tutorial_disassemble.update_depth(25);   // 스포트라이트 바로 아래에 두기위함.
    }

    /// <summary>
    /// Stores the server item, looks up its table row by ref_item_idx and remembers the slot. It
    /// does not redraw, so show, show_only_info or refresh has to follow.
    /// </summary>
    public void set_data(GameServer.Models.userdata.Item data, CItemSlot item_slot = null)
    {
        item = data;
        ref_data = CSingletonMonobehaviour<CTableManager>.Instance.item_list[data.ref_item_idx];
        ref_item_slot = item_slot;
    }

    #region Called From CItemSlot

    // 이 슬롯이 팝업에 설정된 슬롯인가?
    public bool is_mine(CItemSlot slot)
    {
        // Returns false when the popup is hidden or has no slot, so a null slot argument never
        // matches.
        return gameObject.activeSelf && ref_item_slot != null && ref_item_slot == slot;
    }

    #endregion

	#region External

    /// <summary>
    /// Opens the popup through the UI manager, then runs a full refresh and one immediate
    /// repair-view update so the repair labels are already filled before the first Update.
    /// </summary>
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EQUIP_INFO);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().refresh();
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().refresh_repair_view();
    }

    /// <summary>
    /// Info-only variant: refresh(true) shows the OK button and no action panel, while Update keeps
    /// calling refresh_repair_view as long as the popup is active.
    /// </summary>
    public static void show_only_info()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EQUIP_INFO);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().refresh(true);
    }

    private void on_backbutton()
    {
        // The back action closes the popup exactly like the exit button.
        on_exit();
    }

    #endregion

    #region Buttons

    private void on_exit()
    {
        // Only hides the popup; item, ref_data and the slot reference stay set until the next
        // set_data.
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EQUIP_INFO);
    }

    // 수리하기.
    private void on_broken_repair()
    {
        // Sends the repair request without a confirmation box. On success it completes the repair
        // tutorial step and refreshes the popup and the main list, so the panel follows whatever
        // state item now holds.
        Debug.Log("on_broken_repair");

        CMirotraApiSender.repair_item(item.item_idx,
                                         (obj) => {

                                             CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.repair);

                                             Debug.Log("done");
                                             
                                             refresh();
                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                             CAnalyticsManager.v2_equip_info("broken_repair");
                                         });
    }

    // 분해하기.
    private void on_broken_break()
    {
        // If the user can disassemble every item of this rarity, a three-button box offers this
        // item or the whole rarity; otherwise a two-button box confirms this item only.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.items.can_disassemble_all(ref_data.rarity))
        {
            show_disassemble_all_popup();
        }
        else
        {
            show_disassemble_one_popup();
        }
    }

    private void show_disassemble_one_popup()
    {
        // The message box callbacks are static fields set just before show, so they replace
        // whatever an earlier box left there.
        CMessageBoxTwoButton.callback_positive = () =>
        {
            CMirotraApiSender.disassemble_item(item.item_idx,
                                         (obj) => {
                                             // The popup is closed instead of refreshed because
                                             // the item is gone after disassembly.
                                             tutorial_disassemble.complete();
                                             on_exit();
                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                             CAnalyticsManager.v2_equip_info("broken_disassemble");
                                         });
        };
        // Cancel runs an empty callback, so no request is sent.
        CMessageBoxTwoButton.callback_negative = () =>
        {
        };

        string title = Localization.Get("popup_twobutton/title@disassemble");
        string contents = Localization.Get("popup_twobutton/txt@disassemble");
        string negative_txt = Localization.Get("button_cancel");
        string positive_txt = Localization.Get("button_ok");

        CMessageBoxTwoButton.show(title, contents, negative_txt, positive_txt);
    }

    private void show_disassemble_all_popup()
    {
        // The positive button disassembles only this item, the same way as the single-item box.
        CMessageBoxThreeButton.callback_positive = () =>
        {
            CMirotraApiSender.disassemble_item(item.item_idx,
                                         (obj) => {
                                             tutorial_disassemble.complete();

                                             on_exit();

                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();
                                             // Unlike the single-item path, this also refreshes
                                             // the game manager's new-item markers.
                                             CSingletonMonobehaviour<CGameManager>.Instance.refresh_new_item();

                                             CAnalyticsManager.v2_equip_info("broken_disassemble");
                                         });
        };
        // The middle button, labelled with the disassemble-all text, sends
        // disassemble_all_by_rarity for this item's table rarity.
        CMessageBoxThreeButton.callback_nothing = () =>
        {
            // 동일한 장비 등급 전체 분해.
            CMirotraApiSender.disassemble_all_by_rarity(ref_data.rarity,
                                          (obj) => {
                                              tutorial_disassemble.complete();

                                              on_exit();

                                              CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();
                                              CSingletonMonobehaviour<CGameManager>.Instance.refresh_new_item();

                                              CAnalyticsManager.v2_equip_info("broken_disassemble_all");
                                          });
        };
        CMessageBoxThreeButton.callback_negative = () =>
        {
        };

        string title = Localization.Get("popup_twobutton/title@disassemble");
        string contents = Localization.Get("popup_twobutton/txt@disassemble");
        string negative_txt = Localization.Get("button_cancel");
        string nothing_txt = Localization.Get("button_Disassemble_all");
        string positive_txt = Localization.Get("button_ok");

        // Arguments are given in the order negative, middle, positive, matching the three
        // callbacks set above.
        CMessageBoxThreeButton.show(title, contents, negative_txt, nothing_txt, positive_txt);
    }

    // 수리/제작 취소.
    private void on_repairing_cancel()
    {
        Debug.Log("on_repairing_cancel");

        // After the server confirms the cancel, the popup closes instead of being refreshed.
        CMessageBoxTwoButton.callback_positive = () =>
        {
            CMirotraApiSender.cancel_repair_item(item.item_idx,
                                               (ack) => {
                                                   Debug.Log("done");

                                                   on_exit();
                                                   CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                                   CAnalyticsManager.v2_equip_info("cancel_repair");
                                               });
        };
        CMessageBoxTwoButton.callback_negative = () =>
        {
        };

        string title = Localization.Get("popup_twobutton/title@cancel_craft");
        string contents = Localization.Get("popup_twobutton/txt@cancel_craft");
        string negative_txt = Localization.Get("button_cancel");
        string positive_txt = Localization.Get("button_ok");

        CMessageBoxTwoButton.show(title, contents, negative_txt, positive_txt);
    }

    // 즉시 수리하기.
    private void on_repairing_finish()
    {
        Debug.Log("on_repairing_finish");

        CMessageBoxTwoButton.callback_positive = () =>
        {
            // The cost is computed at confirm time from the remaining time at that moment and is
            // sent only to analytics; the request itself names just the CASH type.
            int amount = CCoreSettings.get_repair_finish_cost(item.repair_remain_time);

            CMirotraApiSender.repair_item_time(item.item_idx,
                                         GameServer.Models.Item.ItemDefine.RepairTimeRequestType.CASH,
                                         (obj) => {
                                             Debug.Log("done");
                                             // UI갱신
                                             refresh();
                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                             CAnalyticsManager.v2_equip_info("immediately");
                                             CAnalyticsManager.v2_use_diamond("item_repair");
                                             CAnalyticsManager.v2_use_diamond_item_repair(amount);
                                         });
        };
        CMessageBoxTwoButton.callback_negative = () =>
        {
        };
        // callback_close is reset as well, so a close handler left by an earlier box does not run.
        CMessageBoxTwoButton.callback_close = () =>
        {
        };

        string title = Localization.Get("popup_twobutton/title@question");
        string contents = Localization.Get("popup_twobutton/txt@question");
        string negative_txt = Localization.Get("button_no");
        string positive_txt = Localization.Get("button_yes");

        CMessageBoxTwoButton.show(title, contents, negative_txt, positive_txt);
    }

    // 광고 보고 수리하기.
    private void on_repairing_video_ads()
    {
        Debug.Log("on_repairing_video_ads");

        // The finish callback is set and the ad is shown only when an ad is ready.
        if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
        {
            // OnRewardedVideoFinished is a static slot, so this replaces any earlier handler. An
            // unsuccessful ad sends nothing; a successful one sends an AD time-reduction request
            // and refreshes.
            CVideoAdManager.OnRewardedVideoFinished = (bool is_success) =>
            {
                if (is_success)
                {
                    CMirotraApiSender.repair_item_time(item.item_idx,
                                             GameServer.Models.Item.ItemDefine.RepairTimeRequestType.AD,
                                             (obj) => {
                                                 Debug.Log("done");
                                                 // UI갱신
                                                 refresh();
                                                 CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                                 CAnalyticsManager.v2_equip_info("video_ads");
                                                 CAnalyticsManager.v2_video_ads("item_repair");
                                             });
                }
            };
            CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
        }
        else
        {
            // With no ad ready, a one-button box shows the lack-of-ad text, and both of its
            // callbacks are set to empty handlers first.
            CMessageBoxOneButton.callback_negative = () =>
            {
            };
            CMessageBoxOneButton.callback_positive = () =>
            {
            };

            string title = Localization.Get("popup_onebutton/title@lack_ad");
            string contents = Localization.Get("popup_onebutton/txt@lack_ad");
            string positive_txt = Localization.Get("button_ok");

            CMessageBoxOneButton.show(title, contents, positive_txt);
        }
    }

    // 시간 감소 광고 스킵 스톤으로 처리하기.
    private void on_repairing_video_ad_skip()
    {
        // Spends a skip through the AD_SKIP_TICKET request at once, without confirmation.
        // refresh_repair_view shows this button only when the skip count is above zero and no ad
        // cooldown is running.
        CMirotraApiSender.repair_item_time(item.item_idx,
                                         GameServer.Models.Item.ItemDefine.RepairTimeRequestType.AD_SKIP_TICKET,
                                         (obj) => {
                                             Debug.Log("done");
                                             // UI갱신
                                             refresh();
                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                             CAnalyticsManager.v2_equip_info("video_ads");
                                             CAnalyticsManager.v2_video_ads("item_repair_skip");
                                         });

    }

    // 강화하기.
    private void on_normal_powered()
    {
        Debug.Log("on_normal_powered");

        // On success, refresh recomputes the level text, the stats and the next upgrade cost from
        // item.
        CMessageBoxTwoButton.callback_positive = () =>
        {
            CMirotraApiSender.enhance_item(item.item_idx,
                                         (obj) => {
                                             Debug.Log("done");
                                             // UI갱신
                                             refresh();
                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                             CAnalyticsManager.v2_equip_info("upgrade");
                                             CAnalyticsManager.v2_use_skillpoint("item_upgrade");
                                         });
        };
        CMessageBoxTwoButton.callback_negative = () =>
        {
        };
        // callback_close is reset as well, so a stale close handler from an earlier box cannot
        // run.
        CMessageBoxTwoButton.callback_close = () =>
        {
        };

        string title = Localization.Get("popup_twobutton/title@question");
        string contents = Localization.Get("popup_twobutton/txt@question");
        string negative_txt = Localization.Get("button_no");
        string positive_txt = Localization.Get("button_yes");

        CMessageBoxTwoButton.show(title, contents, negative_txt, positive_txt);
    }

    // 분해하기.
    private void on_normal_break()
    {
        Debug.Log("on_normal_break");

        // Same confirmation and request as the single broken-item disassemble, but without
        // completing the disassemble tutorial.
        CMessageBoxTwoButton.callback_positive = () =>
        {
            CMirotraApiSender.disassemble_item(item.item_idx,
                                         (obj) => {
                                             Debug.Log("done");
                                             // UI갱신
                                             on_exit();
                                             CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();

                                             CAnalyticsManager.v2_equip_info("disassemble");
                                         });
        };
        CMessageBoxTwoButton.callback_negative = () =>
        {
        };

        string title = Localization.Get("popup_twobutton/title@disassemble");
        string contents = Localization.Get("popup_twobutton/txt@disassemble");
        string negative_txt = Localization.Get("button_cancel");
        string positive_txt = Localization.Get("button_ok");

        CMessageBoxTwoButton.show(title, contents, negative_txt, positive_txt);
    }


    // 완전장착해제하기.
    private void on_normal_allclear()
    {
        Debug.Log("on_normal_allclear");

        // Sends the takeoff request without confirmation. On success it removes the item from the
        // local team presets, saves local data and refreshes, so show_normal sees the item as not
        // worn and shows disassemble again.
        CMirotraApiSender.takeoff_item_all(item.item_idx,
                                          (response) => {
                                              TeamPresetInventory.take_off_this_item(item.item_idx, item.ref_item_idx);
                                              CSingletonMonobehaviour<CDataManager>.Instance.save();
                                              // UI갱신
                                              refresh();
                                              CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh();
                                          });
    }

    #endregion
}
