/*
 * A value-type damage payload carried by on_damage messages. Each holder has its own copy, so
 * projectiles can change damage, piercing chance or force direction on theirs without touching the
 * sender's.
 */
using UnityEngine;

[System.Serializable]
public struct DamageInfo
{
	public double damage;
	public bool critical;
	public bool burn;
	public bool freeze;
	public int weapon_idx;
	public float piercing_chance;
	public Vector3 force_direction;

	/// <summary>
	/// Damage only: no critical, burn or freeze, weapon 0, no piercing and zero force.
	/// </summary>
	public DamageInfo (double damage) : this (damage, false, false, false, 0, 0f, Vector3.zero) { }

	public DamageInfo (
		double damage,
		bool critical,
		bool burn,
		bool freeze,
		int weapon_idx,
		float piercing_chance,
		Vector3 force_direction
	)
	{
		this.damage = damage;
		this.critical = critical;
		this.burn = burn;
		this.freeze = freeze;
		this.weapon_idx = weapon_idx;
		this.piercing_chance = piercing_chance;
		this.force_direction = force_direction;
	}
}
