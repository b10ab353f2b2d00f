/*
 * A pooled bullet that damages what it hits. On a trigger with a Target-tagged collider, it sends
 * on_damage with its DamageInfo and spawns a pooled hit particle, then either keeps flying after a
 * piercing roll or returns itself to the pool under rsc_key. A Map-tagged collider spawns the
 * other particle and always returns the bullet.
 */
using UnityEngine;

public class CBullet : CProjectile
{
	[SerializeField] private GameObject hit_particle;
	[SerializeField] private GameObject test_hit_particle;

	public override void initialize (DamageInfo info, string rsc_key)
	{
		base.initialize (info, rsc_key);		// 넘겨줄뿐..
	}

	void OnTriggerEnter (Collider coll)
	{
		if (coll.tag == "Target") {
			coll.gameObject.SendMessage ("on_damage", info, SendMessageOptions.DontRequireReceiver);
			GameObject particle = (FastPoolManager.GetPool (RSC.Get (hit_particle.name), true)).FastInstantiate (null);
			particle.transform.position = this.transform.position;
			particle.transform.rotation = this.transform.rotation;

			// On_damage was already sent with the values from before this reduction, so a pierce
			// only weakens the next hit. For example, 100 damage at 0.9 piercing chance becomes 80
			// damage at 0.5.
			if (CCoreSettings.is_piercing (info.piercing_chance))
			{
				info.damage -= info.damage * 0.2f;
				info.piercing_chance -= 0.4f;
				return;
			}

			// Reached only when the pierce roll fails, so a piercing bullet stays alive until it
			// misses a roll or hits the map.
			FastPoolManager.GetPool (RSC.Get (rsc_key), true).FastDestroy (gameObject);
		}

		else if (coll.tag == "Map") {
			GameObject particle = (FastPoolManager.GetPool (RSC.Get (test_hit_particle.name), true)).FastInstantiate (null);
			particle.transform.position = this.transform.position;
			particle.transform.rotation = Quaternion.identity;

			FastPoolManager.GetPool (RSC.Get (rsc_key), true).FastDestroy (gameObject);
		}
	}
}
