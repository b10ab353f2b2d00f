/*
 * Measures the game time between begin and end; get_clear_time returns the last measured span, or
 * the serialized value before end runs.
 */
using UnityEngine;

public class CBattleClearTimeManager : MonoBehaviour
{
    private float begin_time;

    [SerializeField]
    private float playing_time;

    public void begin()
    {
        begin_time = Time.time;
    }

    public void end()
    {
        playing_time = Time.time - begin_time;
    }

    public float get_clear_time()
    {
        return playing_time;
    }
}
