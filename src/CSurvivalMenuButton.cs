/*
 * In-survival menu. Four team buttons switch the active team preset, and an exit button asks for
 * confirmation before cancelling survival. Awake finds the buttons by numbered child names and
 * keeps the team buttons and their optional lock overlays in two index-aligned lists. refresh
 * shows a team button only when the user has a preset with that number, shows its lock overlay
 * otherwise, and highlights the active preset. Cancelling sends a server request, and its reply
 * tells the game manager that survival was cancelled.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer;
using GameServer.Models.userdata;

public class CSurvivalMenuButton : MonoBehaviour 
{
	private List<CSurvivalTeamButton> team_buttons;
	private List<GameObject> team_lock_buttons;

	private void Awake() 
	{
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, this.gameObject, "on_exit");

		this.team_buttons = new List<CSurvivalTeamButton>();
		this.team_lock_buttons = new List<GameObject>();
		// Index i maps to preset number i + 1 and to children named with i + 1. For example, i = 0
		// uses "button_team1", handler "on_team_1" and lock "button_team1_lock".
		for(int i = 0; i < 4; ++i)
		{
			var team_button = transform.Find(string.Format("button_team{0}", i + 1)).gameObject;
            CUIManager.add_button_event(team_button, this.gameObject, string.Format("on_team_{0}", i + 1));

			team_buttons.Add(team_button.AddComponent<CSurvivalTeamButton>());

			var lock_obj = this.transform.Find(string.Format("button_team{0}_lock", i + 1));
			// A null entry is added when the lock child is absent, so both lists keep the same
			// index for the same team.
			if(lock_obj == null)
				team_lock_buttons.Add(null);
			else
				team_lock_buttons.Add(lock_obj.gameObject);
		}
	}
	private void on_team_1()
	{
		this.on_select_team(1);
	}
	private void on_team_2()
	{
		this.on_select_team(2);
	}
	private void on_team_3()
	{
		this.on_select_team(3);
	}
	private void on_team_4()
	{
		this.on_select_team(4);
	}
	//-------------------------------------------------------------
	private void on_select_team(byte preset_number)
	{
		// Choosing the preset that is already active does nothing. Otherwise the new preset is
		// stored, core state is refreshed, all heroes are respawned and the active buff effects
		// are redrawn, all before the buttons update.
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number() != preset_number)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.set_active_preset_number(preset_number);
	        CSingletonMonobehaviour<CCoreManager>.Instance.refresh();

	 		CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn_all();
	        CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();

			this.refresh();
		}
	}
	//-------------------------------------------------------------
	private void set_open_state(int index, bool is_open)
	{
		// Every button's highlight is cleared here, and refresh sets it again only on the active
		// preset afterwards.
		this.team_buttons[index].gameObject.SetActive(is_open);
		this.team_buttons[index].set_current_active_state(false);
		if(this.team_lock_buttons[index] != null)
		{
			this.team_lock_buttons[index].gameObject.SetActive(!is_open);
		}
	}
	//-------------------------------------------------------------
	public void refresh()
	{
		for(int i = 0; i < this.team_buttons.Count; ++i)
		{
			byte preset_number = (byte)(i + 1);
			// A preset counts as open only if the user's team_presets holds an entry with this
			// exact number.
			bool is_open = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.exists
			(
				(obj) => {return obj.preset_number == preset_number;}
			);

			this.set_open_state(i, is_open);
		}
		
		// The active preset number must lie between 1 and the number of team buttons, because it
		// is used minus one as a list index: preset 3 highlights index 2.
		byte current_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();
		team_buttons[current_preset_number - 1].set_current_active_state(true);
	}

    private void on_exit()
    {
        // The negative answer does nothing; only the positive answer runs on_giveup.
        CMessageBoxTwoButton.callback_negative += () =>
        {

        };
        CMessageBoxTwoButton.callback_positive += () =>
        {
            this.on_giveup();
        };
        CMessageBoxTwoButton.show(Localization.Get("popup_survial_cancle/title"), Localization.Get("popup_survial_cancleLabel"), Localization.Get("button_no"), Localization.Get("button_yes"));
    }
	//-------------------------------------------------------------
	private void on_giveup()
	{
		CMirotraApiSender.cancel_survival((GameServer.Models.Account.SurvivalCancelAck response) =>
		{
			CSingletonMonobehaviour<CGameManager>.Instance.on_survival_canceled();
		});
	}
}
