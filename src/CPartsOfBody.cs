using UnityEngine;

/// <summary>
/// A hit collider on a part of a zombie's body (tagged "Target"). Projectiles send on_damage to the
/// part they touch, and the part hands it to the zombie it belongs to.
/// </summary>
public class CPartsOfBody : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    /// <summary>
    /// The zombie this part belongs to; when the prefab leaves it empty, the zombie at the root of
    /// the part's hierarchy is used.
    /// </summary>
    [SerializeField] private CZombie owner;
    //==========



    //========== [함수 선언부]
    void Awake()
    {
        if (owner == null)
        {
            owner = transform.root.GetComponent<CZombie>();
        }
    }

    /// <summary>
    /// Message from a projectile. A part on the zombie's own object is reached by the message
    /// directly and does not pass it on.
    /// </summary>
    void on_damage(DamageInfo info)
    {
        if (owner != null && owner.gameObject != gameObject)
        {
            owner.on_damage(info);
        }
    }

    /// <summary>
    /// Called when the zombie dies, so the body takes no more shots.
    /// </summary>
    public void turn_off_collider_detection()
    {
        Collider coll = GetComponent<Collider>();
        if (coll != null)
        {
            coll.enabled = false;
        }
    }
    //==========
}
