/*
 * A skill explosion that stays alive after detonating. explosion damages every Target-tagged
 * collider in a full 3D sphere, shakes the camera, and restarts the attached hit_effect. It does
 * not return itself to a pool.
 */
using UnityEngine;

public class CSkillBomb : CProjectile
{
	public GameObject hit_effect;
	[SerializeField, Range(1f, 5f)] private float explosion_range;
	[SerializeField, Range(0f, 10f)] private float explosion_force;

	void Awake ()
	{
		// Hidden at start so the effect only shows once explosion turns it on.
		hit_effect.SetActive(false);
	}

	public void explosion ()
	{
		Vector3 pos = this.transform.position;
		// Unlike the shells, this uses a 3D sphere with a tag filter, so height counts.
		Collider[] targets = Physics.OverlapSphere ( pos, this.explosion_range );

		foreach ( Collider zombie in targets )
		{
			if ( zombie.tag != "Target" ) { continue; }
			this.info.force_direction = zombie.transform.position - pos;
			zombie.gameObject.SendMessage ("on_damage", this.info, SendMessageOptions.DontRequireReceiver);
		}

		float shake_weight = Mathf.Max (this.transform.position.z , 4.5f);
		float shake_power = this.explosion_force / shake_weight;
		CCameraShake.Instance.shake ( 0.5f, shake_power, 24 );

		// Switching it off first makes every explosion restart the effect, even if it is still
		// active.
		hit_effect.SetActive(false);
		hit_effect.SetActive(true);
	}

	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (this.transform.position, this.explosion_range);
	}
}
