/*
 * Computes each hero's combat stats for the active team preset and keeps one shared block of
 * team-wide values from active skills, buffs and laboratory upgrades. refresh reads the user's
 * preset, items, skills and the reference tables. It fills one HeroData per slotted hero in the
 * hero_data array, indexed by hero index minus one, then folds those parts into final stats. The
 * refresh_public_data_* coroutines fill public_data, which the hero formulas read, so their values
 * reach hero stats on the next refresh. update restarts two one-second loops: one re-runs refresh,
 * the other counts down repair, ad, buff and free-gold timers.
 */
using UnityEngine;
using UnityEngineInternal;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameServer.Models.userdata;//! userdata 준비이상무,

//! 캐릭 장비 스킬 액티브 스킬 buff skill ...
//! 계산기 * 
public class CCoreManager : CSingletonMonobehaviour<CCoreManager>
{
    //! 해당 하는 rpefab_option 객체
    //! 계산되어 나오는 영웅 캐릭터 능력치
    [System.Serializable]
    public class CharacterData
    {
        /// <summary>
        /// Hero base factor from CCoreSettings.get_hero_damage for the hero's level. damage()
        /// multiplies every other term onto it, so a value of 0 gives 0 damage whatever the
        /// equipment.
        /// </summary>
        public double damage = 0;  // 계수
    }
    /// <summary>
    /// One block per equipped slot (weapon, ammo, accessory), copied from the item table on each
    /// refresh. In the weapon block the fields are base values. In the ammo and accessory blocks
    /// they are bonuses the combine methods add, or apply as fractions, on top of the weapon value.
    /// Every field but damage is 0 when the item type cannot be added to the equipped weapon type.
    /// </summary>
    [System.Serializable]
    public class ItemData
    {
        // 전투시스템에 쓰이는 수치
        public float damage = 0;                    // 공격력
        public float range = 0;                     // 사거리
        public float ammo = 0;                      // 탄수
        /// <summary>
        /// In attack_count() the weapon value is the base, and the ammo, accessory and passive
        /// values are fractions subtracted from 1 before multiplying. The result is floored at 1.
        /// </summary>
        public float attack_count = 0;              // 연사도
        public float reload_count = 0;              // 장전속도
        /// <summary>
        /// Lower is better here: accuracy() subtracts the bonus values from the weapon value and
        /// floors the result at 0.
        /// </summary>
        public float accuracy = 0;                  // 정확도
        public float piercing_chance = 0;           // 관통확률
        public float critical_chance = 0;           // 크리티컬확률
        public float cooltime_down = 0;             // 쿨타임감소
        public float burn_chance = 0;               // 화상확률
        public float frozen_chance = 0;             // 빙결확률
        public float grenade_count = 0;             // 수류탄개수
        public float hp_regen = 0;                  // 체력회복량
    }
    /// <summary>
    /// Holds the sum, over all of the hero's owned skills of one passive type (A, B or C), of each
    /// skill's table value times its level. Only one of the three blocks feeds the final stats,
    /// picked by weapon type in get_passive_skill_data. There are no piercing, burn, frozen,
    /// grenade or hp fields, so those stats come from equipment alone.
    /// </summary>
    [System.Serializable]
    public class SkillData
    {
        // 전투시스템에 쓰이는 수치
        public float damage = 0;                    // 공격력
        public float range = 0;                     // 사거리
        public float ammo = 0;                      // 탄수
        public float attack_count = 0;              // 연사도
        public float reload_count = 0;              // 장전속도
        public float accuracy = 0;                  // 정확도
        public float critical_chance = 0;           // 크리티컬확률
        public float cooltime_down = 0;             // 쿨타임감소
    }
    /// <summary>
    /// Team-wide bonuses written by refresh_public_data_active_skill. Each field is 0 unless that
    /// skill is running or is of type Active_C.
    /// </summary>
    [System.Serializable]
    public class ActiveSkillData
    {
        // 전투시스템에 쓰이는 수치
        public float damage = 0;                    // 공격력
        public float reload_count = 0;              // 장전속도
        public float critical_chance = 0;           // 크리티컬확률
        public float hp_regen = 0;                  // 체력회복량
        public float gold_chance = 0;               // 골드획득 상승량
        public float npc_auto_speed = 0;            // NPC 자동 공격 속도 증가

    }
    /// <summary>
    /// Team-wide buff values from update_buff, rewritten at the end of each refresh. Every field
    /// reads 0 or false while CGameManager reports buffs off.
    /// </summary>
    [System.Serializable]
    public class BuffData
    {
        public float damage = 0;                    // 공격력
        public float gold_chance = 0;               // 골드확률 증감치
        public float item_chance = 0;               // 아이템확률 증감치
        /// <summary>
        /// Set only when the buff value is exactly 1f; any other value, such as 0.5 or 2, reads as
        /// false.
        /// </summary>
        public bool auto_attack = false;            // 자동 공격 On / Off
        public bool mp_unlimited = false;           // 무제한 마나
    }
    /// <summary>
    /// Laboratory results. Each Header number matches the laboratory id that
    /// refresh_public_data_lab_skill passes to the update_lab_skill_* methods for that field.
    /// </summary>
    [System.Serializable]
    public class LabSkillData
    {
        // 2000 시스템
        [Header("2001")]
        public bool      cold_sleep;                // 콜드슬립 스킬
        /// <summary>
        /// Holds 1 / ((2 + lab 2002 value) * (1 + active npc_auto_speed)); with both terms at 0 it
        /// is 0.5.
        /// </summary>
        [Header("2002")]
        public float     auto_attack;               // 자동 터렛

