/*
 * Start button for survival mode, shown while a ticket is available. show writes the ticket count
 * and, while survival time remains, restarts a per-frame loop that prints the remaining time and
 * hides the label once time is up. Update decides every frame whether the attached tutorial
 * pointer appears: only once the REACH_STAGE achievement for 50 is met and the survival tutorial
 * is not yet done. Pressing the button opens the survival popup when that achievement is met, and
 * otherwise shows a one-button message.
 */
using UnityEngine;
using System;
using System.Collections;
using GameServer.Models.Account;

public class CSurvivalStartButton : MonoBehaviour 
{
	private UILabel label_ticket;
	private UILabel label_time;
    private CTutorialCommon tutorial_survival;
	private void Awake () 
	{
		label_ticket = transform.Find("no").GetComponent<UILabel>();
		label_time = transform.Find("time").GetComponent<UILabel>();

        CUIManager.add_button_event(this.gameObject, this.gameObject, "on_start");

        // Overrides CTutorialCommon's default pointer depth of 25 with 10.
        tutorial_survival = this.gameObject.AddComponent<CTutorialCommon>();
        tutorial_survival.update_depth(10);

    }
	//-------------------------------------------------------------
	public void show()
	{
		this.refresh_ticket();
		// When time has already ended, the label is hidden and the method returns without starting
		// the timer loop or refreshing the tutorial. Update still refreshes the tutorial every
		// frame.
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.is_time_end() == true)
		{
			this.label_time.gameObject.SetActive(false);
            return;
		}
		else
		{
			this.label_time.gameObject.SetActive(true);
		}
		// Stopping running coroutines first keeps repeated show calls from running several timer
		// loops at once.
		StopAllCoroutines();
		StartCoroutine(routine_update_time());

        refresh_tutorial();
    }
    //-------------------------------------------------------------
    private void refresh_tutorial()
    {
        bool is_open = CSingletonMonobehaviour<CDataManager>.Instance.user.account.achievement_manager.is_achieved(RefAchievement.Type.REACH_STAGE, 50);
        if (is_open == false)
        {
            tutorial_survival.hide();
            return;
        }

        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.survival) == true)
        {
            tutorial_survival.hide();
            return;
        }
        tutorial_survival.show();
    }
    //-------------------------------------------------------------
    private void Update()
    {
        this.refresh_tutorial();
    }
    //-------------------------------------------------------------
    private void on_start()
    {
        bool is_open = CSingletonMonobehaviour<CDataManager>.Instance.user.account.achievement_manager.is_achieved(RefAchievement.Type.REACH_STAGE, 50);
        if (is_open == true)
        {
            // complete returns early once the survival tutorial is recorded, so only the first
            // qualifying press records and saves it.
            tutorial_survival.complete(TutorialState.TYPE.survival);
            CPopupSurvival.show();
            return;
        }

        // The number 51 is substituted into the localized join message, and both message box
        // callbacks are empty.
        string msg = string.Format(Localization.Get("popup_onebutton/txt@join"), 51);
        CMessageBoxOneButton.callback_positive += () =>
        {

        };
        CMessageBoxOneButton.callback_negative += () =>
        {

        };
        CMessageBoxOneButton.show(Localization.Get("popup_onebutton/title@join"), msg, Localization.Get("button_ok"));
    }
	//-------------------------------------------------------------
	private void refresh_time()
	{
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.is_time_end() == true)
		{
			this.label_time.gameObject.SetActive(false);
			return;
		}
		// remain_time is turned into display text by convert_to_time_v3.
		this.label_time.text = CMirotraUtility.convert_to_time_v3(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.remain_time);
	}
	//-------------------------------------------------------------
	private void refresh_ticket()
	{
		var state = CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state;
		// The current ticket count is wrapped in NGUI colour markup, so 3 of 5 tickets renders as
		// "3/5" with only the 3 coloured.
		this.label_ticket.text = string.Format("[ffa800]{0}[-]/{1}", state.ticket, state.max_ticket);
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.is_time_end() == false)
		{
			this.label_time.gameObject.SetActive(true);
		}
	}
	//-------------------------------------------------------------
	private IEnumerator routine_update_time()
	{
		// Loops every frame until the object is deactivated or show restarts it. It keeps looping
		// after time ends, while refresh_time just keeps the label hidden.
		while(true)
		{
			this.refresh_time();
			yield return null;
		}
	}
}
