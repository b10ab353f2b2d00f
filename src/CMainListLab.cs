/*
 * Shows the laboratory skill list along with the player's cash and skill point totals. The first
 * refresh after Awake clones one CLabSkillSlot per laboratory table entry from a hidden template,
 * giving each a running position number. Later refreshes only refresh the existing rows. show
 * activates the panel and refreshes, and the exit button hands control back to CMainList.
 */
using System.Collections.Generic;
using UnityEngine;
using GameServer.Models;
using GameServer.Models.userdata;

public class CMainListLab : MonoBehaviour
{
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	UILabel       label_jewel;
	UILabel       label_skillpoint;

	List<CLabSkillSlot>		skill_list;
	UIScrollView			scroll_view;
	UIGrid          		ui_grid;
	GameObject				orign_skill_slot;

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void Awake()
	{
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");

		label_jewel       = transform.Find("jewel").GetComponent<UILabel>();
		label_skillpoint  = transform.Find("skillpoint").GetComponent<UILabel>();

		
		skill_list 		= new List<CLabSkillSlot>();
		scroll_view   	= transform.Find("Scroll view").GetComponent<UIScrollView>();
		ui_grid       	= transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
		orign_skill_slot 	= transform.Find("Scroll view").Find("UIGrid").Find("slot01").gameObject;
		orign_skill_slot.SetActive(false);
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	public void refresh()
	{
		label_jewel.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash.ToString();
        label_skillpoint.text = CCurrencyConverter.get_currency_into_string( CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point );
    
    	// An empty list means the rows have not been built yet; with an empty laboratory table it
    	// stays empty and this branch runs on every refresh.
    	if(skill_list.Count == 0)
        {
            Debug.Log("initialize_slot");
            int position_number = 0;
			foreach(var it in CSingletonMonobehaviour<CTableManager>.Instance.laboratory)
			{
				CLabSkillSlot slot = GameObject.Instantiate(orign_skill_slot).AddComponent<CLabSkillSlot>();
				skill_list.Add(slot);
				
				// Assigning parent keeps the world transform, so local position and scale are
				// reset to place the row at the grid's origin with unit scale.
				slot.transform.parent = ui_grid.transform;
				slot.transform.localPosition = Vector3.zero;
				slot.transform.localScale = Vector3.one;
				// Clones of the deactivated template start inactive and must be switched on.
				slot.gameObject.SetActive(true);
				// position_number counts 0, 1, 2 and so on in the table's enumeration order.
				slot.initialize(it.Value, position_number);
				slot.refresh();

				++position_number;
			}
        }
        else
        {
            Debug.Log("refresh_slot");
            foreach(CLabSkillSlot slot in skill_list)
            {
                slot.refresh();
            }
        }
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	public void show()
	{
		gameObject.SetActive(true);

		refresh();
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public void on_exit()
	{
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.None);
		CMainList.show();
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_LIST);
	}
}
