using System.Collections;
using UnityEngine;
using GameServer.Models.Account;

/// <summary>
/// The supply drone: it flies in from the side with its box, hovers until the box is opened, drops
/// the box with the reward and flies off the other side.
/// </summary>
public class CDrone : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    [SerializeField] private Vector3 hover_position = new Vector3(0f, 10f, 15f);
    /// <summary>
    /// How far to the side the drone comes from and goes to.
    /// </summary>
    [SerializeField] private float side_distance = 40f;
    [SerializeField] private float fly_time = 2f;

    private CSupplyDroneBox box;
    //==========



    //========== [함수 선언부]
    void Awake()
    {
        box = GetComponentInChildren<CSupplyDroneBox>();
    }

    public void incoming_drone()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        box.initialize();

        StartCoroutine(routine_fly(hover_position + Vector3.left * side_distance, hover_position, false));
    }

    /// <summary>
    /// The box falls with the reward it carries; the drone leaves without it.
    /// </summary>
    public void outgoing_drone(TakeDroneBoxAck data)
    {
        box.drop_drone_box(data);
        leave(false);
    }

    /// <summary>
    /// Leaves with the box still on board; once gone, the manager brings it again at its next
    /// appearance time.
    /// </summary>
    public void cancel()
    {
        leave(true);
    }

    public void hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private void leave(bool hand_back)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        StopAllCoroutines();
        StartCoroutine(routine_fly(transform.position, hover_position + Vector3.right * side_distance, true, hand_back));
    }

    private IEnumerator routine_fly(Vector3 from, Vector3 to, bool hide_at_end, bool hand_back = false)
    {
        float time = 0f;
        while (time < fly_time)
        {
            transform.position = Vector3.Lerp(from, to, time / fly_time);
            yield return null;
            time += Time.deltaTime;
        }
        transform.position = to;

        if (hide_at_end)
        {
            hide();
        }
        if (hand_back)
        {
            CSingletonMonobehaviour<CDroneManager>.Instance.restart_self();
        }
    }
    //==========
}
