/*
 * Caches six clip names from the animation table and plays them by ANIMATION_TYPE. Rows 3 to 5 use
 * the weapon's item type as the column; rows 1, 2 and 6 always use column 0. initialize must run
 * before any play or is_playing call, since those read the cache.
 */
using UnityEngine;

public class CCharacterAnimation : MonoBehaviour
{
	[SerializeField] private Animation anim;
	[SerializeField] private string[] cache_clip_name;

	public void initialize (int item_type)
	{
		cache_clip_name = new string[6];						// 캐릭터는 6개의 애니메이션이 존재함
		cache_clip_name[0] = CSingletonMonobehaviour<CTableManager>.Instance.animation [1] [0].clip_name;
		cache_clip_name[1] = CSingletonMonobehaviour<CTableManager>.Instance.animation [2] [0].clip_name;
		cache_clip_name[2] = CSingletonMonobehaviour<CTableManager>.Instance.animation [3] [item_type].clip_name;
		cache_clip_name[3] = CSingletonMonobehaviour<CTableManager>.Instance.animation [4] [item_type].clip_name;
		cache_clip_name[4] = CSingletonMonobehaviour<CTableManager>.Instance.animation [5] [item_type].clip_name;
		cache_clip_name[5] = CSingletonMonobehaviour<CTableManager>.Instance.animation [6] [0].clip_name;
	}

	public bool is_playing (ANIMATION_TYPE type)
	{
		// The enum's byte value is one-based: value 1 reads slot 0 and value 6 reads slot 5.
		int idx = (byte)type - 1;
		return anim.IsPlaying (cache_clip_name[idx]);
	}

	public void play (ANIMATION_TYPE type)
	{
		int idx = (byte)type - 1;
		anim.Play (cache_clip_name[idx]);
	}

	public void play_queued (ANIMATION_TYPE type, QueueMode queue_mode)
	{
		int idx = (byte)type - 1;
		anim.PlayQueued (cache_clip_name[idx], queue_mode);
	}

	/// <summary>
	/// Plays any clip by name and bypasses the cache, so it works before initialize.
	/// </summary>
	public void play (string clip_name)
	{
		anim.Play (clip_name);
	}
}
