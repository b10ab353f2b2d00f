/*
 * Draws one laboratory upgrade row and handles its buttons. initialize stores the reference row,
 * sets the icon and the stripe, and hides all six buttons. refresh reads the player's current
 * level from the lab skill inventory, works out the next cost and the current and next effect
 * values, and shows either a use button for group 1 entries or a cash or skill point upgrade
 * button with its price. Both upgrade buttons call on_upgrade, which sends the purchase and on
 * success refreshes shared data and the lab list; on_use opens the time machine popup once the
 * stage is past 100.
 */
using UnityEngine;

public class CLabSkillSlot : MonoBehaviour {
    UISprite icon;
    UILabel title;
    UILabel desc;
    UISprite slot_back;

    /// <summary>
    /// Each action has an enabled copy and an _off copy. refresh shows at most one of a pair,
    /// depending on whether the player can pay, and only the enabled copies get click handlers in
    /// Awake.
    /// </summary>
    GameObject button_use;
    GameObject button_use_off;
    GameObject button_buy;
    GameObject button_buy_off;
    GameObject button_level;
    GameObject button_level_off;

    /// <summary>
    /// Labels named no hold the price; line2 labels hold the effect-change text that refresh writes
    /// for certain entries.
    /// </summary>
    UILabel label_button_buy;
    UILabel label_button_buy_off;
    UILabel label_button_buy_line2;
    UILabel label_button_buy_off_line2;

    UILabel label_button_level;
    UILabel label_button_level_off;
    UILabel label_button_level_line2;
    UILabel label_button_level_off_line2;

    // data
    public RefLaboratory ref_data;

    void Awake ()
    {
        icon = transform.Find("img").GetComponent<UISprite>();
        title = transform.Find("name").GetComponent<UILabel>();
        desc = transform.Find("info").GetComponent<UILabel>();
        slot_back = transform.Find("back").GetComponent<UISprite>();

        button_use = transform.Find("use").gameObject;
        button_use_off = transform.Find("use_off").gameObject;

        button_buy = transform.Find("buy").gameObject;
        button_buy_off = transform.Find("buy_off").gameObject;

        button_level = transform.Find("level").gameObject;
        button_level_off = transform.Find("level_off").gameObject;

        label_button_buy = transform.Find("buy/no").GetComponent<UILabel>();
        label_button_buy_off = transform.Find("buy_off/no").GetComponent<UILabel>();

        label_button_buy_line2 = transform.Find("buy/line2").GetComponent<UILabel>();
        label_button_buy_off_line2 = transform.Find("buy_off/line2").GetComponent<UILabel>();

        label_button_level = transform.Find("level/no").GetComponent<UILabel>();
        label_button_level_off = transform.Find("level_off/no").GetComponent<UILabel>();

        label_button_level_line2 = transform.Find("level/line2").GetComponent<UILabel>();
        label_button_level_off_line2 = transform.Find("level_off/line2").GetComponent<UILabel>();

        CUIManager.add_button_event (button_use, this.gameObject, "on_use");
        CUIManager.add_button_event (button_buy, this.gameObject, "on_upgrade");
        CUIManager.add_button_event (button_level, this.gameObject, "on_upgrade");
    }

    /// <summary>
    /// slot_num only picks the row stripe: even rows get a clear background and odd rows an alpha
    /// of 0.06, so slot 3 is shaded and slot 4 is not.
    /// </summary>
    public void initialize(RefLaboratory data, int slot_num)
	{
        ref_data = data;

        icon.spriteName = data.icon_name;
       

        slot_back.alpha = slot_num % 2 == 0 ? 0f : 0.06f;

        // All buttons start hidden; refresh decides which to show, so initialize alone leaves the
        // row without actions.
        button_use.SetActive(false);
		button_use_off.SetActive(false);

		button_buy.SetActive(false);
		button_buy_off.SetActive(false);

		button_level.SetActive(false);
		button_level_off.SetActive(false);
	}

