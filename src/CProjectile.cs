/*
 * Base for pooled projectiles. initialize stores the damage payload and the pool key and clears
 * is_hit. set_duration returns the object to the pool named by rsc_key after the given number of
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class CProjectile : MonoBehaviour
{
	/// <summary>
	/// A struct copy, so subclasses that change it only change this projectile's payload.
	/// </summary>
	protected DamageInfo info;
	protected string rsc_key;
	[SerializeField] protected Rigidbody rigid_body;
	protected bool is_hit;

	public virtual void initialize (DamageInfo info, string rsc_key)
	{
		this.info = info;
		this.rsc_key = rsc_key;
		rigid_body.Sleep ();					// 진입하기 전까지 OnCollisionEnter가 발생하지 않도록 콜리젼 발생을 지연시킨다.
		is_hit = false;
	}

	public void set_duration (float duration)
	{
		StartCoroutine (routine_delay_destroy (duration));
	}

	IEnumerator routine_delay_destroy (float duration)
	{
		yield return new WaitForSeconds (duration);
		FastPoolManager.GetPool (RSC.Get (this.rsc_key), true).FastDestroy (gameObject);
	}
}
