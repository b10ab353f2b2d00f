using GameServer.Models.gamedata;using UnityEngine;
public class CLocalNotificationManager : CSingletonMonobehaviour<CLocalNotificationManager>
{
	public void initialize()
	{
		LocalNotifications.initialize();
		LocalNotifications.cancel_all_notifications();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if ( pauseStatus )
		{
			reserve_noti();
		}
		else
		{
			LocalNotifications.cancel_all_notifications();
		}
	}

	public void reserve_noti()
	{
		#if UNITY_EDITOR
		Debug.Log("reserve_noti()");
		#endif	
		if ( CSingletonMonobehaviour<CDataManager>.Instance.game_option.alarm == ALARM_STATE.Off ) return;

		set_push( NotificationType.MP_MAX );
		set_push( NotificationType.REPAIR_COMPLETED );
		set_push( NotificationType.EXPEDTION_START );
		set_push( NotificationType.EXPEDTION_JOIN_TIME );
		set_push( NotificationType.EXPEDTION_OVER_TIME );
		set_push( NotificationType.REWARD_DAILY_TIME_EVENT_1 );
		set_push( NotificationType.REWARD_DAILY_TIME_EVENT_2 );
	}

	public void set_push(NotificationType type)
	{
		#if UNITY_EDITOR
		Debug.Log("set_push");
		#endif
		if ( type == NotificationType.MP_MAX )
		{
			if ( CWall.is_mana_full() ) return;

			int ID = ( int )NotificationType.MP_MAX;
			string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
			string text = CMirotraUtility.encoding_UTF8(Localization.Get("push@mp_max"));
			int fireTime = ( int )CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.get_mana_full_time();

			LocalNotifications.set_notifications(ID, appname, text, fireTime);
		}
		else if ( type == NotificationType.REPAIR_COMPLETED )
		{
			int repair_time = 0;
			foreach(GameServer.Models.userdata.Item item in CSingletonMonobehaviour<CDataManager>.Instance.user.items.elements)
			{
				if ( item.get_item_state() != GameServer.Models.userdata.Item.ITEM_STATE.REPAIR ) continue;
				if ( item.repair_remain_time < repair_time || repair_time == 0 )
				{
					repair_time = item.repair_remain_time;
				}
			}	
			if ( repair_time == 0 ) return;

			int ID = ( int )NotificationType.REPAIR_COMPLETED;
			string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
			string text = CMirotraUtility.encoding_UTF8(Localization.Get("push@craft_completed"));
			int fireTime = repair_time;

			LocalNotifications.set_notifications(ID, appname, text, fireTime);
		}
		else if ( type == NotificationType.REPAIR_CAN_ADS )
		{
			int repair_ads_time = 0;
			if ( repair_ads_time == 0 ) return;

			int ID = ( int )NotificationType.REPAIR_CAN_ADS;
			string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
			string text = CMirotraUtility.encoding_UTF8(Localization.Get("push@can_craft_ads"));
			int fireTime =repair_ads_time;

			LocalNotifications.set_notifications(ID, appname, text, fireTime);
		}
		else if ( type == NotificationType.EXPEDTION_START )
		{
			// 연맹 참여 진행중이라면
			if ( CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == (byte)GameServer.Models.userdata.Account.EXPEDITION_STATE.ON ) return;
			int remain_to_start = CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_start;
			if ( remain_to_start <= 0 ) return;

			int ID = ( int )NotificationType.EXPEDTION_START;
			string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
			string text = CMirotraUtility.encoding_UTF8(Localization.Get("push@begin_expedtion"));
			int fireTime = remain_to_start;

			LocalNotifications.set_notifications(ID, appname, text, fireTime);
		}
		else if ( type == NotificationType.EXPEDTION_JOIN_TIME )
		{
			// 연맹 참여 진행중이라면
			if ( CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == (byte)GameServer.Models.userdata.Account.EXPEDITION_STATE.ON ) return;
			int remain_to_join = CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_join - 3600;
			if ( remain_to_join <= 0 ) return;

			int ID = ( int )NotificationType.EXPEDTION_JOIN_TIME;
			string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
			string text = CMirotraUtility.encoding_UTF8(Localization.Get("push@join_expedtion"));
			int fireTime = remain_to_join;

			LocalNotifications.set_notifications(ID, appname, text, fireTime);
		}
		else if ( type == NotificationType.EXPEDTION_OVER_TIME )
		{
			if ( CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == (byte)GameServer.Models.userdata.Account.EXPEDITION_STATE.OFF ) return;
			int remain_to_finish = CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_finish - 3600;
			if ( remain_to_finish <= 0 ) return;

			int ID = ( int )NotificationType.EXPEDTION_OVER_TIME;
			string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
			string text = CMirotraUtility.encoding_UTF8(Localization.Get("push@end_expedtion"));
			int fireTime = remain_to_finish;

			LocalNotifications.set_notifications(ID, appname, text, fireTime);
		}
		else if ( type == NotificationType.REWARD_DAILY_TIME_EVENT_1 )
		{
			System.DateTime dt = System.DateTime.Now;
			// 현재 12시 전이라면
			if ( dt.Hour < 12 )
			{
				int ID = ( int )NotificationType.REWARD_DAILY_TIME_EVENT_1;
				string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
				string text = CMirotraUtility.encoding_UTF8(string.Format(Localization.Get("push@buff_event"), 12, 14));
				System.DateTime _fireTime = new System.DateTime(dt.Year, dt.Month, dt.Day, 12, 1, 0);

				LocalNotifications.set_notifications(ID, appname, text, _fireTime);	
			}
		}
		else if ( type == NotificationType.REWARD_DAILY_TIME_EVENT_2 )
		{
			System.DateTime dt = System.DateTime.Now;
			// 현재 20시 전이라면
			if ( dt.Hour < 20 )
			{
				int ID = ( int )NotificationType.REWARD_DAILY_TIME_EVENT_2;
				string appname = CMirotraUtility.encoding_UTF8("LAST ZOMBIE");
				string text = CMirotraUtility.encoding_UTF8(string.Format(Localization.Get("push@buff_event"), 20, 22));
				System.DateTime _fireTime = new System.DateTime(dt.Year, dt.Month, dt.Day, 20, 1, 0);

				LocalNotifications.set_notifications(ID, appname, text, _fireTime);	
			}
		}
	}
}
