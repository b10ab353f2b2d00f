/*
 * Measures how long the app stayed paused and applies that elapsed time to game state on resume.
 * On pause it stores the current time in whole seconds in the shared game data. On resume,
 * initialize derives off_duration from it, then computes offline gold and mana regeneration, and
 * the refresh methods subtract the same duration from buff, repair, ad and free-gold timers.
 * initialize must run before those refresh calls because they all read off_duration. A break of 20
 * minutes or more sends the player back to the login page.
 */
using UnityEngine;
using GameServer.Models.gamedata;
using GameServer.Models.userdata;

public class CLocalOffTimeManager : CSubManager
{
	public int off_duration = 0;
	public double gold = 0;

	private void Awake()
	{
		off_duration = 0;
		gold = 0;
	}

	void OnApplicationPause(bool status)
	{
		// 게임이 시작이 아니면 체크안함
		if ( CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.NONE ) return;

		Debug.Log("OnApplicationPause ; " + status);

		if ( status )
		{
			// Data 쪽에서 갱신하면 로그인시 계산을 할 수 없기 때문에 별도로 보관
			CSingletonMonobehaviour<CDataManager>.Instance.game_data.off_time = System.DateTime.Now.Ticks / 10000000;			
		}
		else 
		{
			initialize();

			refresh_buff_item();
			refresh_repair_item();
			// 무료 보상 시간 갱신, 1) 광고 보고 바로 뽑기
			refresh_remain_freegold_time();
			
			// 로그인으로 바로 이동
			if ( off_duration >= 1200 /* 20분 */ )
			{
				// 이벤트 구조 개선전까지 리셋 처리후 로그인으로 가기
				CSingletonMonobehaviour<CGameManager>.Instance.move_to_login_page_v2();
			}
		}
	}

	public override void initialize()
	{
		calculate_off_time_duration();
		calculate_off_time_gold();
		calculate_off_time_mp_regen();
	}

	void calculate_off_time_duration()
	{	
		int duration = 0;
		// A zero off_time means no pause was recorded, so the duration stays 0 and every later
		// subtraction is a no-op.
		if ( CSingletonMonobehaviour<CDataManager>.Instance.game_data.off_time != 0 )
		{
			duration = ( int )( (System.DateTime.Now.Ticks / 10000000) - CSingletonMonobehaviour<CDataManager>.Instance.game_data.off_time );
		}

		off_duration = duration;
	}

	void calculate_off_time_gold()
	{
		if ( 10 * 60 <= off_duration )
		{
			StageProgress progress = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress;
			int stage = progress.stage;
			int wave = progress.wave;
			
			// The gold earned per ten minutes is the stage's wave-1 drop multiplied by 5.
			double drop_per_10min = RefMonsterWave.get_drop_gold_by_stageprogress( stage, 1 ) * 5.0f;

			// Integer division counts only whole ten-minute blocks, so 1500 s gives 1500 / 600 = 2
			// blocks, or twice drop_per_10min.
			float accumulation_time = ( off_duration / ( 10 * 60 ) );

			gold = System.Math.Min( drop_per_10min * accumulation_time, double.MaxValue - 1f);					
		}
	}

	void calculate_off_time_mp_regen()
	{
		if ( CWall.is_mana_full() ) return;

		// The duration is divided by mp_regen, so 300 s with an mp_regen of 10 passes 30 to
		// CWall.mp_regen.
		int mp_regen_calc = ( int )( (float)off_duration / CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.mp_regen );

		CWall.mp_regen( mp_regen_calc );
	}

	void refresh_buff_item()
	{
		foreach (BuffSkill skill in CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.skills )
		{
			// Only buffs that still have time left are reduced.
			if ( skill.apply_remain_time <= 0f ) continue;
			skill.apply_remain_time -= off_duration;
		}
	}

	void refresh_repair_item()
	{
		// 아이템 수리기간
		foreach(GameServer.Models.userdata.Item item in CSingletonMonobehaviour<CDataManager>.Instance.user.items.elements)
		{
			if ( item.state != GameServer.Models.userdata.Item.ITEM_STATE.REPAIR ) continue;
			item.repair_remain_time -= off_duration;
			item.remain_ad_time -= off_duration;
		}	
	}

	void refresh_remain_freegold_time()
	{
		CSingletonMonobehaviour<CGameManager>.Instance.remain_freegold_time -= off_duration;
	}
}