	public void refresh()
    {
        // An entry the player has never bought is not in the inventory and is treated as level 0.
        int level = 0;

        // Server Protocol 적용
        GameServer.Models.userdata.LabSkill lab_skill = CSingletonMonobehaviour<CDataManager>.Instance.user.lab_skill_inventory.find(ref_data.idx);
        if (lab_skill != null)
            level = lab_skill.level;

        // Server Protocol 적용 : 아래 계산 서버가 처리
        int cost_skillpoint = (lab_skill != null) ? ref_data.skillpoint_cost * (level + 1) : ref_data.skillpoint_cost;
        // The cost grows linearly with the owned level: skillpoint_cost 10 at level 2 costs 30 for
        // level 3. An unowned entry pays the base cost, the same as level 0 would give.
        int cost_cash       = (lab_skill != null) ? ref_data.cash_cost       * (level + 1) : ref_data.cash_cost;

        // Server Protocol 적용 : 아래 계산 서버가 처리
        float cur_value   = ref_data.value_amount * level;
        // Effect values are value_amount times level. For example, 0.05 per level at level 2 gives
        // 0.10 now and 0.15 after the next upgrade; the entry-specific branches below rescale
        // these for display.
        float next_value  = ref_data.value_amount * (level + 1);

        // Group 1 entries are not upgraded here; they only get localized text and the use button.
        if (ref_data.laboratory_group == 1)
        {
            title.text = Localization.Get(ref_data.description_name);
            desc.text = Localization.Get(ref_data.description_text);

            button_use.SetActive(true);
        }
        else
        {
            // Both upgrade pairs are hidden again before choosing, so repeated refresh calls never
            // leave a stale button from an earlier state visible.
            button_buy.SetActive(false);
            button_buy_off.SetActive(false);

            button_level.SetActive(false);
            button_level_off.SetActive(false);

            // Any positive cash cost makes the entry a cash upgrade using the buy buttons;
            // otherwise it is priced in skill points and uses the level buttons.
            if (0 < cost_cash)
            {
                // 구입 가능한지
                bool is_buyable = (lab_skill != null) ? true : false;

                // 비용이 충분한지
                bool enough_cash = (cost_cash <= CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash) ? true : false;

                // Owned entries test the cap by equality with growth_max_lv. At the cap the title
                // gets an NGUI colour-tagged MAX suffix and no button is shown, because both pairs
                // were hidden above.
                if (is_buyable == true)
                {
                    bool is_max_upgrade = (ref_data.growth_max_lv == lab_skill.level) ? true : false;

                    if (is_max_upgrade == false)
                    {
                        title.text = Localization.Get(ref_data.description_name) + string.Format(" Lv.{0}", lab_skill.level);

                        label_button_buy.text = CMirotraUtility.convert_to_comma(cost_cash);
                        label_button_buy_off.text = CMirotraUtility.convert_to_comma(cost_cash);

                        button_buy.SetActive(enough_cash);
                        button_buy_off.SetActive(enough_cash == false);
                    }
                    else
                    {
                        title.text = Localization.Get(ref_data.description_name) + string.Format(" Lv.{0} [d8ff00](MAX)[-]", lab_skill.level);
                    }
                }
                else
                {
                    // Unowned entries show as Lv.0 with the base price; the enabled or _off button
                    // follows whether the cash balance covers it.
                    title.text = Localization.Get(ref_data.description_name) + string.Format(" Lv.{0}", 0);

                    label_button_buy.text = CMirotraUtility.convert_to_comma(cost_cash);
                    label_button_buy_off.text = CMirotraUtility.convert_to_comma(cost_cash);

                    button_buy.SetActive(enough_cash);
                    button_buy_off.SetActive(enough_cash == false);
                }
            }
            else
            {
                // 구입 가능한지
                bool is_buyable = (lab_skill != null) ? true : false;

                // 비용이 충분한지
                bool enough_skillpoint = (cost_skillpoint <= CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point) ? true : false;

                // Mirrors the cash branch, using skill_point and the level buttons.
                if (is_buyable == true)
                {
                    bool is_max_upgrade = (ref_data.growth_max_lv == lab_skill.level) ? true : false;

                    if (is_max_upgrade == false)
                    {
                        title.text = Localization.Get(ref_data.description_name) + string.Format(" Lv.{0}", lab_skill.level);

                        label_button_level.text = CMirotraUtility.convert_to_comma(cost_skillpoint);
                        label_button_level_off.text = CMirotraUtility.convert_to_comma(cost_skillpoint);

                        button_level.SetActive(enough_skillpoint);
                        button_level_off.SetActive(enough_skillpoint == false);
                    }
                    else
                    {
                        title.text = Localization.Get(ref_data.description_name) + string.Format(" Lv.{0} [d8ff00](MAX)[-]", lab_skill.level);
                    }
                }
                else
                {
                    title.text = Localization.Get(ref_data.description_name) + string.Format(" Lv.{0}", 0);

                    label_button_level.text = CMirotraUtility.convert_to_comma(cost_skillpoint);
                    label_button_level_off.text = CMirotraUtility.convert_to_comma(cost_skillpoint);

                    button_level.SetActive(enough_skillpoint);
                    button_level_off.SetActive(enough_skillpoint == false);
                }
            }

            // Each entry-specific branch formats the current value into the localized description
            // and writes the gain from the next upgrade to one pair of line2 labels; any other idx
            // leaves desc as it was.
            if (ref_data.idx == RefLaboratory.COLD_SLEEP) // 황금사과 (초)
            {
                desc.text = string.Format(Localization.Get(ref_data.description_text), cur_value.ToString("F0"));
                string sub_text = string.Format("-{0:F0}", next_value - cur_value);
                // Shown with a minus sign on the level button labels, as a reduction.
                label_button_level_line2.text = sub_text;
                label_button_level_off_line2.text = sub_text;
            }
            else if (ref_data.idx == 2002) // 중앙타워 공격수
            {
                // Adds a base of 2 to both values: value_amount 1 at level 3 shows 5 now and +1
                // for the next level, written to the buy button labels.
                cur_value = 2 + cur_value;
                next_value = 2 + next_value;

                desc.text = string.Format(Localization.Get(ref_data.description_text), cur_value.ToString("F0"));
                string sub_text = string.Format("+{0:F0}", next_value - cur_value);
                label_button_buy_line2.text = sub_text;
                label_button_buy_off_line2.text = sub_text;
            }
            else if (ref_data.idx == 3001 || // 공격력/방어력/체력 증가 % 처리
                     ref_data.idx == 3002 ||
                     ref_data.idx == 3003 ||
                     ref_data.idx == 3004)
            {
                // Scaled to percent: 0.10 and 0.15 become 10 and 15, shown as +5%.
                cur_value *= 100;
                next_value *= 100;

                desc.text = string.Format(Localization.Get(ref_data.description_text), cur_value.ToString("F0"));
                string sub_text = string.Format("+{0:F0}%", next_value - cur_value);
                label_button_level_line2.text = sub_text;
                label_button_level_off_line2.text = sub_text;
            }
            else if (ref_data.idx == 3005) // 궁전 구조자 재가동 %
            {
                // Converts the values into seconds from a base of 60. With value_amount 0.1 at
                // level 2, 60 / 1.2 = 50.0 now and 60 / 1.3 ≈ 46.2 next, so the line shows -3.8s.
                cur_value = 60 / (1 + cur_value);
                next_value = 60 / (1 + next_value);

                desc.text = string.Format(Localization.Get(ref_data.description_text), cur_value.ToString("F1"));
                string sub_text = string.Format("-{0:F1}s", cur_value - next_value);
                label_button_buy_line2.text = sub_text;
                label_button_buy_off_line2.text = sub_text;
            }
            else if (ref_data.idx == 3006)
            {
                // Shown with two decimals, as a plain addition.
                desc.text = string.Format(Localization.Get(ref_data.description_text), cur_value.ToString("F2"));
                string sub_text = string.Format("+{0:F2}", next_value - cur_value);
                label_button_buy_line2.text = sub_text;
                label_button_buy_off_line2.text = sub_text;
            }
        }


        
    }

