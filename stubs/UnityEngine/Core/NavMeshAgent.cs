// Stand-in for Unity's engine: NavMeshAgent, walking straight on the ground plane to its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        [field: System.NonSerialized] public Vector3 velocity { get; set; } = Vector3.zero;
        [System.NonSerialized] Vector3 destination = Vector3.zero;
        [System.NonSerialized] bool has_path, stopped;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            has_path = true;
            return true;
        }

        public void Stop() => stopped = true;
        public void Resume() => stopped = false;

        // Speeds up or slows down by its acceleration towards its speed along the way, or to rest when stopped.
        internal void move(float dt)
        {
            Vector3 pos = transform.position;
            Vector3 to = new Vector3(destination.x - pos.x, 0f, destination.z - pos.z);
            float distance = to.magnitude;
            Vector3 desired = has_path && !stopped && distance > 1e-4f ? to / distance * speed : Vector3.zero;
            velocity = Vector3.MoveTowards(velocity, desired, acceleration * dt);
            Vector3 step = velocity * dt;
            if (has_path && !stopped && step.magnitude >= distance)
            {
                pos.x = destination.x;
                pos.z = destination.z;
            }
            else pos += step;
            transform.position = pos;
            if (desired.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(desired);
        }
    }
}
