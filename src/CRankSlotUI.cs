/*
 * Fills one row of a ranking list. Awake looks up the row's labels and sprites and attaches a
 * normal frame and a hall-of-fame frame to child objects. refresh writes one player's entry and
 * refresh_blank writes dash placeholders, and each picks one of the two frames by is_fame. Both
 * hide the grade icon, so refresh_grade has to be called after them to show one. set_owner_slot
 * colours the row's background to mark the user's own entry.
 */
using UnityEngine;
using System;
using GameServer.Models;
using GameServer.Models.userdata;
using GameServer.Models.Ranking;
using GameServer;

public class CRankSlotUI : MonoBehaviour
{
	private UILabel label_rank; // 순위
	private UISprite sprite_flag; // 쿡가
	private UISprite sprite_grade; // 등급
	private UISprite sprite_back; // 배경

	private UILabel label_name; // 유저 이름
	private UILabel label_percent;

	private CRankFrameNormal frame_normal; // 기본 프레임
	private CRankFrameRecord frame_record; // 명예의 전당 프레임
	public CRankSlotUI()
	{

	}
	//-------------------------------------------------------------
	private void Awake()
	{
		label_rank = this.transform.Find("rank").GetComponent<UILabel>();
		sprite_flag = this.transform.Find("flag").GetComponent<UISprite>();
		sprite_grade = this.transform.Find("grade").GetComponent<UISprite>();
		label_name = this.transform.Find("name").GetComponent<UILabel>();
		sprite_back = this.transform.Find("back").GetComponent<UISprite>();

		// The percent label is optional: when the child is missing, label_percent stays null, and
		// every later use checks for that.
		Transform percent_transform = this.transform.Find("percent");
		if(percent_transform != null)
		{
			label_percent = percent_transform.GetComponent<UILabel>();
		}
		// The frame behaviours are added here at runtime, so the rank_day and fame children need
		// no script of their own.
		frame_normal = this.transform.Find("rank_day").gameObject.AddComponent<CRankFrameNormal>();
		frame_record = this.transform.Find("fame").gameObject.AddComponent<CRankFrameRecord>();
	}
	//-------------------------------------------------------------
	public void refresh(UserRankingInfo data, bool is_fame, RankingDefine.MODE mode)
	{
		label_rank.text = data.rank.ToString();
		label_name.text = data.nickname;
		if(label_percent != null)
		{
			label_percent.gameObject.SetActive(true);
			// The percentage is cast to int before formatting, so any fraction is dropped: 12.7
			// shows as "12%".
			label_percent.text = string.Format("{0}%", (int)data.percentage);
		}
		
		sprite_flag.gameObject.SetActive(true);
		sprite_flag.spriteName = RefCountry.find_sprite(data.language_idx, data.flag);

		// Only one frame stays active. The hall-of-fame frame shows the player's first, second and
		// third place values, and the normal frame shows the score cast to int and a title for the
		// given mode.
		if(is_fame)
		{
			frame_normal.gameObject.SetActive(false);
			frame_record.gameObject.SetActive(true);
			frame_record.refresh(data.rank_first, data.rank_second, data.rank_third);
		}
		else
		{
			frame_record.gameObject.SetActive(false);			
			frame_normal.gameObject.SetActive(true);
			frame_normal.refresh((int)data.score);
			frame_normal.refresh_stage_title(mode);
		}
		sprite_grade.gameObject.SetActive(false);
		// Ownership is decided only by nickname equality with the signed-in account. The record
		// frame's font colour is set even while that frame is hidden, so it is already right if
		// the frame is shown later.
		bool is_me = data.nickname.Equals(CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname);
		this.set_owner_slot(is_me);
		this.frame_record.refresh_font_color(is_me);		
	}
	//-------------------------------------------------------------
	private void set_owner_slot(bool is_me)
	{
		// One fixed background colour marks the user's own row, and another is used for every
		// other row.
		if(is_me == true)
		{
			this.sprite_back.color = CMirotraUtility.hexToColor("FF6C00FF");
		}
		else
		{
			this.sprite_back.color = CMirotraUtility.hexToColor("3F3221FF");
		}
	}
	//-------------------------------------------------------------
	public void refresh_blank(bool is_fame, RankingDefine.MODE mode, bool is_me)
	{
		// Fills the row for a missing entry: rank, frame values and, unless is_me, the name become
		// "-", and the percent label and flag are hidden. Passing is_me shows the user's own
		// nickname with the owner background.
		string none = "-";
		this.label_rank.text = none;
		if(is_me == true)
		{
			this.label_name.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname;
		}
		else
		{
			this.label_name.text = none;
		}

		this.set_owner_slot(is_me);
		this.frame_record.refresh_font_color(is_me);
		
		if(this.label_percent != null)
		{
			this.label_percent.gameObject.SetActive(false);
		}
		this.sprite_flag.gameObject.SetActive(false);
		if(is_fame)
		{
			this.frame_normal.gameObject.SetActive(false);
			this.frame_record.gameObject.SetActive(true);
			this.frame_record.refresh(none, none, none);
		}
		else
		{
			this.frame_record.gameObject.SetActive(false);
			this.frame_normal.gameObject.SetActive(true);
			this.frame_normal.refresh(none);
			this.frame_normal.refresh_stage_title(mode);
		}
		this.sprite_grade.gameObject.SetActive(false);
	}
    //-------------------------------------------------------------
    public void refresh_grade(byte grade)
    {
        // Shows the grade icon looked up by grade and sets the sprite to its native pixel size.
        // refresh and refresh_blank hide it again, so call this after them.
        this.sprite_grade.gameObject.SetActive(true);
        this.sprite_grade.spriteName = RefExpeditionGrade.find(grade).icon_name;
        this.sprite_grade.MakePixelPerfect();
    }
}