    // private
    void on_use()
    {
        // The time machine opens only from stage 101 on; earlier stages get a one-button notice
        // with 101 filled into its text.
        int stage = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage;
        if(stage > 100)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_TIMEMACHINE);
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupTimeMachine>().refresh(ref_data);
        }
        else
        {
            // Both shared static callbacks are replaced with empty handlers, so closing the notice
            // runs nothing that a previous caller left on them.
            CMessageBoxOneButton.callback_negative = () =>
            {
            };
            CMessageBoxOneButton.callback_positive = () =>
            {
            };

            string title = Localization.Get("popup_onebutton/title@time_machine");
            string context = string.Format(Localization.Get("popup_onebutton/txt@time_machine"),101);
            string accept = Localization.Get("button_ok");

            CMessageBoxOneButton.show(title, context, accept);
        }

    }

    void on_upgrade()
    {
        // The same handler serves cash and skill point upgrades; only the entry idx is sent, not a
        // price.
        CMirotraApiSender.buy_lab_skill(ref_data.idx, (obj) =>
        {
            // Reloads lab skill data through a coroutine started on this object, then redraws the
            // lab list.
            StartCoroutine(CSingletonMonobehaviour<CCoreManager>.Instance.refresh_public_data_lab_skill());

            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().lab.refresh();
            
            // Only upgrades of entry 3005 re-initialise the wall manager's MP healing timer.
            if(obj.skill.ref_lab_idx == 3005)
            {
                CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.initialize_mp_healing_timer();
            }

            // Analytics use the same cash_cost test as refresh's currency choice, and the upgrade
            // event is logged in both cases.
            if(ref_data.cash_cost > 0)
            {
                CAnalyticsManager.v2_use_diamond("laboratory");
                CAnalyticsManager.v2_use_diamond_laboratory(ref_data.idx);
            }
            else
            {
                CAnalyticsManager.v2_use_skillpoint("laboratory");
            }
            CAnalyticsManager.v2_laboratory_upgrade(ref_data.idx);
        });
    }
}
