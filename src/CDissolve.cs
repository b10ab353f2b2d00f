/*
 * Swaps every target renderer to a shared dissolve material after an optional delay, then raises
 * its _DissolveAmount from 0 at 1/duration per second until it passes 1; with duration 0.5 that
 * takes about half a second. Start must run before turn_on so that length is set.
 */
using System.Collections;
using UnityEngine;

public class CDissolve : MonoBehaviour {

    [SerializeField]
    private float duration = 0.5f;
    [SerializeField]
    private float delay = 0.0f;
    public Material dissove_material;
    public Renderer[] targets;
    int length = 0;

    void Start()
    {
        length = targets.Length;
    }

    public IEnumerator turn_on()
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0, cnt = length; i < cnt; ++i)
        {
            targets[i].material = dissove_material;
        }
        yield return null;

        float amount = 0.0f;
        float calc_duration = 1.0f / duration;
        do
        {
            amount += calc_duration * Time.smoothDeltaTime;
            for (int i = 0, cnt = length; i < cnt; ++i)
            {
                targets[i].material.SetFloat("_DissolveAmount", amount);
            }

            yield return null;
        } while (amount <= 1.0f);
    }
}
