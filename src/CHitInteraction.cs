/*
 * Flashes a set of renderers with a hit material for a short time, then restores the materials
 * cached in Start. turn_off stops this component's coroutines and restores the materials at once,
 * so Start must have run before either call.
 */
using System.Collections;
using UnityEngine;

public class CHitInteraction : MonoBehaviour {

    [SerializeField]
    private float duration = 0.05f;
    public Material hit_matarial;
    public Renderer[] targets;
    Material[] orign_materials;
    int length = 0;

    void Start()
    {
        length = targets.Length;
        // Indexed like targets, so each renderer gets back its own material.
        orign_materials = new Material[length];
        for (int i = 0, cnt = length; i < cnt; ++i)
        {
            orign_materials[i] = targets[i].material;
        }
    }

    public IEnumerator turn_on()
    {
        for (int i = 0, cnt = length; i < cnt; ++i)
        {
            targets[i].material = hit_matarial;
        }
        yield return new WaitForSeconds(duration);

        for (int i = 0, cnt = length; i < cnt; ++i)
        {
            targets[i].material = orign_materials[i];
        }
        yield break;
    }

    public void turn_off()
    {
        StopAllCoroutines();

        for (int i = 0, cnt = length; i < cnt; ++i)
        {
            targets[i].material = orign_materials[i];
        }
    }
}
