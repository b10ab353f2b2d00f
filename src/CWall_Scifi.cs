/*
 * Sci-fi variant of the wall that replaces the single hit interaction with a small pool of hit
 * effects placed at the attacker's x position. It also swaps the broken impulse for a dissolve
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CWall_Scifi : CWall
{
    [SerializeField]
    List<GameObject> ef_hit;
    [SerializeField]
    CDissolve dissolve_effect;

    #region Setting
    public override void initialize()
    {
        base.initialize();

        // All pooled hit effects start hidden.
        foreach (GameObject obj in ef_hit)
            obj.SetActive(false);
    }
    #endregion

    #region Damage
    public override void on_damage(double damage, float from_x)
    {
        if (CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT) return;

        health -= damage;
        if (health <= 0)
        {
            health = 0;
            CSingletonMonobehaviour<CGameManager>.Instance.state = GameState.OVER;
        }
        else if (ef_hit.Count > 0)
        {
            StartCoroutine(routine_hit_interaction(from_x));
        }

        if (CWallManager.OnRefreshWallHealth != null)
            CWallManager.OnRefreshWallHealth();
    }
    IEnumerator routine_hit_interaction(float from_x)
    {
        // The first effect is taken out of the list while it shows, so overlapping hits use the
        // next free one. After 0.2 seconds it is hidden and added back at the end.
        var hit = ef_hit[0];
        hit.transform.position = new Vector3(from_x, hit.transform.position.y, hit.transform.position.z);
        hit.SetActive(true);
        
        ef_hit.RemoveAt(0);
        yield return new WaitForSeconds(0.2f);

        hit.SetActive(false);
        ef_hit.Add(hit);
    }
    #endregion
    
    public override void broken()
    {
        Debug.Log("CWall_Scifi - broken");
        orign_object.SetActive(false);
        broken_object.SetActive(true);
        // Stops any running animation on the first dissolve target before the dissolve starts.
        dissolve_effect.targets[0].GetComponent<CAlphAnimation>().StopAllCoroutines();
        StartCoroutine(dissolve_effect.turn_on());
    }
}
