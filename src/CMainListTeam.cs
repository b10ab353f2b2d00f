/*
 * Drives the team panel: one hero row per slot of the active team preset, plus four preset page
 * buttons. Awake caches widgets, wires the buttons and starts a coroutine that builds a pool of
 * rows, one per hero table entry. update_slot hides the pool, activates as many rows as the preset
 * has slots, fills each by its slot number, highlights the page and lays out the grid. Swapping
 * two heroes takes two taps: on_select_slot stores the first slot's data and marks the other rows
 * as targets, then on_switch_slot sends the swap and redraws from the server's response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameServer.Models.userdata;

public class CMainListTeam : MonoBehaviour
{
	private UILabel label_no_preset = null;

	private GameObject button_b_preset1 = null;
	private GameObject button_b_preset2 = null;
	private GameObject button_b_preset3 = null;
	private GameObject button_b_preset4 = null;
	/// <summary>
	/// Kept in preset order, so preset number n is entry n-1, as set_button_highlight relies on.
	/// </summary>
	private List<Transform> button_presets = null;

	private List<CSlot> slots = null;
	private UIScrollView scroll_view = null;
	private UIGrid ui_grid = null;

	/// <summary>
	/// Set by on_select_slot and read by on_switch_slot, so a row must be selected before a switch;
	/// cleared after a swap response or by on_selected_slot.
	/// </summary>
	public TeamSlot cache_select_data;

	private void Awake()
	{
		label_no_preset = transform.Find("no").GetComponent<UILabel>();

		button_b_preset1 = transform.Find("page_no").Find("b_page1").gameObject;
		button_b_preset2 = transform.Find("page_no").Find("b_page2").gameObject;
		button_b_preset3 = transform.Find("page_no").Find("b_page3").gameObject;
		button_b_preset4 = transform.Find("page_no").Find("b_page4").gameObject;
		button_presets = new List<Transform>();
		button_presets.Add(button_b_preset1.transform);
		button_presets.Add(button_b_preset2.transform);
		button_presets.Add(button_b_preset3.transform);
		button_presets.Add(button_b_preset4.transform);

		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");
		CUIManager.add_button_event(button_b_preset1, gameObject, "on_preset1");
		CUIManager.add_button_event(button_b_preset2, gameObject, "on_preset2");
		CUIManager.add_button_event(button_b_preset3, gameObject, "on_preset3");
		CUIManager.add_button_event(button_b_preset4, gameObject, "on_preset4");

		// slot
		StartCoroutine(initialize_slot());
	}

	IEnumerator initialize_slot()
	{
		slots = new List<CSlot>();
		slots.Clear();

		scroll_view = transform.Find("Scroll view").GetComponent<UIScrollView>();
		ui_grid = transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
		GameObject slot = transform.Find("Scroll view").Find("UIGrid").Find("slot01").gameObject;
		slot.SetActive(false);
		GameObject slot_event = transform.Find("Scroll view").Find("UIGrid").Find("slot02").gameObject;
		slot_event.SetActive(false);

		// The pool holds one row per hero table entry, and update_slot expects a preset to have no
		// more slots than that.
		using (var enumerator = CSingletonMonobehaviour<CTableManager>.Instance.hero.GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
				var pair = enumerator.Current;

				// Clones are not activated here; they stay hidden until update_slot switches on
				// the rows a preset needs.
				GameObject obj_slot = Instantiate(slot) as GameObject;
				CTeamSlot comp_slot = obj_slot.AddComponent<CTeamSlot>();
				comp_slot.transform.SetParent(ui_grid.transform, false);
				comp_slot.initialize();
				slots.Add(comp_slot);
			}
		}

		// bg
		int size = slots.Count;
		for (int i = 0; i < size; i++)
		{
			UISprite back = slots[i].transform.Find("back").GetComponent<UISprite>();
			back.alpha = (i % 2) == 0 ? 0.0f : 0.06f;
		}

		yield return new WaitForEndOfFrame();
		scroll_view.ResetPosition();
		ui_grid.Reposition();
	}

	private void set_button_highlight(byte preset_number)
	{
		// Every button is reset to white first, so only the chosen one ends up yellow.
		for(int i = 0; i < button_presets.Count; i++)
		{
			Transform button = button_presets[i];
			button.GetComponent<UISprite>().spriteName = "b_small_white";
			button.Find("no").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("7D9700FF");
		}

		// Preset numbers run 1 to 4, e.g. preset 2 highlights entry 1.
		Transform target = button_presets[preset_number-1];
		target.GetComponent<UISprite>().spriteName = "b_small_yellow";
		target.Find("no").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("6B2B00FF");
	}

	IEnumerator update_slot(TeamPreset preset)
	{
		set_button_highlight(preset.preset_number);

		// All rows are hidden first so a preset with fewer slots leaves no stale rows from the
		// previous one.
		using(var enumerator = slots.GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
				var slot = enumerator.Current;
				slot.gameObject.SetActive(false);
			}
		}

		int size = 0;
		
		size = preset.slots.Count;
		// Activates the first N rows and numbers their positions from 1 to N.
		for(int i = 0; i < size; i++)
		{
			slots[i].gameObject.SetActive(true);
			slots[i].initialize();
			slots[i].GetComponent<CTeamSlot>().initialize_position_text(i + 1);
		}

		using (var enumerator = preset.slots.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				var data = enumerator.Current;
				// Rows are filled by slot_num, not by list order, so slot_num must lie in 1..N;
				// slot_num 3 fills row 2.
				int row = data.slot_num - 1;
				CTeamSlot slot_cache = slots[row].GetComponent<CTeamSlot>();
				slot_cache.set_data(data);
				slot_cache.refresh();

				// New 흔적?
				bool is_new_hero = CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Exists(x => x.idx == data.ref_char_idx);
				slot_cache.refresh_new_icon(is_new_hero);
            }
		}

		
		// preset number
		label_no_preset.text = string.Format(Localization.Get("main_list/team/no"), preset.preset_number);

		yield return new WaitForEndOfFrame();
		ui_grid.Reposition();

		// switch gesture tutorial
		if(slots.Count >= 4)
		{
			(slots[0] as CTeamSlot).show_switch_tutorial();
		}
	}

	public void on_select_slot(TeamSlot from_data)
	{
		// TeamSlot 저장
		cache_select_data = from_data;

		using (var enumerator = slots.GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
				CTeamSlot team_slot = enumerator.Current.GetComponent<CTeamSlot>();

				// null
				if (team_slot.ref_data == null)
					continue;

				// selected
				if(team_slot.ref_data == from_data)
				{
					team_slot.refresh_state(CTeamSlot.State.Selected);
				}
				else
				{
					team_slot.refresh_state(CTeamSlot.State.Switch);
				}
			}
		}

		// slot 마지막이라면 tutorial
		if(slots.Count >= 4)
		{
			(slots[3] as CTeamSlot).show_switch_tutorial();
		}
	}

	public void on_switch_slot(TeamSlot to_data)
	{
		byte active_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();
		// Both slots sit in the active preset and trade heroes: if slot 1 holds hero A and slot 3
		// holds hero B, the request gives slot 1 hero B and slot 3 hero A.
		CMirotraApiSender.change_preset_slot(
            active_preset_number,
			(byte)cache_select_data.slot_num, to_data.ref_char_idx,
            active_preset_number,
            (byte)to_data.slot_num, cache_select_data.ref_char_idx,
			response =>
		{
			// On response the selection is cleared, the preset named in the response gets both new
			// slot numbers and is re-sorted, and the rows are redrawn; hero positions and buff
			// effects follow.
			cache_select_data = null;
			TeamPreset preset = TeamPresetInventory.get_team_preset(response.preset_number_01);
			preset.find_slot(response.ref_char_idx_01).update_slot_number(response.slot_number_01);
			preset.find_slot(response.ref_char_idx_02).update_slot_number(response.slot_number_02);
			preset.sort();

			StartCoroutine(update_slot(preset));

			CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.refresh_hero_position_all();
			CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
		});
	}

	public void on_selected_slot()
	{
		cache_select_data = null;
		// Walks the pool through the panel held by CMainList and returns every bound row to
		// Default, ending a selection without a swap.
		using (var enumerator = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.slots.GetEnumerator())
		{
			while(enumerator.MoveNext())
			{
				var slot = enumerator.Current;

				CTeamSlot team_slot = slot.GetComponent<CTeamSlot>();
				if (team_slot.ref_data == null)
					continue;

				team_slot.refresh_state(CTeamSlot.State.Default);
			}
		}
	}

	public void refresh()
	{
		show_current_preset();
	}

	void show_current_preset()
	{
		byte current_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();

		// get preset
		TeamPreset preset;
		// Redraws the active preset; refresh and show both route here.
		preset = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.find(x => x.preset_number == current_preset_number);
		StartCoroutine(update_slot(preset));
	}

	void on_preset_selected(byte preset_number)
	{
		byte current_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();

		// get preset
		TeamPreset preset;
		preset = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.find(x => x.preset_number == preset_number);

		// A missing preset opens a three-button box; its callbacks request a new preset for the
		// tapped number from the current active one, with is_copy 0 through callback_nothing and 1
		// through callback_positive.
		if (preset == null)
		{
			CMessageBoxThreeButton.callback_nothing = () =>
			{
				add_new_preset(0, current_preset_number, preset_number);
			};

			CMessageBoxThreeButton.callback_positive = () =>
			{
				add_new_preset(1, current_preset_number, preset_number);
			};

			string title = Localization.Get("popup_twobutton/title@team");
			string text = Localization.Get("popup_twobutton/txt@team");
			string label_nothing = Localization.Get("button_cancel");
			string label_negative = Localization.Get("button_no");
			string label_possitive = Localization.Get("button_yes");
			CMessageBoxThreeButton.show(title, text, label_nothing, label_negative, label_possitive);

			return;
		}

		// Tapping the already active preset does nothing; otherwise the new number is stored
		// before the core manager, rows and heroes are refreshed from it.
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number() != preset_number)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.set_active_preset_number(preset_number);

			// core manager refresh
			CSingletonMonobehaviour<CCoreManager>.Instance.refresh();

			StartCoroutine(update_slot(preset));

			// 캐릭터 초기화
			CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn_all();
			CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
		}
	}

	void add_new_preset(byte is_copy, byte from, byte to)
	{
		CMirotraApiSender.add_new_preset(is_copy, from, to, response =>
		{
			// The new preset is looked up by the target number only after the server responds,
			// then drawn and the heroes respawned.
			TeamPreset preset = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.find(x => x.preset_number == to);
			StartCoroutine(update_slot(preset));

			CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn_all();
			CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
		});
	}

	void on_preset1()
	{
		on_preset_selected(1);
		// Analytics are sent after the selection handler runs, including when it only opened the
		// create box.
		CAnalyticsManager.v2_preset_num("1");
	}

	void on_preset2()
	{
		on_preset_selected(2);
		CAnalyticsManager.v2_preset_num("2");
	}

	void on_preset3()
	{
		on_preset_selected(3);
		CAnalyticsManager.v2_preset_num("3");
	}

	void on_preset4()
	{
		on_preset_selected(4);
		CAnalyticsManager.v2_preset_num("4");
	}

	public void show()
	{
		gameObject.SetActive(true);
		refresh();
	}

	public void hide()
	{
		gameObject.SetActive(false);

		// 캐싱 캐릭터 New 초기화
		if (CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Count > 0)
		{
			CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Clear();
			CSingletonMonobehaviour<CGameManager>.Instance.refresh_new_hero();
		}
	}

	public void on_exit()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.None);
		CMainList.show();
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_LIST);
	}

	/// <summary>
	/// Returns the row transform at index, or null when index is past the end of the pool.
	/// </summary>
	public Transform find_slot(int index)
	{
		if (slots.Count > index)
		{
			return slots[index].transform;
		}
		return null;
	}
}
