/*
 * Central hub of game events that other code subscribes to with += and fires by invoking the
 * fields. Each event starts as an empty lambda, so calling it with no subscribers does nothing and
 * does not throw a null reference error.
 */
using UnityEngine;

public class CGameEventNotifier
	: CSingletonMonobehaviour<CGameEventNotifier>
{
	/// <summary>
	/// Delegate shapes for zero to three parameters and for five parameters, used as the event
	/// field types below.
	/// </summary>
	public delegate void ParamDelegate();
	public delegate void ParamDelegate<T>				(T a);
	public delegate void ParamDelegate<T, T2>			(T a, T2 b);
	public delegate void ParamDelegate<T, T2, T3>		(T a, T2 b, T3 c);
	public delegate void ParamDelegate<T, T2, T3, T4, T5>(T a, T2 b, T3 c, T4 d, T5 e);

	public  ParamDelegate<int>				on_reach_stage = a => { };

	public  ParamDelegate					on_hero_registered = () => { };

	public  ParamDelegate					on_hero_levelup = () => { };

	public  ParamDelegate					on_boss_killed = () => { };

	public ParamDelegate					on_tap = () => { };

	public ParamDelegate					on_use_skill = () => { };

	public ParamDelegate					on_join_expedition = () => { };

	public ParamDelegate<byte>				on_expedition_grade = a => { };

	/// <summary>
	/// Carries the amount of gold that was collected.
	/// </summary>
	public ParamDelegate<double>			on_collect_gold = a => { };

	public ParamDelegate					on_collect_item = () => { };

	public ParamDelegate					on_upgrade_item = () => { };

	public ParamDelegate					on_get_supply_box = () => { };

	public ParamDelegate					on_refresh_survival_ticket = () => { };

	public ParamDelegate					on_refresh_achievement_count = () => { };

	public ParamDelegate					on_open_skill_info = () => { };

	public ParamDelegate					on_switch_team_member = () => { };

	public ParamDelegate					on_repair_item = () => { };

	public ParamDelegate					on_disassemble_item = () => { };
}
