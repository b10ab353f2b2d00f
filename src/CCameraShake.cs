using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on around its resting local position: strength is the largest offset,
/// vibrato the number of moves per second, and the offset fades out over the duration.
/// </summary>
public class CCameraShake : CSingletonMonobehaviour<CCameraShake>
{
    //========== [멤버 변수 선언부]
    private Vector3 origin_position;
    private bool is_shaking;
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// The light shake of a boss hitting the wall.
    /// </summary>
    public void shake()
    {
        shake(0.3f, 0.3f, 20);
    }

    /// <summary>
    /// A new shake replaces one that is still running, from the same resting position.
    /// </summary>
    public void shake(float duration, float strength, int vibrato)
    {
        if (is_shaking)
        {
            StopAllCoroutines();
            transform.localPosition = origin_position;
        }
        StartCoroutine(routine_shake(duration, strength, vibrato));
    }

    private IEnumerator routine_shake(float duration, float strength, int vibrato)
    {
        is_shaking = true;
        origin_position = transform.localPosition;

        float interval = 1f / Mathf.Max(vibrato, 1);
        float elapsed = 0f;
        while (elapsed < duration)
        {
            float power = strength * (1f - elapsed / duration);
            transform.localPosition = origin_position + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f);

            yield return new WaitForSeconds(interval);
            elapsed += interval;
        }

        transform.localPosition = origin_position;
        is_shaking = false;
    }
    //==========
}
