using UnityEngine;

/// <summary>
/// Simple health holder; the inspector value is taken as the maximum.
/// </summary>
public class CHealth : MonoBehaviour
{
    public delegate void DeadDelegate();
    public DeadDelegate OnDead;

    [SerializeField]
    private float health;

    private float max_health;

    private void Awake()
    {
        max_health = health;
    }
    
    public void on_damage(float damage)
    {
        // OnDead fires once, on the hit that takes health to zero; later hits do nothing.
        if (health <= 0.0f)
            return;

        health -= damage;
        if (health <= 0.0f)
        {
            health = 0.0f;
            Debug.Log("dead");
            if (OnDead != null)
            {
                OnDead();
            }
        }
    }
}
