/*
 * Shows a stage or wave number in a rank frame, with a caption label chosen by the ranking mode.
 */
using UnityEngine;
using GameServer.Models.Ranking;

public class CRankFrameNormal : MonoBehaviour {

	UILabel label_stage;
	UILabel label_type;

	void Awake()
	{
		label_stage = transform.Find("no").GetComponent<UILabel>();
		label_type = transform.Find("day").GetComponent<UILabel>();
	}

	public void refresh(int stage)
	{
		label_stage.text = stage.ToString();
	}

	public void refresh(string stage)
	{
		label_stage.text = stage;
	}

	/// <summary>
	/// Only the single classic and survival modes set the caption; any other mode leaves the
	/// previous text.
	/// </summary>
	public void refresh_stage_title(RankingDefine.MODE mode)
	{
		if (mode == RankingDefine.MODE.SINGLE_CLASSIC) {
			label_type.text = Localization.Get("label_day_s");
		} else if (mode == RankingDefine.MODE.SURVIVAL) {
			label_type.text = Localization.Get("label_wave_s");
		}
	}
}
