/*
 * Tracks three damage-per-second figures for the active team preset and pushes them to the main UI
 * on a fixed timer. Once initialize enables the loop, Update recomputes the figures every interval
 * seconds and then calls CMain.refresh_dps. Each hero's rate is damage times ammo divided by the
 * cycle length, ammo times attack_count plus reload_count. Player taps feed in through
 * add_tap_count, which keeps a count of taps made within the last second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CDPSManager
	: CSingletonMonobehaviour<CDPSManager>
{
	/// <summary>
	/// Seconds between recalculations; with the default 0.5 the UI is refreshed twice per second.
	/// </summary>
	public float interval	= 0.5f;

	private float time;
	/// <summary>
	/// Number of taps in the last second; each tap adds one and removes it again one second later.
	/// </summary>
	private int tap_count;

	public double current_dps;
	public double maximum_dps;
	public double support_dps;

	private bool loop;

	void Awake()
	{
		time		= 0.0f;

		tap_count	= 0;

		loop = false;
	}

	public void initialize()
	{
		// Update does nothing until this runs, so the figures stay zero until initialize is
		// called.
		loop = true;

		refresh();
	}

	void Update()
	{
		if (!loop)
			return;

		if (interval <= time)
		{
			refresh();

			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().refresh_dps();
			// time is reset before the deltaTime below is added, so the frame that triggers a
			// refresh already counts toward the next interval.
			time = 0.0f;
		}

		time += Time.deltaTime;
	}

	private void refresh()
	{
		current_dps	= 0;
		maximum_dps = 0;
		support_dps = 0;

		GameServer.Models.userdata.TeamPreset preset = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number());

		for (int i=0; i<preset.slots.Count; ++i)
		{
			GameServer.Models.userdata.TeamSlot	slot	= preset.slots[i];

			// slot_num is one-based; slots 1 to 3 count as front-line heroes and the rest as
			// support.
			int index = slot.slot_num - 1;

			CCoreManager.HeroData data = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(slot.ref_char_idx);

			if (index < 3)
			{
				float denominator = (data.ammo * data.attack_count) + data.reload_count;
				if (0 >= denominator)
					throw new System.Exception(string.Format("val cannot be zero!!   val {0}", denominator));

				// Example: damage 10, ammo 6, attack_count 1 and reload_count 4 give 60 / 10 = 6
				// per tap; with tap_count 3 this adds 18 here and 60 to maximum_dps.
				current_dps += ((data.damage * data.ammo) / denominator) * tap_count;

				denominator = (data.ammo * data.attack_count) + data.reload_count;
				if (0 >= denominator)
					throw new System.Exception(string.Format("val cannot be zero!!   val {0}", denominator));

				maximum_dps += ((data.damage * data.ammo) / denominator) * 10;
			}
			else
			{
				float denominator = (data.ammo * data.attack_count) + data.reload_count;
				if (0 >= denominator)
					throw new System.Exception(string.Format("val cannot be zero!!   val {0}", denominator));

				// Support heroes do not depend on taps and always use a fixed multiplier of 5.
				support_dps += ((data.damage * data.ammo) / denominator) * 5;
			}
		}
	}

	public void add_tap_count()
	{
		StartCoroutine(routine_add_tap_count());
	}

	private IEnumerator routine_add_tap_count()
	{
		tap_count++;

		yield return new WaitForSeconds(1.0f);

		--tap_count;

		// Keeps the counter from going negative.
		if (tap_count < 0)
			tap_count = 0;
	}
}
