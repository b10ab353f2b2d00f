using System.Collections;
using UnityEngine;

/// <summary>
/// Pulses the alpha of this object's material between min_alpha and max_alpha, one way per period
/// seconds, for as long as the object lives (CWall_Scifi stops it before its dissolve).
/// </summary>
public class CAlphAnimation : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    [SerializeField] private float min_alpha = 0.3f;
    [SerializeField] private float max_alpha = 1.0f;
    [SerializeField] private float period = 1.0f;
    //==========



    //========== [함수 선언부]
    void Start()
    {
        StartCoroutine(routine_alpha());
    }

    private IEnumerator routine_alpha()
    {
        Material material = GetComponent<Renderer>().material;
        float time = 0f;
        while (true)
        {
            // 0 → 1 → 0 over two periods.
            float cycle = (time / Mathf.Max(period, 0.01f)) % 2f;
            float t = cycle <= 1f ? cycle : 2f - cycle;
            Color color = material.color;
            color.a = min_alpha + (max_alpha - min_alpha) * t;
            material.color = color;

            yield return null;
            time += Time.deltaTime;
        }
    }
    //==========
}
