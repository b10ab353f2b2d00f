/*
 * Routes the hardware back key, which Unity reports as Escape, to whichever UI should react to it.
 * `initialize` must run before the first key press, because `backbutton_touched` reads the
 * `behaviours` table it builds. On a press, nothing happens while the day-transition or
 * network-loading screen is active. Otherwise the most recently opened back-aware UI gets an
 * `on_backbutton` message, or failing that, the first active one in list order. Only when none
 * applies and the main screen is showing does it ask the user to confirm quitting.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAndroidGameExitManager : MonoBehaviour
{
	private enum BEHAVIOUR_TYPE
	{
		BACK,
		EXIT,
	}
	/// <summary>
	/// Maps each reaction to the UI states that trigger it; within the BACK list, insertion order
	/// sets priority for the fallback scan.
	/// </summary>
	private Dictionary<BEHAVIOUR_TYPE, List<UI_STATE>> behaviours = null;
	private List<UI_STATE> ignored_back_button = null;
	public void initialize()
	{
		// Repeated calls keep the existing table instead of adding duplicate entries.
		if (behaviours != null)
			return;

		behaviours = new Dictionary<BEHAVIOUR_TYPE, List<UI_STATE>>();

		// EXIT
		behaviours.Add( BEHAVIOUR_TYPE.EXIT, new List<UI_STATE>() );
		// MAIN is the only state that leads to the quit prompt.
		behaviours[ BEHAVIOUR_TYPE.EXIT ].Add( UI_STATE.MAIN );

		// BACK
		behaviours.Add( BEHAVIOUR_TYPE.BACK, new List<UI_STATE>() );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_SKILLTREE );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_EQUIP );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_EQUIP_INFO );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_OPTION );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_LANGUAGE );
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON);
        behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON );
        behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_INFO );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_MESSAGEBOX_THREEBUTTON );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_REWARD );
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_ACHIEVEMENT);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_FACEBOOK);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_EXPEDITION);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_EXPEDITION_START);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_EXPEDITION_RANK);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_EXPEDITION_PRIZE);

        behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_RANK );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_DRONE_BOX );
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_DAILYGIFT);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_CHARACTER);
        behaviours[BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_SURVIVAL);
        behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_FLAG );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_RATE );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_DRESS_SHOP );
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.POPUP_MONEY );

		// Because MAIN_LIST is a BACK state, while it is open the key closes it rather than
		// offering to quit.
		behaviours[ BEHAVIOUR_TYPE.BACK ].Add( UI_STATE.MAIN_LIST );

        behaviours[ BEHAVIOUR_TYPE.BACK].Add(UI_STATE.POPUP_TIMEMACHINE);
	}

	void Update()
	{
		// GetKeyUp is true only in the frame the key is released, so one press triggers one call.
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			backbutton_touched();
		}
	}

	void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus )
		{
		}
	}

	public void backbutton_touched()
	{
		if(CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.MAIN_DAY).activeSelf == true)
		{
			Debug.Log("데이가 넘어가는 중");
			return;
		}

		if(CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.NET_LOADING).activeSelf == true)
		{
			Debug.Log("로딩창이 있을 때는 무시");
			return;
		}

		// The latest opened UI wins, so the newest popup handles the key even when older
		// back-aware popups are still active.
		bool latest_in_back_list = behaviours[ BEHAVIOUR_TYPE.BACK ].Exists( obj => obj == CSingletonMonobehaviour< CUIManager >.Instance.latest_opened_ui );
		if( latest_in_back_list )
		{
			Debug.Log( CSingletonMonobehaviour< CUIManager >.Instance.latest_opened_ui + " selected." );
			CSingletonMonobehaviour< CUIManager >.Instance.get_object(CSingletonMonobehaviour< CUIManager >.Instance.latest_opened_ui).SendMessage( "on_backbutton" );
			return;
		}

		// Fallback scan in list order: if POPUP_SKILLTREE and POPUP_OPTION are both active and
		// neither was opened last, POPUP_SKILLTREE gets the message because it was added first.
		foreach( UI_STATE state in behaviours[ BEHAVIOUR_TYPE.BACK ] )
		{
			if( !CSingletonMonobehaviour< CUIManager >.Instance.has_created( state ) )
				continue;

			GameObject obj = CSingletonMonobehaviour< CUIManager >.Instance.get_object( state );
			if( obj.activeSelf )
			{
				obj.SendMessage( "on_backbutton" );
				return;
			}
		}

		// Reached only when no BACK state was active to take the key.
		foreach( UI_STATE state in behaviours[ BEHAVIOUR_TYPE.EXIT ] )
		{
			if( !CSingletonMonobehaviour< CUIManager >.Instance.has_created( state ) )
				continue;

			if( CSingletonMonobehaviour< CUIManager >.Instance.get_object( state ).activeSelf)
			{
				show_exit_ui();
				return;
			}
		}
	}

	private void show_exit_ui()
	{
        // Notifications are reserved before the dialog appears, so they are already queued if the
        // user confirms and the app quits.
        CSingletonMonobehaviour<CLocalNotificationManager>.Instance.reserve_noti();
        CMessageBoxTwoButton.callback_positive = () => CMirotraUtility.quit();
		CMessageBoxTwoButton.callback_negative = () => { };
		string title = Localization.Get("popup_onebutton/title@quit");
		string message = Localization.Get("popup_onebutton/txt@quit");
		string negative_text = Localization.Get("button_no");
		string positive_text = Localization.Get("button_yes");
		CMessageBoxTwoButton.show( title, message, negative_text, positive_text );
	}
}
