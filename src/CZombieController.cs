using UnityEngine;

public class CZombieController : MonoBehaviour
{
    [SerializeField]
    private Vector3 move_direction;
    [SerializeField]
    private float move_speed;

    private CHealth health;

    private void Start()
    {
    }

    private void Awake()
    {
        health = gameObject.GetComponent<CHealth>();
        // OnDead belongs to this zombie's own CHealth, so only its own death destroys it.
        health.OnDead += on_dead_callback;
    }

    private void Update()
    {
        transform.Translate(move_direction * move_speed * Time.deltaTime);
    }

    private void on_dead_callback()
    {
        health.OnDead -= on_dead_callback;
        Destroy(gameObject);
    }
}
