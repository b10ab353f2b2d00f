/*
 * Drives an achievement list panel: Awake wires the exit button, caches the scroll view and grid,
 * and hides the template row. After that, Update refreshes every CAchievementSlot in the slot list
 * each frame while the panel is active. show and hide toggle the panel, and the exit button hands
 * control back to CMainList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMainListAchievement : MonoBehaviour
{
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	UIScrollView  scroll_view;
	UIGrid        ui_grid;

	GameObject    slot_object;
	List<CAchievementSlot> slots;

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void Awake()
	{
		Debug.Log("Achievement - Awake");
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");

		scroll_view   = transform.Find("Scroll view").GetComponent<UIScrollView>();
		ui_grid       = transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
		// Turning off smooth animation makes grid repositions place rows at once instead of
		// tweening them.
		ui_grid.animateSmoothly = false;
		slot_object   = transform.Find("Scroll view").Find("UIGrid").Find("slot01").gameObject;
		// The template row stays in the grid but inactive, so it is not laid out or refreshed as a
		// real entry.
		slot_object.SetActive(false);

		slots = new List<CAchievementSlot>();

		ui_grid.enabled = true;
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void refresh()
	{
		// With an empty slot list this loop does nothing.
		foreach (CAchievementSlot slot in slots)
		{
			slot.refresh();
		}
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void Update()
	{
		refresh();
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	public void show()
	{
		// Refreshing before activation lets the first visible frame show current values.
		refresh();
		gameObject.SetActive(true);
	}
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	public void hide()
	{
		gameObject.SetActive(false);
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void on_exit()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.None);
		CMainList.show();
	}

}
