using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queues tap and auto-attack inputs and lets at most one through every 0.1 s.
/// </summary>
public class CPlayerController : MonoBehaviour
{
	/// <summary>
	/// 버튼 입력 타입
	/// </summary>
	public enum InputType : byte
	{
		UserTap,					// 유저 입력
		AutoAttackBuff,				// 자동 공격 버프 처리
		AutoAttackLabSkill,			// 자동 공격 연구 스킬 처리
	}

	private List<InputType> input_list;
	private float tap_rate;
	private float fire_rate_auto_attack;		// 자동 공격 연사 속도
	private float fire_rate_lab_skill;			// 연구 스킬 자동 공격 연사 속도

	void Awake ()
	{
		input_list = new List<InputType> ();
		input_list.Clear ();
	}

	void Update ()
	{
		// While waiting or after game over, no timers advance and the queue keeps its inputs.
		if (CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT || CSingletonMonobehaviour<CGameManager>.Instance.is_gameover) { return; }

		if ( CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().buff.auto_attack ) {
			if ( 0.1f <= this.fire_rate_auto_attack ) {
				this.set_input ( InputType.AutoAttackBuff );
				this.fire_rate_auto_attack = 0f;
			}
			this.fire_rate_auto_attack += Time.deltaTime;
		}

		// The lab-skill timer runs whenever play is active; an interval of 0 or less queues an
		// input every frame, limited by the cap in set_input.
		if ( CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.auto_attack <= this.fire_rate_lab_skill ) {
			this.set_input ( InputType.AutoAttackLabSkill );
			this.fire_rate_lab_skill = 0f;
		}
		this.fire_rate_lab_skill += Time.deltaTime;

		if (0 < input_list.Count) {
			if (0.1f <= tap_rate) {
				on_tap (input_list [0]);
				tap_rate = 0f;
				input_list.RemoveAt (0);
			}
			tap_rate += Time.deltaTime;
		}
	}

	/// <summary>
	/// UserTap, Buff, LabSkill에 대한 입력 처리
	/// </summary>
	public void set_input (InputType type)
	{
		// A user tap takes the front of the queue, so it fires next and replaces whatever was
		// there, without growing the queue.
		if (type == InputType.UserTap) 					// 입력을 유저 입력으로 변경해주고
		{
			if (input_list.Count == 0) {				// 입력 항목이 없으면 유저 입력을 추가하고
				input_list.Add (type);
			} else {									// 있으면 변경
				input_list [0] = type;
			}
		} else {										// 자동 공격관련이면 입력 항목 추가
			// Auto inputs stop at two queued items so they cannot build up.
			if (2 <= input_list.Count) { return; }		// 최대 2개 이상이면 탈출 
			input_list.Add (type);
		}
	}

	/// <summary>
	/// Only acts for heroes with input type None that are active, have a weapon and are not using a
	/// skill.
	/// </summary>
	public void on_tap (InputType type)
	{
		// Target을 공격
		foreach (CHeroManager.CCharacterInfo chr_info in CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.characters) {
			if (chr_info == null) { continue; }
			if (chr_info.character == null) { continue; }
			if (chr_info.character.weapon == null) { continue; }
			if (chr_info.character.input_type != CharacterInputType.None) { continue; }
			if (chr_info.character.gameObject.activeSelf == false) { continue; }

			if (chr_info.character.skill_time) { continue; }
			if (type == InputType.UserTap) {
				chr_info.character.taptap ();
				CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_tap();
			} else {
				// An auto input without a target only goes through if it can advance a reload.
				if (chr_info.character.is_targeting () == false) {
					// Target 주시 가능하면 발사
					if (chr_info.character.weapon.is_reload_state () == false) {
						continue;
					}
				}

				chr_info.character.taptap ();
			}
		}

		// Counted once per processed input, however many heroes respond.
		CSingletonMonobehaviour<CDPSManager>.Instance.add_tap_count ();
	}
}
