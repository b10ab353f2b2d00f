/*
 * A rocket that detonates once, on its first Target or Map trigger. A Target first gets direct
 * on_damage; then every zombie within explosion_range, ignoring height, is damaged, the camera
 * shakes, and a pooled effect spawns before the rocket returns to its pool.
 */
using UnityEngine;

public class CProjectileRocket : CProjectile
{
	[SerializeField] private GameObject hit_effect;
	[SerializeField, Range(1f, 5f)] private float explosion_range;
	[SerializeField, Range(0f, 10f)] private float explosion_force;

	public void explosion ()
	{
		Vector3 pos = this.transform.position;
		CZombie[] targets = CMonster.OverlapSphereIgnoreY ( pos, this.explosion_range );

		foreach (CZombie zombie in targets)
		{
			// Each zombie gets the same payload, with force_direction pointing from the blast
			// centre toward it.
			this.info.force_direction = zombie.transform.position - pos;
			zombie.gameObject.SendMessage ("on_damage", this.info, SendMessageOptions.DontRequireReceiver);
		}

		// The divisor is at least 4.5, so shakes far down z are weaker; force 9 at z 9 gives 1.
		float shake_weight = Mathf.Max (this.transform.position.z , 4.5f);
		float shake_power = this.explosion_force / shake_weight;
		CCameraShake.Instance.shake ( 0.5f, shake_power, 24 );

		GameObject particle = (FastPoolManager.GetPool (RSC.Get (hit_effect.name), true).FastInstantiate (null));
		particle.transform.position = this.transform.position;
		particle.transform.rotation = Quaternion.identity;
		FastPoolManager.GetPool (RSC.Get (rsc_key), true).FastDestroy (gameObject);
	}

	void OnTriggerEnter (Collider coll)
	{
		if (coll.tag == "Target") {

			// is_hit makes only the first trigger explode, even if several arrive before the pool
			// takes it back.
			if (is_hit) { return; }

			Vector3 pos = this.transform.position;

			// The direct target is also hit by the blast if it lies inside the sphere.
			this.info.force_direction = coll.transform.position - pos;
			coll.gameObject.SendMessage ("on_damage", this.info, SendMessageOptions.DontRequireReceiver);

			this.explosion ();
			is_hit = true;
		}

		else if (coll.tag == "Map") {

			if (is_hit) { return; }

			this.explosion ();
			is_hit = true;
		}
	}

	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (this.transform.position, this.explosion_range);
	}
}
