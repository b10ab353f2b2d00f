/*
 * Schedules the drone that periodically flies in with a box, and handles opening and collecting
 * that box through server calls. A single drone object is created inactive in Awake. restart times
 * the next arrival from the server's remaining seconds, and incoming_drone pushes the next arrival
 * five minutes ahead. The drone appears only if a video ad is ready or the account has ad skips
 * left; otherwise the arrival is rescheduled. Collecting a box reruns initialize so the timer
 * restarts from the new server values.
 */
using System;
using UnityEngine;
using GameServer.Models.userdata;
using GameServer.Models.Account;

public class CDroneManager
	: CSingletonMonobehaviour<CDroneManager>
{
	private CDrone		drone;	//!< 인스턴스

	/// <summary>
	/// Local wall-clock time of the next planned arrival, used by restart_self to resume a partly
	/// elapsed wait.
	/// </summary>
	public DateTime		next_appear_time { get; private set; }

	void Awake()
	{
		drone = GameObject.Instantiate(Resources.Load<GameObject>("prefab/item/Drone")).GetComponent<CDrone>();
		drone.gameObject.SetActive(false);
	}

	public void initialize()
	{
		restart();
	}

	public void incoming_drone()
	{
		refresh_next_time();

		if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready() || CSingletonMonobehaviour<CDataManager>.Instance.user.account.ad_skip_count > 0)
		{
			drone.incoming_drone();
		}
		else
		{
			restart_self();
		}
	}

	public void open_dronebox()
	{
		int current_stage_number = CSingletonMonobehaviour<CGameManager>.Instance.stage_manager.get_current_stage_num();

		CMirotraApiSender.open_dronebox(current_stage_number, (OpenDroneBoxAck obj) =>
			{
				int ref_adv_idx = CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox.ref_adv_idx;
				RefAdvertising ref_advertising = CSingletonMonobehaviour<CTableManager>.Instance.advertising[ref_adv_idx];
				// Advertising type 1 collects the box straight away without an ad skip; any other
				// type opens the box popup.
				if (ref_advertising.adv_type == 1)
				{
					take_dronebox(false);
				}
				else
				{
					CPopupDroneBox.show();
				}
			}
		);
	}

	public void take_dronebox(bool use_ad_skip)
	{
		CMirotraApiSender.take_dronebox(use_ad_skip, (TakeDroneBoxAck obj) =>
			{
				drone.outgoing_drone(obj);
				// Restarts the timer from the remain_sec that the server reply has refreshed.
				initialize();
			}
		);
	}

	private void restart()
	{
		next_appear_time = DateTime.Now.AddSeconds(CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox.remain_sec);

		// CancelInvoke without a name cancels every pending Invoke on this component, so only one
		// arrival is ever scheduled.
		base.CancelInvoke();
		base.Invoke("incoming_drone", CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox.remain_sec);
	}

	public void restart_self()
	{
		float remain = calculate_remain_to_next();

		base.CancelInvoke();
		base.Invoke("incoming_drone", remain);
	}

	public void pause()
	{
		base.CancelInvoke();
		drone.hide();
	}

	public void resume()
	{
		// Resumes from the server's remain_sec, not from next_appear_time, so time spent paused is
		// not subtracted locally.
		restart();
	}

	private float calculate_remain_to_next()
	{
		double remainTotalSeconds = (next_appear_time - DateTime.Now).TotalSeconds;
		// An overdue arrival is clamped to zero so that incoming_drone is invoked with no further
		// wait.
		if (remainTotalSeconds <= 0)
			remainTotalSeconds = 0;

		return (float)remainTotalSeconds;
	}

	private void refresh_next_time()
	{
		next_appear_time = DateTime.Now.AddMinutes(5);
	}

	public void cancel()
	{
		drone.cancel();
	}
}
