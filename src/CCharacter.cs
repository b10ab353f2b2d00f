/*
 * Drives one hero on the field. It equips items through mount_info, points the weapon's shot
 * origin at shop_point once Start has waited to the end of the frame, aims at the nearest living
 * zombie, and turns each taptap into either a reload step or a shot. None-input characters aim
 * every frame but fire only when taptap is called from outside. Automatic characters count down
 * npc_auto_speed and call taptap themselves. skill_time, set by the skill coroutine, stops a None
 * character from aiming. OnRefreshBulletInfo fires at the end of taptap unless it returned early
 * in the WAIT state.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CCharacter : MonoBehaviour
{
	public delegate void ChracterUpdateDelegate ();

	public ChracterUpdateDelegate OnRefreshBulletInfo;

	public CharacterInputType input_type;
	public CCoreManager.HeroData ref_core_data;
	public RefHero ref_hero;
	public CCharacterMountInfo mount_info;
	public CCharacterAnimation animation;
	[HideInInspector] public CWeapon weapon;
	[HideInInspector] public CZombie target;

	[SerializeField] private Transform shop_point;
	public Transform foot_point;

	/// <summary>
	/// View용으로 사용될 경우에 사용됩니다.
	/// </summary>
	[SerializeField] private bool static_position;

	private float automatic_timer;
	/// <summary>
	/// Set true whenever a reload is performed, so the next tap with an empty weapon plays the
	/// Reload pose once; later taps while still reloading fall through to Reload_Ready.
	/// </summary>
	private bool is_reload_pose_pending = true;

	public bool skill_time { get; private set; }

	/// <summary>
	/// Start reads ref_hero.idx, so this has to be called before the character's first frame.
	/// </summary>
	public void initialize (RefHero data)
	{
		// 캐릭터 정보 설정
		ref_core_data = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data (data.idx);
		ref_hero = data;
		target = null;
		skill_time = false;
	}

	/// <summary>
	/// mount only fills empty slots, so calling this again without unmounting first keeps the
	/// previously mounted items. The animation clips are then chosen by the weapon's item type.
	/// </summary>
	public void refresh_equip_items (int weapon_idx, int ammo_idx, int accessory_idx)
	{
		Debug.Log("CCharacter - refresh_equip_items : " + weapon_idx + ", " + ammo_idx + ", " + accessory_idx);
		mount_info.mount (EQUIP_GROUP.Weapon, weapon_idx);
		mount_info.mount (EQUIP_GROUP.Ammo, ammo_idx);
		mount_info.mount (EQUIP_GROUP.Accessory, accessory_idx);

		int item_type = CSingletonMonobehaviour<CTableManager>.Instance.item_list [weapon_idx].type;
		animation.initialize (item_type);
		animation.play (ANIMATION_TYPE.Shoot);
	}

	/// <summary>
	/// Only the four heavy weapon types move the hero: one unit forward on z while firing, and back
	/// to zero while reloading. View-only characters with static_position never move.
	/// </summary>
	private void refresh_hero_local_position ()
	{
		if (static_position) { return; }

		ITEM_TYPE weapon_type = (ITEM_TYPE)weapon.ref_item.type;
		if (weapon_type == ITEM_TYPE.HeavyMachineGun ||
			weapon_type == ITEM_TYPE.SniperRifle || 
			weapon_type == ITEM_TYPE.AntiTankRifle ||
			weapon_type == ITEM_TYPE.GrenadeMachineGun)
		{
			if (weapon.is_reload_state ()) {
				transform.localPosition = Vector3.zero;
			} else {
				transform.localPosition = new Vector3 (0f, 0f, 1f);
			}
		}
	}

	IEnumerator Start ()
	{
		Debug.Log("CCharacter - Start");
		automatic_timer = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data (ref_hero.idx).npc_auto_speed;
		weapon = mount_info.root_weapon.GetComponentInChildren<CWeapon> ();
		weapon.initialize (ref_hero.idx, mount_info.weapon_idx);

		// 무기의 발사 위치 처리
		yield return new WaitForEndOfFrame ();
		// The copy runs after waiting to the end of the first frame. From then on, the weapon
		// shoots from this character's shop_point, placed where the weapon's own point was.
		shop_point.position = weapon.shoot_point.position;		// 무기의 발사 위치를 맞춤
		weapon.shoot_point = shop_point;

		refresh_hero_local_position ();
	}

	void Update ()
	{
		if (CSingletonMonobehaviour<CGameManager>.Instance.is_gameover) { return; }

		if (input_type == CharacterInputType.None) {
			if (skill_time) { return; }
			if (weapon.is_reload_state () == false) {
				aim_target ();
			}
		// 자동 사격 처리를 부드럽게 해주기부분
		} else if (input_type == CharacterInputType.Automatic) {
			if (weapon.is_reload_state () == false) {			// 재장전가 아니고
				aim_target ();									// 타게팅할 적이 있거나
			}

			if (weapon.is_reload_state () == false) {			// 재장전가 아니고
				if (is_targeting () == false) {					// 타게팅할 적이 없으면
					return;										// 탈출
				}
			}

			automatic_timer -= Time.deltaTime;
			if (automatic_timer <= 0f) {
				automatic_timer = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data (ref_hero.idx).npc_auto_speed;
				taptap ();
			}
		}
	}

	private bool is_monster ()
	{
		return (0 < CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_monster_count ()) ? true : false;
	}

	public bool is_targeting ()
	{
		return (target != null && target.is_death == false) ? true : false;
	}

	private void search_target ()
	{
		// Cleared first, so the target stays null when no monster is spawned.
		target = null;

		if (is_monster ()) {
			target = CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_nearest_target (shop_point.position, ref_core_data.range);
		}
	}

	private void aim_target ()
	{
		// Without a target, the weapon aims straight down z at range distance in the character's
		// own x lane, and the body faces forward.
		Vector3 attack_to = new Vector3 (transform.position.x, 0f, ref_core_data.range);
		Vector3 look_at = Vector3.forward;

		// 없으면 새로운 적을 찾는다.
		if (is_targeting() == false && is_monster()) {
			search_target ();
		}

		// 있으면 사격대상으로 설정
		if (is_targeting ())
		{
			// 로켓 런처 처리
			if (weapon.ref_item.type == 108) {				
				float offset = target.agent.speed * 1f;
				attack_to = target.transform.position - new Vector3 (0f, 0f, offset); 
				CCoreSettings.clamp_target_point ( 5f, ref attack_to );
			} else {
				attack_to = target.hit_point.position;
			}

			look_at = attack_to - transform.position;
			// Zeroing y keeps the body turning only around the vertical axis.
			look_at.y = 0f;
		}

		weapon.set_target (attack_to);
		transform.rotation = Quaternion.LookRotation (look_at);
	}

	public void taptap ()
	{
		// The tap is counted before either branch, including taps spent on reloading.
		weapon.add_tap_count ();

		// 재장전 투척류
		if (weapon.is_reload_state ()) {
			if (weapon.can_reload ()) {
				weapon.reload ();			// 재장전 시도
				animation.play (ANIMATION_TYPE.Shoot);
				weapon.play_reload_sound ();
				is_reload_pose_pending = true;
				refresh_hero_local_position ();

				search_target ();
			} else if (is_reload_pose_pending) {
				transform.localEulerAngles = Vector3.zero;
				animation.play (ANIMATION_TYPE.Reload);
				is_reload_pose_pending = false;
				refresh_hero_local_position ();
			} else if (animation.is_playing (ANIMATION_TYPE.Reload_Turn) == false) {
				animation.play (ANIMATION_TYPE.Reload_Ready);
			}
		// 공격 히히히
		} else {
			// 일반적인 투사체 처리
			if (weapon.can_attack ()) {
				if (input_type == CharacterInputType.Automatic && CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT) {
					return;
				}

				// Base hero damage, multiplied by 10 on a critical roll; for example, 50 becomes
				// 500.
				double damage = ref_core_data.damage;
				bool critical = CCoreSettings.is_critical (ref_core_data.critical_chance);
				bool burn = CCoreSettings.is_burn (ref_core_data.burn_chance);
				bool freeze = CCoreSettings.is_freeze (ref_core_data.frozen_chance);

				if (critical) {
					damage *= 10.0;
				}

				// effect_type only reflects whether frozen_chance is above zero, not the outcome
				// of the freeze roll above.
				int effect_type = 0;
				if (0f < ref_core_data.frozen_chance) {
					effect_type = 1; // 냉각 효과
				}

				weapon.shoot (effect_type, new DamageInfo (damage, critical, burn, freeze, mount_info.weapon_idx, ref_core_data.piercing_chance, Vector3.zero));
				animation.play (ANIMATION_TYPE.Shoot);
				weapon.play_shot_sound ();
			}

			// 위에서 미완성인 그레네이트 런처가 발사 가능하면 처리됨
			if (weapon.can_attack_grenade_launcher ()) {
				if (input_type == CharacterInputType.Automatic && CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT) {
					return;
				}

				double damage = ref_core_data.damage * 5;
				bool critical = CCoreSettings.is_critical (ref_core_data.critical_chance);
				bool burn = CCoreSettings.is_burn (ref_core_data.burn_chance);
				bool freeze = CCoreSettings.is_freeze (ref_core_data.frozen_chance);

				if (critical) {
					damage *= 10.0;
				}

				weapon.shoot_grenade_launcher (new DamageInfo (damage, critical, burn, freeze, 10700001, 0f, Vector3.zero));
			}
		}

		if (OnRefreshBulletInfo != null) {
			OnRefreshBulletInfo ();
		}
	}

	public void use_skill_animation ()
	{
		// Stopping by name first restarts the sequence instead of running two copies that toggle
		// skill_time.
		StopCoroutine ("routine_use_skill_animation");
		StartCoroutine ("routine_use_skill_animation");
	}

	/// <summary>
	/// skill_time stays true for about 1.49 seconds (0.63 plus 0.86).
	/// </summary>
	IEnumerator routine_use_skill_animation ()
	{
		skill_time = true;
		transform.localEulerAngles = Vector3.zero;
		animation.play (ANIMATION_TYPE.Reload);			// 투척류 홀드가 아닌 평범한 대기
		yield return new WaitForSeconds (0.63f);
		animation.play (ANIMATION_TYPE.Skill);
		yield return new WaitForSeconds (0.86f);
		animation.play (ANIMATION_TYPE.Shoot);
		skill_time = false;
	}

	public void gameover_action ()
	{
		StopAllCoroutines ();
		StartCoroutine ("routine_gameover_action");
	}

	IEnumerator routine_gameover_action ()
	{
		transform.localEulerAngles = new Vector3( 0f, 180f, 0f );
		weapon.gameObject.SetActive ( false );

		// Slots 1 to 3 play a clip; slots 4 to 6 jump 5 units left; any other slot jumps 5 units
		// right, with height 3 over 1.2 seconds.
		int slot_num = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number()).find_slot(ref_hero.idx).slot_num;

		if (slot_num == 1 || slot_num == 2 || slot_num == 3) {
			animation.play ("zombie_char_a_mot211");			// 뒤로 이동 (1줄)
		} else if (slot_num == 4 || slot_num == 5 || slot_num == 6) {
			transform.DOLocalJump ( Vector3.left * 5f, 3f, 1, 1.2f );
		} else {
			transform.DOLocalJump ( Vector3.right * 5f, 3f, 1, 1.2f );
		}
		yield return null;
	}
}