        // 3000 패시브
        [Header("3001")]
        public float     zombie_damage;             // NPC 공격력 증가
        [Header("3002")]
        public float     zombie_health;             // NPC 체력 증가
        [Header("3003")]
        public float     golden_zombie_chance;      // 황금 NPC 등장 확률 증가
        [Header("3004")]
        public float     hero_upgrade_cost;         // NPC 업그레이드 비용 감소
        [Header("3005")]
        public float     mp_regen;                  // 더 빠른 MP 재생성
        /// <summary>
        /// Holds 60 / (1 + lab 3005 value), so a larger upgrade gives a smaller number; with no
        /// upgrade it is 60.
        /// </summary>
        [Header("3006")]
        public float     mana_after_each_kill;      // NPC처치 후 바로 MP재생성
    }
    /// <summary>
    /// Per-hero record. The component blocks are written in refresh's first pass, and the final
    /// stats below in its second pass, from those blocks plus public_data. All three passive blocks
    /// are filled, but the final stats use only the one that matches the weapon type.
    /// </summary>
    [System.Serializable]
    public class HeroData
    {
        // 해당하는 Core_data_option 꺼내서 초기화
        // 계산
        public CharacterData character = new CharacterData();
        public ItemData equip_wepaon = new ItemData();
        public ItemData equip_ammo = new ItemData();
        public ItemData equip_accessory = new ItemData();
        public SkillData passive_skill_A = new SkillData();
        public SkillData passive_skill_B = new SkillData();
        public SkillData passive_skill_C = new SkillData();

        //! 이제 실제 사용될 수치
        //! 영웅 캐릭터 능력치 진짜 계산 후 값
        public double damage = 0;                    // 공격력
        public float range = 0;                     // 사거리
        public float ammo = 0;                      // 탄수
        public float attack_count = 0;              // 연사도
        public float reload_count = 0;              // 장전속도
        public float accuracy = 0;                  // 정확도
        public float piercing_chance = 0;           // 관통확률
        public float critical_chance = 0;           // 크리티컬확률
        public float cooltime_down = 0;             // 쿨타임감소
        public float burn_chance = 0;               // 화상확률
        public float frozen_chance = 0;             // 빙결확률
        public float grenade_count = 0;             // 수류탄개수
        public float hp_regen = 0;                  // 체력회복량

        /// <summary>
        /// The same value for every hero, because npc_auto_speed() reads only public_data.
        /// </summary>
        [Header("npc_auto_speed는 public_data로 뺼지 생각중")]
        public float npc_auto_speed = 0;            // NPC 자동 공격 속도 증가
    }
    [System.Serializable]
    public class WallData
    {
    }
    /// <summary>
    /// Shared by all heroes. The hero formulas read active_skill and buff from here, and the lab
    /// block reads active_skill.npc_auto_speed.
    /// </summary>
    [System.Serializable]
    public class PublicData
    {
        public ActiveSkillData active_skill = new ActiveSkillData();
        public BuffData buff = new BuffData();
        public LabSkillData lab_skill = new LabSkillData();
    }

    // 모든 수치의 원본
    

    [Header("영웅 데이터")]
    [SerializeField] private CCoreManager.HeroData[] hero_data = new CCoreManager.HeroData[9];

    // MEMO : [DEFINE]
    // 현재 public 수치랑 나중에 생길 패시브 효과는 간단하게 resfreh 메소드로 묶어서 처리했음.
    [Header("활성화 된 수치")]
    [SerializeField] private PublicData public_data = new PublicData();

