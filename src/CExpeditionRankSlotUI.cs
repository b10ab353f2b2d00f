/*
 * Draws one player row of the expedition ranking: rank, country flag, grade icon, nickname and
 * score. set_back_color sets the row's background alpha, and set_owner_color can then replace the
 * whole background color to mark the local player's row.
 */
using GameServer.Models.Ranking;
using UnityEngine;

public class CExpeditionRankSlotUI : MonoBehaviour
{
	private UILabel label_rank;

	private UISprite sprite_flag;

	private UISprite sprite_grade;

	private UILabel label_name;

	private UILabel label_stage;

	private UISprite sprite_back;

	private void Awake()
	{
		this.label_rank = base.transform.Find("rank").GetComponent<UILabel>();
		this.sprite_flag = base.transform.Find("flag").GetComponent<UISprite>();
		this.sprite_grade = base.transform.Find("grade").GetComponent<UISprite>();
		this.label_name = base.transform.Find("name").GetComponent<UILabel>();
		this.label_stage = base.transform.Find("no").GetComponent<UILabel>();
		this.sprite_back = base.transform.Find("back").GetComponent<UISprite>();
	}

	public void refresh(UserRankingInfo data, byte grade)
	{
		this.label_rank.text = data.rank.ToString();
		this.sprite_flag.spriteName = RefCountry.find_sprite(data.language_idx, data.flag);
		this.sprite_grade.spriteName = RefExpeditionGrade.find((int)grade).icon_name;
		// The grade widget is resized to the native size of whichever grade icon was picked.
		this.sprite_grade.MakePixelPerfect();
		this.label_name.text = data.nickname;
		this.label_stage.text = data.score.ToString();
	}

	public void set_back_color(bool flag)
	{
		Color color = this.sprite_back.color;
		if (flag)
		{
			color.a = 0.274f;
		}
		else
		{
			color.a = 0.274f;
		}
		this.sprite_back.color = color;
	}

	public void set_owner_color()
	{
		// This replaces the full color, alpha included, so it has to run after set_back_color for
		// the mark to stay.
		this.sprite_back.color = CMirotraUtility.hexToColor("FF6C00FF");
	}
}
