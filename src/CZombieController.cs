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
        // OnDead is static and shared by every CHealth, so any death destroys every controller
        // that has subscribed.
        CHealth.OnDead += on_dead_callback;
    }

    private void Update()
    {
        transform.Translate(move_direction * move_speed * Time.deltaTime);
    }

    private void on_dead_callback()
    {
        CHealth.OnDead -= on_dead_callback;
        Destroy(gameObject);
    }
}
