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
        health -= damage;
        // OnDead fires on every hit while health stays at or below zero, not only on the first.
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
