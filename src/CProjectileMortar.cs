/*
 * A shell that only detonates on Map colliders. Passing through Target colliders does nothing, so
 * all of its damage comes from the area blast, which ignores height and hits every zombie within
 * explosion_range.
 */
using UnityEngine;

public class CProjectileMortar : CProjectile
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
			this.info.force_direction = zombie.transform.position - pos;
			zombie.gameObject.SendMessage ("on_damage", this.info, SendMessageOptions.DontRequireReceiver);
		}

		// The divisor is at least 4.5; for example, force 9 at z 2 gives a shake power of 2.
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
		if (coll.tag == "Map") {

			// Guards against exploding twice if several map colliders trigger before the pool
			// takes the object back.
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
