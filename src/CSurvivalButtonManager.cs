/*
 * Chooses which survival button the main screen shows. Awake attaches the start and wait
 * behaviours to their child buttons and hides both. refresh and set_visible then activate one of
 * them: the start button while the user's survival state has a ticket, the wait button otherwise.
 * Each then calls that button's show so its display loop restarts.
 */
using UnityEngine;
using GameServer;
using System.Collections;
using GameServer.Models.userdata;
using GameServer.Models.Account;

public class CSurvivalButtonManager : MonoBehaviour 
{
	private CSurvivalStartButton button_start;
	private CSurvivalWaitButton button_wait;

	private void Awake() 
	{
		
		button_start = transform.Find("right/b_survival").gameObject.AddComponent<CSurvivalStartButton>();
		button_wait = transform.Find("right/b_survival_wait").gameObject.AddComponent<CSurvivalWaitButton>();

		button_start.gameObject.SetActive(false);
		button_wait.gameObject.SetActive(false);
	}
	//-------------------------------------------------------------
	public void refresh()
	{
		this.refresh_button_state();
	}
	//-------------------------------------------------------------
	private void refresh_button_state()
	{
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.has_ticket() == true)
		{
			this.show_start_button();
		}
		else
		{
			this.show_wait_button();
		}
	}
	//-------------------------------------------------------------
	private void show_start_button()
	{
		// The other button is deactivated before this one is activated. Deactivating an object
		// also stops its coroutines, which is why show is called again each time.
		button_wait.gameObject.SetActive(false);
		button_start.gameObject.SetActive(true);
		button_start.show();
	}
	//-------------------------------------------------------------
	private void show_wait_button()
	{
		button_start.gameObject.SetActive(false);
		button_wait.gameObject.SetActive(true);
		button_wait.show();
	}
	//-------------------------------------------------------------
	private IEnumerator routine_update()
	{
		// Re-checks the ticket state once per second in an endless loop, reusing one
		// WaitForSeconds instance for every wait.
		var sec = new WaitForSeconds(1.0f);
		while(true)
		{
			this.refresh_button_state();
			yield return sec;

		}
    }
    //-------------------------------------------------------------
    public void set_visible(bool visible)
    {
        // Both buttons are hidden first. set_visible(false) therefore leaves neither shown, and
        // set_visible(true) shows only the one that matches the ticket state.
        this.button_start.gameObject.SetActive(false);
        this.button_wait.gameObject.SetActive(false);
        if (visible) this.refresh_button_state();
    }
}