    /// <summary>
    /// Recomputes stats for heroes in the current preset only; heroes outside it keep whatever
    /// values they had. It makes two passes over the same slots: first the raw component blocks,
    /// then the combined stats, which read those blocks through get_hero_data and
    /// get_passive_skill_data. Buffs are refreshed at the end, after the combine step, so damage()
    /// uses the buff values stored by the previous call. In the one-second loop those values are
    /// one tick old.
    /// </summary>
    public void refresh()
    {
        // get_passive_skill_data looks up the active preset again on its own to find each hero's
        // weapon.
        int preset_number = CDataManager.Instance.user.get_active_preset_number();

        // 패시브 스킬
        foreach (var team_slot in TeamPresetInventory.get_team_preset(preset_number).slots)
        {
            int hero_idx = team_slot.ref_char_idx;
            // Hero indices are 1-based: hero 1 lives in hero_data[0], so a hero index must lie
            // between 1 and the array length.
            int hero_array_idx = hero_idx - 1;
            
            // Looks up the user's hero with this index and converts its level to a damage factor.
            hero_data[hero_array_idx].character.damage              = character_damage(hero_idx);
            
            //1. Weapon
            int weapon_idx = team_slot.equip_items[0].ref_item_idx;
            // The weapon is read with weapon_type 0, which skips the compatibility check. Every
            // weapon stat is taken straight from the item table, or is 0 when the id is not in it.
            hero_data[hero_array_idx].equip_wepaon.damage           = equip_item_damage(weapon_idx);
            hero_data[hero_array_idx].equip_wepaon.range            = equip_item_range(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.ammo             = equip_item_ammo(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.attack_count     = equip_item_attack_count(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.reload_count     = equip_item_reload_count(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.accuracy         = equip_item_accuracy(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.piercing_chance  = equip_item_piercing_chance(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.critical_chance  = equip_item_critical_chance(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.cooltime_down    = equip_item_cooltime_down(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.burn_chance      = equip_item_burn_chance(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.frozen_chance    = equip_item_frozen_chance(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.grenade_count    = equip_item_grenade_count(weapon_idx, 0);
            hero_data[hero_array_idx].equip_wepaon.hp_regen         = equip_item_hp_regen(weapon_idx, 0);
            // Read after the weapon block and passed to the ammo and accessory lookups. Those
            // lookups drop any stat whose item type cannot be added to this weapon type.
            int weapon_type = RefItemList.get_item(weapon_idx).type;    // 무기 종류

            //2. Ammo
            int ammo_idx = team_slot.equip_items[1].ref_item_idx;
            // Damage takes no weapon type, so ammo and accessory damage bonuses apply whatever the
            // weapon is.
            hero_data[hero_array_idx].equip_ammo.damage             = equip_item_damage(ammo_idx);
            hero_data[hero_array_idx].equip_ammo.range              = equip_item_range(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.ammo               = equip_item_ammo(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.attack_count       = equip_item_attack_count(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.reload_count       = equip_item_reload_count(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.accuracy           = equip_item_accuracy(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.piercing_chance    = equip_item_piercing_chance(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.critical_chance    = equip_item_critical_chance(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.cooltime_down      = equip_item_cooltime_down(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.burn_chance        = equip_item_burn_chance(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.frozen_chance      = equip_item_frozen_chance(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.grenade_count      = equip_item_grenade_count(ammo_idx, weapon_type);
            hero_data[hero_array_idx].equip_ammo.hp_regen           = equip_item_hp_regen(ammo_idx, weapon_type);

            //3. Accessory
            int accessory_idx = team_slot.equip_items[2].ref_item_idx;
            hero_data[hero_array_idx].equip_accessory.damage            = equip_item_damage(accessory_idx);
            hero_data[hero_array_idx].equip_accessory.range             = equip_item_range(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.ammo              = equip_item_ammo(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.attack_count      = equip_item_attack_count(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.reload_count      = equip_item_reload_count(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.accuracy          = equip_item_accuracy(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.piercing_chance   = equip_item_piercing_chance(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.critical_chance   = equip_item_critical_chance(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.cooltime_down     = equip_item_cooltime_down(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.burn_chance       = equip_item_burn_chance(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.frozen_chance     = equip_item_frozen_chance(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.grenade_count     = equip_item_grenade_count(accessory_idx, weapon_type);
            hero_data[hero_array_idx].equip_accessory.hp_regen          = equip_item_hp_regen(accessory_idx, weapon_type);
            
            // All three passive types are computed for every hero regardless of weapon;
            // get_passive_skill_data later picks one. Each call scans the whole skill inventory,
            // so filling the three blocks costs 24 scans per hero.
            hero_data[hero_array_idx].passive_skill_A.damage            = passive_damage(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.range             = passive_range(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.ammo              = passive_ammo(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.attack_count      = passive_attack_count(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.reload_count      = passive_reload_count(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.accuracy          = passive_accuracy(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.critical_chance   = passive_critical_chance(hero_idx, SKILL_TYPE.Passive_A_Type);
            hero_data[hero_array_idx].passive_skill_A.cooltime_down     = passive_cooltime_down(hero_idx, SKILL_TYPE.Passive_A_Type);
                                                                    
            hero_data[hero_array_idx].passive_skill_B.damage            = passive_damage(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.range             = passive_range(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.ammo              = passive_ammo(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.attack_count      = passive_attack_count(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.reload_count      = passive_reload_count(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.accuracy          = passive_accuracy(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.critical_chance   = passive_critical_chance(hero_idx, SKILL_TYPE.Passive_B_Type);
            hero_data[hero_array_idx].passive_skill_B.cooltime_down     = passive_cooltime_down(hero_idx, SKILL_TYPE.Passive_B_Type);

            hero_data[hero_array_idx].passive_skill_C.damage            = passive_damage(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.range             = passive_range(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.ammo              = passive_ammo(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.attack_count      = passive_attack_count(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.reload_count      = passive_reload_count(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.accuracy          = passive_accuracy(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.critical_chance   = passive_critical_chance(hero_idx, SKILL_TYPE.Passive_C_Type);
            hero_data[hero_array_idx].passive_skill_C.cooltime_down     = passive_cooltime_down(hero_idx, SKILL_TYPE.Passive_C_Type);
            
        }

        //! 영웅 캐릭터 능력치 적용.
        foreach (var team_slot in TeamPresetInventory.get_team_preset(preset_number).slots)
        {
            // Second pass: combines the blocks filled above into the final stats used in battle.
            int hero_idx = team_slot.ref_char_idx;
            int hero_array_idx = hero_idx - 1;

            // Each combine method reads this hero's blocks. damage, reload_count and
            // critical_chance also read the team-wide values in public_data; see those methods for
            // the formulas.
            hero_data[hero_array_idx].damage = damage(hero_idx);
            hero_data[hero_array_idx].range = range(hero_idx);
            hero_data[hero_array_idx].ammo = ammo(hero_idx);
            hero_data[hero_array_idx].attack_count = attack_count(hero_idx);
            hero_data[hero_array_idx].reload_count = reload_count(hero_idx);
            hero_data[hero_array_idx].accuracy = accuracy(hero_idx);
            hero_data[hero_array_idx].piercing_chance = piercing_chance(hero_idx);
            hero_data[hero_array_idx].critical_chance = critical_chance(hero_idx);
            hero_data[hero_array_idx].cooltime_down = cooltime_down(hero_idx);
            hero_data[hero_array_idx].burn_chance = burn_chance(hero_idx);
            hero_data[hero_array_idx].frozen_chance = frozen_chance(hero_idx);
            hero_data[hero_array_idx].grenade_count = grenade_count(hero_idx);
            hero_data[hero_array_idx].hp_regen = hp_regen(hero_idx);

            // Uses only public_data, so every hero gets the same value.
            hero_data[hero_array_idx].npc_auto_speed = npc_auto_speed();
        }

        // Buffs are looked up by name in the user's buff inventory. Each returns 0 when buffs are
        // off, or when the buff is missing or expired.
        public_data.buff.damage        = update_buff("damage");
        public_data.buff.gold_chance   = update_buff("gold_chance");
        public_data.buff.item_chance   = update_buff("item_chance");

        // The two switches are stored as floats in the buff inventory and become true only at
        // exactly 1.
        public_data.buff.auto_attack   = update_buff("auto_attack") == 1f ? true : false;
        public_data.buff.mp_unlimited  = update_buff("mp_unlimited") == 1f ? true : false;

        // Runs on every refresh, so while unlimited mana is on, mana spent between ticks is topped
        // up with max_mana through CWall.mp_regen at the next tick.
        if(public_data.buff.mp_unlimited && CWall.get_mana_percent() < 1f )
            CWall.mp_regen(CWall.max_mana);

        // Listeners are notified on every refresh, not only when mana changed. The null check
        // skips invoking the event when it has no subscribers.
        if( CWallManager.OnRefreshWallMana != null )
            CWallManager.OnRefreshWallMana();
    }

    //! HERO SKILL
    public IEnumerator refresh_public_data_active_skill()
    {
        //! refresh를 한 후에 이 함수를 호출해줘야함.
        yield return new WaitForEndOfFrame();
        // Waits until the end of the frame, then rewrites every active skill field. The values
        // reach hero stats only on the next refresh. refresh_public_data_lab_skill reads
        // npc_auto_speed from here, so start this coroutine first when both are needed. update's
        // StopAllCoroutines also cancels it if it is still waiting.
        public_data.active_skill.damage            = update_active_skill(ACTIVE_SKILL.IncreasedDamage);
        public_data.active_skill.reload_count      = update_active_skill(ACTIVE_SKILL.IncreasedReloadSpeed);
        public_data.active_skill.critical_chance   = update_active_skill(ACTIVE_SKILL.IncreasedCriticalChance);
        // StrengthBarrier's value is stored as hp_regen, and IncreasedNPCAttackSpeed's as
        // npc_auto_speed. The enum values also serve as the skill indices looked up in
        // update_active_skill.
        public_data.active_skill.hp_regen          = update_active_skill(ACTIVE_SKILL.StrengthBarrier);
        public_data.active_skill.gold_chance       = update_active_skill(ACTIVE_SKILL.IncreasedGoldChance);
        public_data.active_skill.npc_auto_speed    = update_active_skill(ACTIVE_SKILL.IncreasedNPCAttackSpeed);
    }

    //! HERO SKILL
    public IEnumerator refresh_public_data_buff()
    {
        // Only waits one frame and changes no data; buff values are rewritten inside refresh
        // instead.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// All fields are written before the first yield, so the values are set as soon as
    /// StartCoroutine begins running this. The trailing wait only delays completion.
    /// </summary>
    public IEnumerator refresh_public_data_lab_skill()
    {
        // 해금 확인
        public_data.lab_skill.cold_sleep            = (update_lab_skill_system(RefLaboratory.COLD_SLEEP) > 0f ? true : false);

        // 수치 계산      // 연구소 2002 공식
        // 1 초당 공격 횟수, Wall 에서 최종 계산
        public_data.lab_skill.auto_attack           = (1f / ((2f + update_lab_skill_system(2002)) * (1f + public_data.active_skill.npc_auto_speed)));
        // Each passive field is the laboratory table value times the user's level for that
        // upgrade, or 0 if it has not been researched; for example, value 0.05 at level 4 gives
        // 0.2.
        public_data.lab_skill.zombie_damage         = update_lab_skill_passive(3001);
        public_data.lab_skill.zombie_health         = update_lab_skill_passive(3002);
        public_data.lab_skill.golden_zombie_chance  = update_lab_skill_passive(3003);
        public_data.lab_skill.hero_upgrade_cost     = update_lab_skill_passive(3004);
        // Example: lab 3005 value 0.1 at level 5 gives 0.5, so mp_regen = 60 / 1.5 = 40.
        public_data.lab_skill.mp_regen              = 60f / (1f + update_lab_skill_passive(3005));
        public_data.lab_skill.mana_after_each_kill  = update_lab_skill_passive(3006);

        yield return new WaitForEndOfFrame();
    }


    //! 저장해뒀던 코루틴 다 종료.
    //! 계산 루틴과 타임 카운트 루틴을 1초 간격으로 시작
    public void update()
    {
        // Stops every coroutine this component started, including any refresh_public_data_*
        // coroutine still pending. Calling update again therefore never leaves two copies of the
        // loops running.
        StopAllCoroutines();
        // StartCoroutine runs refresh synchronously up to its first wait, so hero stats are
        // current when update returns.
        StartCoroutine(routine_update(1f));
        //! 타입 카운트 
        StartCoroutine(routine_update_time_count(1f));
    }

    //! 그냥 계산 시간에 맞춰서 처리
    private IEnumerator routine_update(float interval)
    {
        // Runs refresh right away and then every interval seconds, until StopAllCoroutines stops
        // it or the object is deactivated or destroyed.
        while (true)
        {
            refresh();
            yield return new WaitForSeconds(interval);
        }
    }

    //! 수리중, 버프 타임 등의 남은 시간 감소
    private IEnumerator routine_update_time_count(float interval)
    {
        // Each tick subtracts one from every running timer, so the timers count whole seconds only
        // while interval is 1, which is what update passes.
        while (true)
        {
            //유저의 모든 아이템에 대해
            //현재 수리중인 아이템의
            //남은 수리시간 감소                                  
            //ADTime감소
            foreach (Item item in CDataManager.Instance.user.items.elements)
            {
                // Only items in REPAIR state are counted down. Both the repair time and the ad
                // time stay frozen for items in any other state.
                if (item.state != Item.ITEM_STATE.REPAIR) continue;

                // Decrements only while the value is positive, so a timer that reaches 0 stays
                // there.
                if (item.repair_remain_time > 0)
                    item.repair_remain_time--;

                if (item.remain_ad_time > 0)
                {
                    item.remain_ad_time--;
                }
            }
            foreach (BuffSkill skill in CDataManager.Instance.user.buffskill_inven.skills)
            {
                // Buffs with no time left are skipped; the others lose one per tick.
                if (skill.apply_remain_time <= 0) continue;
                skill.apply_remain_time -= 1;
            }

            // The buff panel is redrawn on every tick after the countdown, so the times it shows
            // match the values just decremented.
            CUIManager.Instance.get_component<CMain>().update_buffskill_info();

            // The free-gold wait counts down on the same tick and stops at 0.
            if (CGameManager.Instance.remain_freegold_time > 0)
            {
                CGameManager.Instance.remain_freegold_time -= 1;
            }

            // The wait comes after the work, so the first countdown happens as soon as update
            // starts the loop.
            yield return new WaitForSeconds(interval);
        }
    }

    //! getter...
    //******************************************************//
    
    public HeroData     get_hero_data(int hero_idx) { return hero_data[hero_idx - 1]; }
    /// <summary>
    /// get_hero_data maps a 1-based hero index to its array slot. It and get_public_data return the
    /// live class instances, so callers see later refresh writes.
    /// </summary>
    public PublicData   get_public_data()      { return public_data; }
    //******************************************************//
    
    private SkillData get_active_skill_data(int hero_idx)
    {
        SkillData skill_data = null;

        return skill_data;
    }

    //! 실제로 쓰는 call 해서 쓰는 module 들
    private SkillData get_passive_skill_data(int hero_idx)
    {
        // Picks which of the hero's three passive blocks feeds the final stats: weapon types
        // 101–103 select A, 104–106 select B, 107–109 select C, and any other type returns null.
        // The weapon is found again from the active preset slot whose ref_char_idx equals
        // hero_idx.
        SkillData skill_data = null;

        //! 스킬은 영웅의 장비 레벨 종류에 따라서 (무기 장비가)
        int weapon_idx = TeamPresetInventory.get_team_preset(CDataManager.Instance.user.get_active_preset_number()).slots.Find(x => x.ref_char_idx == hero_idx).equip_items[0].ref_item_idx;
        int weapon_type = RefItemList.get_item(weapon_idx).type;

        if (weapon_type == 101 || weapon_type == 102 || weapon_type == 103)
            skill_data = hero_data[hero_idx - 1].passive_skill_A;
        else if (weapon_type == 104 || weapon_type == 105 || weapon_type == 106)
            skill_data = hero_data[hero_idx - 1].passive_skill_B;
        else if (weapon_type == 107 || weapon_type == 108 || weapon_type == 109)
            skill_data = hero_data[hero_idx - 1].passive_skill_C;

        // Returns the live block stored in hero_data, not a copy.
        return skill_data;
    }

    //!---------------------------------------------------------------------------

    private double damage(int hero_idx)
    {
        // Worked example: character 10, weapon 100, ammo 0.2 and accessory 0.1 give equip = 100 ×
        // 1.2 × 1.1 = 132. A passive of 0.15 with no active skill or buff then gives 10 × 132 ×
        // 1.15 = 1518.
        double result = 0f;

        HeroData hero_data = get_hero_data(hero_idx);
        PublicData public_data = get_public_data();

        double character_damage = hero_data.character.damage;     // 계수
        // Weapon damage is the base. The ammo and accessory damage values are fractional bonuses
        // multiplied in separately, so two +10% bonuses give ×1.21, not ×1.2.
        float equip_damage = hero_data.equip_wepaon.damage * (1 + hero_data.equip_ammo.damage) * (1 + hero_data.equip_accessory.damage);
        float passive_damage = get_passive_skill_data(hero_idx).damage;   //! <- 패시브 스킬
        float public_damage = public_data.active_skill.damage;  //! <- 액티브 스킬
        float buff_damage = public_data.buff.damage;  //! <- 버프 스킬

        // The passive, active-skill and buff bonuses also compound as separate (1 + x) factors on
        // top of the equipment product.
        result = character_damage * equip_damage * (1 + passive_damage) * (1 + public_damage) * (1 + buff_damage);

        return result;
    }
    private float range(int hero_idx)
    {
        // Flat sum of the weapon, ammo, accessory and passive range values, with no bound; for
        // example 10 + 2 + 1 + 0.5 = 13.5.
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_range = hero_data.equip_wepaon.range;
        float equip_ammo_range = hero_data.equip_ammo.range;
        float equip_acc_range = hero_data.equip_accessory.range;
        float passive_range = get_passive_skill_data(hero_idx).range;


        result = equip_range + (equip_ammo_range + equip_acc_range + passive_range);
        return result;
    }
    private float ammo(int hero_idx)
    {
        // Weapon magazine times (1 + the summed fractions); for example 30 × (1 + 0.2 + 0.1 + 0) =
        // 39. The result is not rounded, so callers get a float.
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_ammo = hero_data.equip_wepaon.ammo;
        float equip_ammo_ammo = hero_data.equip_ammo.ammo;
        float equip_acc_ammo = hero_data.equip_accessory.ammo;
        float passive_ammo = get_passive_skill_data(hero_idx).ammo;

        result = equip_ammo * (1 + equip_ammo_ammo + equip_acc_ammo + passive_ammo);
        return result;
    }
    private float accuracy(int hero_idx)
    {
        // Example: 5 - (1 + 0.5 + 2) = 1.5. Larger bonuses would push the result below zero, which
        // the clamp below holds at 0.
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_accuracy = hero_data.equip_wepaon.accuracy;
        float equip_ammo_accuracy = hero_data.equip_ammo.accuracy;
        float equip_acc_accuracy = hero_data.equip_accessory.accuracy;
        float passive_accuracy = get_passive_skill_data(hero_idx).accuracy;

        //! 정확도는 낮을수록 증가 //! 정확도가 낮을수록 탄퍼짐이 감소

        result = equip_accuracy - (equip_ammo_accuracy + equip_acc_accuracy + passive_accuracy);

        result = Mathf.Max(result, 0);

        return result;
    }
    private float reload_count(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);
        PublicData public_data = get_public_data();

        float equip_reload_count = hero_data.equip_wepaon.reload_count;
        float equip_ammo_reload_count = hero_data.equip_ammo.reload_count;
        float equip_acc_reload_count = hero_data.equip_accessory.reload_count;
        float passive_reload_count = get_passive_skill_data(hero_idx).reload_count;
        float public_reload_count = public_data.active_skill.reload_count;

        //! 감소량
        result = equip_reload_count * (1 - (equip_ammo_reload_count + equip_acc_reload_count + (passive_reload_count + public_reload_count)));

        // Example: weapon 2.0 with ammo 0.1, accessory 0.1, passive 0.05 and active 0.25 gives 2.0
        // × (1 - 0.5) = 1.0. Once the fractions reach 1 the product would turn negative, which the
        // clamp holds at 0.
        result = Mathf.Max(result, 0);
        return result;
    }
    private float attack_count(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_attack_count = hero_data.equip_wepaon.attack_count;
        float equip_ammo_attack_count = hero_data.equip_ammo.attack_count;
        float equip_acc_attack_count = hero_data.equip_accessory.attack_count;
        float passive_attack_count = get_passive_skill_data(hero_idx).attack_count;

        //! 연사도
        //! 600 = 1
        //! 300 = 1/2  600 = 2(발 / 1초)
        //! 150 = 1/4  600 = 4(발 / 1초)

        //! 300 * 2 = 600!
        //! 150 * 2 = 300!
        //! 75 * 2 = 150!

        result = equip_attack_count * (1 - (equip_ammo_attack_count + equip_acc_attack_count + passive_attack_count ));
        // Example: 600 × (1 - (0.3 + 0.2 + 0)) = 300. Fractions summing to 1 or more would give 0
        // or less, so the result is held at 1.
        result = Mathf.Max(result, 1);

        return result;
    }
    /// <summary>
    /// Plain sum of the three equipment values with no cap at 1; for example 0.1 + 0.05 + 0 = 0.15.
    /// </summary>
    private float piercing_chance(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);
        PublicData public_data = get_public_data();

        float equip_piercing_chance = hero_data.equip_wepaon.piercing_chance;
        float equip_ammo_piercing_chance = hero_data.equip_ammo.piercing_chance;
        float equip_acc_piercing_chance = hero_data.equip_accessory.piercing_chance;
        //! 스킬에 없음 - 즉 기본 효과

        result = equip_piercing_chance + (equip_ammo_piercing_chance + equip_acc_piercing_chance);

        return result;
    }
    private float critical_chance(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);
        PublicData public_data = get_public_data();

        float equip_critical_chance = hero_data.equip_wepaon.critical_chance;
        float equip_ammo_critical_chance = hero_data.equip_ammo.critical_chance;
        float equip_acc_critical_chance = hero_data.equip_accessory.critical_chance;
        float passive_critical_chance = get_passive_skill_data(hero_idx).critical_chance;
        float public_critical_chance = public_data.active_skill.critical_chance;

        // Sum of the equipment, passive and active-skill chances, with no cap; for example 0.1 +
        // 0.05 + 0.05 + 0.1 = 0.3.
        result = equip_critical_chance + (equip_ammo_critical_chance + equip_acc_critical_chance + (passive_critical_chance + public_critical_chance));

        return result;
    }
    private float cooltime_down(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_cooltime_down = hero_data.equip_wepaon.cooltime_down;
        float equip_ammo_cooltime_down = hero_data.equip_ammo.cooltime_down;
        float equip_acc_cooltime_down = hero_data.equip_accessory.cooltime_down;
        float passive_cooltime_down = get_passive_skill_data(hero_idx).cooltime_down;

        // Includes the passive value but has no active-skill or buff term.
        result = equip_cooltime_down + equip_ammo_cooltime_down + equip_acc_cooltime_down + passive_cooltime_down;

        return result;
    }
    private float burn_chance(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_burn_chance = hero_data.equip_wepaon.burn_chance;
        float equip_ammo_burn_chance = hero_data.equip_ammo.burn_chance;
        float equip_acc_burn_chance = hero_data.equip_accessory.burn_chance;
        //! 스킬에 없음 - 즉 기본 효과

        result = equip_burn_chance + (equip_ammo_burn_chance + equip_acc_burn_chance);

        return result;
    }
    private float frozen_chance(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_frozen_chance = hero_data.equip_wepaon.frozen_chance;
        float equip_ammo_frozen_chance = hero_data.equip_ammo.frozen_chance;
        float equip_acc_frozen_chance = hero_data.equip_accessory.frozen_chance;

        result = equip_frozen_chance + (equip_ammo_frozen_chance + equip_acc_frozen_chance);

        return result;
    }
    /// <summary>
    /// Like burn_chance and frozen_chance above, this is a plain equipment sum; filtered ammo and
    /// accessory items contribute 0.
    /// </summary>
    private float grenade_count(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_grenade_count = hero_data.equip_wepaon.grenade_count;
        float equip_ammo_grenade_count = hero_data.equip_ammo.grenade_count;
        float equip_acc_grenade_count = hero_data.equip_accessory.grenade_count;

        result = equip_grenade_count + (equip_ammo_grenade_count + equip_acc_grenade_count);

        return result;
    }
    private float hp_regen(int hero_idx)
    {
        float result = 0f;
        HeroData hero_data = get_hero_data(hero_idx);

        float equip_hp_regen = hero_data.equip_wepaon.hp_regen;
        float equip_ammo_hp_regen = hero_data.equip_ammo.hp_regen;
        float equip_acc_hp_regen = hero_data.equip_accessory.hp_regen;
        //! 스킬에 없음.

        result = equip_hp_regen + equip_ammo_hp_regen + equip_acc_hp_regen;

        // Equipment sum only; the StrengthBarrier value stored in
        // public_data.active_skill.hp_regen is not added here.
        return result;
    }
    private float npc_auto_speed()
    {
        float result = 0f;

        //초당 공격속도
        PublicData data = get_public_data();
        // Example: with no active bonus, 1 / (2 × 1) = 0.5; with a 0.25 bonus, 1 / 2.5 = 0.4. The
        // laboratory auto_attack formula uses the same base 2 and also adds the lab 2002 value.
        result = 1f / (2f * (1 + data.active_skill.npc_auto_speed ));
        
        return result;
    }

    //****************** EXTERN *********************//
    #region 영웅의 능력치에 영향을 주는 스킬 종류(PASSIVE_A, PASSIVE_B, PASSIVE_C, ACTIVE_A)

    private double character_damage(int hero_idx)
    {
        double result = 0f;
        // Finds the user's hero record for this index and passes its level to
        // CCoreSettings.get_hero_damage.
        result = CCoreSettings.get_hero_damage
        (
             CDataManager.Instance.user.heroes.find(x => x.ref_char_idx == hero_idx).level
        );
        return result;
    }
    private float equip_item_damage(int ref_item_idx)
    {
        // Builds damage from the table's base damage and the user's own copy of the item. An
        // unknown id gives a base of 0, and an item the user does not own is treated as NORMAL
        // state at level 0. CCoreSettings.get_item_damage then applies the state and level.
        float result = 0f;

        //장착 안할 경우 기본
        Item.ITEM_STATE item_state = Item.ITEM_STATE.NORMAL;
        float default_damage = 0f;
        int   item_level = 0;

        if (RefItemList.contains_key(ref_item_idx))
            default_damage = RefItemList.get_item(ref_item_idx).damage;

        // exists and then find scan the item list twice; the first owned item with this reference
        // id supplies the state and level.
        if (CDataManager.Instance.user.items.exists(x => x.ref_item_idx == ref_item_idx) == true)
        {
            var user_item = CDataManager.Instance.user.items.find(x => x.ref_item_idx == ref_item_idx);
            item_state = user_item.state;
            item_level = user_item.level;
        }

        result = CCoreSettings.get_item_damage
        (
              item_state     //아이템 상태(수리중, 장착 안할경우)
            , default_damage     //기본 데미지(레벨 1일 때 데미지 설정돼있음)
            , item_level          //아이템 레벨
        );

        return result;
    }
    /// <summary>
    /// Shared pattern for every equip_item_* stat lookup below. With weapon_type 0 (the weapon
    /// itself) the table value is returned as is. Otherwise the value counts only if the item's
    /// type option says it can be added to that weapon type, and is 0 if not. Ids missing from the
    /// table give 0.
    /// </summary>
    private float equip_item_range(int ref_item_idx, int weapon_type = 0)
    {
        //최대 사거리 = 장비에 설정되있는 수치
        //수치없을 경우 0

        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            // The type option is looked up by the ammo or accessory item's own type, and asked
            // about the equipped weapon's type.
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).range : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).range;

        return 0f;
    }
    private float equip_item_ammo(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).ammo : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).ammo;

        return 0f;
    }
    private float equip_item_attack_count(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).attack_count : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).attack_count;

        return 0f;
    }
    private float equip_item_reload_count(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).reload_count : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).reload_count;

        return 0f;
    }
    private float equip_item_accuracy(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).accuracy : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).accuracy;

        return 0f;
    }
    private float equip_item_piercing_chance(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).piercing_chance : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).piercing_chance;

        return 0f;
    }
    private float equip_item_critical_chance(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).critical_chance : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).critical_chance;

        return 0f;
    }
    private float equip_item_cooltime_down(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).cooltime_down : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).cooltime_down;

        return 0f;
    }
    private float equip_item_burn_chance(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).burn_chance : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).burn_chance;

        return 0f;
    }
    private float equip_item_frozen_chance(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).frozen_chance : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).frozen_chance;

        return 0f;
    }
    private float equip_item_grenade_count(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).grenade_count : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).grenade_count;

        return 0f;
    }
    private float equip_item_hp_regen(int ref_item_idx, int weapon_type = 0)
    {
        if (weapon_type != 0 && RefItemList.contains_key(ref_item_idx))
        {
            int item_type = RefItemList.get_item(ref_item_idx).type;
            return RefItemTypeOption.get_item_type_option(item_type).can_add(weapon_type) ? RefItemList.get_item(ref_item_idx).hp_regen : 0;
        }
        else if (RefItemList.contains_key(ref_item_idx))
            return RefItemList.get_item(ref_item_idx).hp_regen;

        return 0f;
    }

    //Data_CSV에서 가져온 Skill에 대해
    private float passive_damage(int hero_idx, SKILL_TYPE skill_type)
    {
        // Sums over every skill the user has assigned to this hero whose table type matches, so
        // several matching skills add up. Level 1 gives the table value, and each further level
        // adds it again.
        float result = 0f;
        //특정 영웅에게 설정돼있는, 공격력 데미지 증가형 스킬 가져옴
        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            //설정되있는 영웅의 스킬만 가져옴
            if (item.ref_char_idx != hero_idx) continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);

            //Data_CSV에서 가져온 Skill = *Skill.cs refer이 일치하면
            if (refer_skill.skill_type == (int)skill_type)
            {
                //가져온 스킬 공격력에 스킬 레벨 적용한 다음 
                float passive_vale = (1f * refer_skill.damage) * (1 + (item.level - 1));
                // (1 + (level - 1)) equals level, so a table damage of 0.05 at level 3 adds 0.15,
                // and level 0 adds nothing.
                result += passive_vale;
            }
        }

        return result;
    }
    private float passive_range(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                // Same scan as passive_damage; each passive_* method below differs only in which
                // table field it scales.
                float passive_vale = (1f * refer_skill.range) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }

        return result;
    }
    private float passive_ammo(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                float passive_vale = (1f * refer_skill.ammo) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }
        
        return result;
    }
    private float passive_attack_count(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                float passive_vale = (1f * refer_skill.attack_count) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }

        return result;
    }
    private float passive_reload_count(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                float passive_vale = (1f * refer_skill.reload_count) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }

        return result;
    }
    private float passive_accuracy(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                float passive_vale = (1f * refer_skill.accuracy) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }

        return result;
    }
    private float passive_critical_chance(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                float passive_vale = (1f * refer_skill.critical_chance) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }

        return result;
    }
    private float passive_cooltime_down(int hero_idx, SKILL_TYPE skill_type)
    {
        float result = 0f;

        foreach (var item in CDataManager.Instance.user.skill_inven.skills)
        {
            if (item.ref_char_idx != hero_idx)
                continue;

            RefSkillList refer_skill = RefSkillList.get_skill(item.ref_skill_idx);
            if (refer_skill.skill_type == (int)skill_type)
            {
                float passive_vale = (1f * refer_skill.cooltime_down) * (1 + (item.level - 1));
                result += passive_vale;
            }
        }

        return result;
    }
    #endregion

    //! 스킬 Use 관련
    private float update_active_skill(ACTIVE_SKILL skill_type)
    {
        // Returns the active skill's strength while it is running, or at any time for type
        // Active_C skills; otherwise it returns 0. The value is scaled by the user's skill level,
        // which defaults to 1 when the user has no such skill.
        float result = 0;
        int skill_type_idx = (int)skill_type;

        // The enum value serves as the skill index for both the game's active skill list and the
        // user's skill inventory.
        ActiveSkill active_skill = CGameManager.Instance.skill_manager.find_in_active_skill_by_skill_idx(skill_type_idx);
        if (active_skill.is_duration() || active_skill.ref_skill.skill_type == (int)SKILL_TYPE.Active_C)
        {
            float own_value = active_skill.buff_value;     //10% < CSV 상 명시돼 있는 수치
            Skill user_skill = CDataManager.Instance.user.skill_inven.find_in_active_skill(skill_type_idx);
            int level = user_skill != null ? user_skill.level : 1;

            // CCoreSettings.get_skill_value turns the table buff_value and the level into the
            // final value.
            result = CCoreSettings.get_skill_value(own_value, level);
        }

        return result;
    }
    private float update_buff(string buff_type)
    {
        // Global off switch: with buffs disabled every buff type reads 0, which also turns
        // auto_attack and mp_unlimited off in refresh.
        if(false == CGameManager.Instance.is_buff_on() )
            return 0;

        float result = 0;

        BuffSkill buff_skill = CDataManager.Instance.user.buffskill_inven.find(buff_type);
        // A missing or expired buff gives 0; an active one gives its buff_value, not scaled by any
        // level.
        if (buff_skill != null && buff_skill.is_duration())
            result = buff_skill.buff_value;

        return result;
    }
    /// <summary>
    /// Only COLD_SLEEP and laboratory 2002 produce a value here (table value_amount × user level);
    /// other ids and unresearched entries return 0. The table is indexed with the id before the
    /// user check, so the id must be valid for CTableManager.Instance.laboratory.
    /// </summary>
    private float update_lab_skill_system(int ref_laboratory_idx)
    {
        float result = 0;
        RefLaboratory refer_laboratory = CTableManager.Instance.laboratory[ref_laboratory_idx];
        LabSkill user_laboratory = CDataManager.Instance.user.lab_skill_inventory.find(ref_laboratory_idx);

        if (user_laboratory != null)
        {
            if (ref_laboratory_idx == RefLaboratory.COLD_SLEEP)
            {
                // For cold sleep the product feeds only a greater-than-zero unlock check in
                // refresh_public_data_lab_skill, so any researched level with a positive
                // value_amount unlocks it.
                result = refer_laboratory.value_amount * user_laboratory.level;//! value 는 지속시간임..
            }
            else if (ref_laboratory_idx == 2002)
            {
                // For 2002 the product is added to the base 2 in the auto_attack formula. For
                // example, value 0.5 at level 2 gives 1, so with no active bonus auto_attack = 1 /
                // 3.
                result = refer_laboratory.value_amount * user_laboratory.level;
            }
        }
        return result;
    }
    /// <summary>
    /// Applies the same value × level rule to any id, with no id filter, and returns 0 when the
    /// user has not researched it.
    /// </summary>
    private float update_lab_skill_passive(int ref_laboratory_idx)
    {
        //연구소 패시브 스킬 수치 = 기본 수치 * 레벨

        float result = 0;
        // Indexed before the user check, so the id must also be valid for the laboratory table.
        RefLaboratory refer_laboratory = CTableManager.Instance.laboratory[ref_laboratory_idx];

        LabSkill user_laboratory = CDataManager.Instance.user.lab_skill_inventory.find(ref_laboratory_idx);
        if (user_laboratory != null)
        {
            result = refer_laboratory.value_amount * user_laboratory.level;
        }

        return result;
    }
}
