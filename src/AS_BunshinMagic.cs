/*
 * Spawns an automatically controlled copy of one hero when the skill turns on, and destroys every
 * copy it spawned once the skill's duration finishes. Awake loads a template prefab once and keeps
 * it inactive. routine_action clones the template next to the hero, gives the clone the hero's
 * table data and current loadout, and records it in cache_effect. routine_clear destroys
 * everything in that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AS_BunshinMagic : ActiveSkill
{
    /// <summary>
    /// Inactive template; each activation clones it, so the template itself never shows in the
    /// scene.
    /// </summary>
    GameObject effect;
    /// <summary>
    /// Every clone spawned since the last clear. A second turn_on before the duration ends adds
    /// another clone, and all of them are destroyed together.
    /// </summary>
    List<GameObject> cache_effect;

    private void Awake()
    {
        ref_hero = RefHero.find(5);
        ref_skill = RefSkillList.get_skill(10102);
        effect = Instantiate(Resources.Load("prefab/hero/hero_5_shadow") as GameObject);
        effect.SetActive(false);
        cache_effect = new List<GameObject>();
    }
    public override void turn_on(bool no_cooltime)
    {
        base.turn_on(no_cooltime);
        Debug.Log("AS_BunshinMagic");
        StartCoroutine(routine_action());
    }

    public override void on_duration_finished()
    {
        base.on_duration_finished();
        StartCoroutine(routine_clear());
    }

    IEnumerator routine_action()
    {
        CCharacter target = CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.get_hero_info(5).character;
        CCharacter clone_character = Instantiate(effect).GetComponent<CCharacter>();
        clone_character.transform.parent = target.transform.parent;
        // The clone becomes a sibling of the hero under the same parent, one unit along local x
        // from that parent's origin.
        clone_character.transform.localPosition = new Vector3(1, 0, 0);
        // Clones of an inactive template start inactive, so the clone must be switched on here.
        clone_character.gameObject.SetActive(true);
        cache_effect.Add(clone_character.gameObject);
        clone_character.initialize(CSingletonMonobehaviour<CTableManager>.Instance.hero[5]);
        int weapon_idx = target.mount_info.weapon_idx;
        int ammo_idx = target.mount_info.ammo_idx;
        int accessory_idx = target.mount_info.accessory_idx;
        // Copies the loadout indices as they are at this moment; later equipment changes on the
        // hero are not passed to the clone.
        clone_character.refresh_equip_items(weapon_idx, ammo_idx, accessory_idx);
        clone_character.input_type = CharacterInputType.Automatic;
        yield return null;
    }

    IEnumerator routine_clear()
    {
        foreach (var iter in cache_effect) { Destroy(iter);}
        cache_effect.Clear();
        yield return null;
    }
}
