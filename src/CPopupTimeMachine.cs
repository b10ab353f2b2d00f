/*
 * Confirms a laboratory purchase. refresh stores the laboratory entry and shows the skill-point
 * reward that the account computes. OK sends a buy request for the stored entry's idx and, on
 * acknowledgement, hides the popup and refreshes the main list's lab panel.
 */
using UnityEngine;


using GameServer.Models;
using GameServer.Models.Account;

public class CPopupTimeMachine : MonoBehaviour
{
	private RefLaboratory reflab;

	private UILabel label_reward;

	void Awake()
	{
		label_reward = transform.Find( "txt_reward" ).GetComponent< UILabel >();

		CUIManager.add_button_event( transform.Find( "bg" ).gameObject, gameObject, "on_backbutton" );
		CUIManager.add_button_event( transform.Find( "button_cancel" ).gameObject, gameObject, "on_backbutton" );
		
		CUIManager.add_button_event( transform.Find( "b_cancel" ).gameObject, gameObject, "on_backbutton" );
		CUIManager.add_button_event( transform.Find( "b_ok" ).gameObject, gameObject, "on_ok" );
	}

	void on_backbutton()
	{
		CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.POPUP_TIMEMACHINE );
	}

	public void refresh( RefLaboratory reflab )
	{
		this.reflab = reflab;

		label_reward.text = string.Format( "x{0}", CSingletonMonobehaviour< CDataManager >.Instance.user.account.calculate_reward_skillpoint() );
	}

	void on_ok()
	{
		// reflab is only set by refresh, which must therefore run before this button is pressed.
		CMirotraApiSender.buy_lab_skill( reflab.idx, 
			delegate ( BuyLabSkillAck obj )
			{
				CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.POPUP_TIMEMACHINE );
				CSingletonMonobehaviour< CUIManager >.Instance.get_component< CMainList >().lab.refresh();
			} );
	}
}
