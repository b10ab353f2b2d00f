/*
 * Shows one friend's row in the social ranking list and counts down each second until that friend
 * can be sent a gift again. set_data fills the labels and starts the picture download. For anyone
 * but the player it also starts routine_countdown. That coroutine and on_gift's server reply both
 * call refresh_support_state, which swaps the gift button for the timer. The remaining time is
 * kept in the stored user and is decremented there each second.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameServer.Models.Account;

public class CFacebookRankingSlotUI : CSlot {

	UILabel label_rank;
	UISprite sprite_flag;
	UITexture tex_picture;
	TextureDownloader texture_downloader;
	UILabel label_name;
	UILabel label_day;
	UISprite sprite_time;
	UILabel label_time;
	GameObject obj_gift;

	/// <summary>
	/// Row data from the last set_data. The countdown reads and decrements its support_remain_time,
	/// and on_gift and is_me read it, so set_data must run before any of them.
	/// </summary>
	FriendScoreSlot user;

	void Awake()
	{
		initialize();

		CUIManager.add_button_event(obj_gift, gameObject, "on_gift");
	}

	public override void initialize()
	{
		label_rank = transform.Find("rank").GetComponent<UILabel>();
		sprite_flag = transform.Find("flag").GetComponent<UISprite>();
		tex_picture = transform.Find("picture").GetComponent<UITexture>();
		label_name = transform.Find("name").GetComponent<UILabel>();
		label_day = transform.Find("day").GetComponent<UILabel>();
		sprite_time = transform.Find("button_off").GetComponent<UISprite>();
		label_time = sprite_time.transform.Find("Label").GetComponent<UILabel>();
		obj_gift = transform.Find("button").gameObject;

		// initialize runs from both Awake and set_data, and this check stops a second
		// TextureDownloader from being added.
		if (texture_downloader == null) {
			texture_downloader = tex_picture.gameObject.AddComponent<TextureDownloader>();
		}
	}
	
	public override void refresh()
	{
	}

	public void set_data(FriendScoreSlot data)
	{
		initialize();

		this.user = data;

		label_rank.text = data.rank.ToString();
		label_name.text = data.nickname;
		label_day.text = string.Format(Localization.Get("popup_facebook/ranking/Scroll view/UIGrid/slot01/day"), data.score);
		refresh_support_state(data.support_remain_time);

		texture_downloader.url = CMirotraUtility.make_facebook_picture_url(data.social_id);
		texture_downloader.start_download();

		set_country(data);

		// refresh_support_state above may have shown the gift button, so the player's own row
		// hides it again here.
		if (user.is_mine) {
			obj_gift.SetActive(false);
		} else {
			// StopAllCoroutines drops any countdown left from an earlier set_data, so a reused row
			// never runs two at once.
			StopAllCoroutines();
			StartCoroutine(routine_countdown());
		}
	}

	void set_country(FriendScoreSlot data)
	{
		string sprite = RefCountry.find_sprite(data.language_idx, data.flag);
		if (string.IsNullOrEmpty(sprite)) {
			sprite_flag.gameObject.SetActive(false);
		} else {
			sprite_flag.gameObject.SetActive(true);
			sprite_flag.spriteName = sprite;
		}
	}

	IEnumerator routine_countdown()
	{
		WaitForSeconds sec = new WaitForSeconds(1.0f);

		// Worked case: a time of 2.5 shows as 2 because it is cast to long, then 1.5, then 0.5.
		// The next decrement gives -0.5, which ends the loop, so the gift button returns after
		// about three seconds.
		while (user.support_remain_time > 0.0f) {
			refresh_support_state(user.support_remain_time);

			yield return sec;

			user.support_remain_time--;
		}

		refresh_support_state(0.0f);
	}

	void refresh_support_state(float support_remain_time)
	{
		if (support_remain_time <= 0.0f) {
			obj_gift.SetActive(true);
			sprite_time.gameObject.SetActive(false);
		} else {
			obj_gift.SetActive(false);
			sprite_time.gameObject.SetActive(true);

			label_time.text = CMirotraUtility.convert_to_time_v3((long)support_remain_time);
		}
	}

	void on_gift()
	{
		if (user.is_mine) {
			return;
		}

		// The cooldown comes from the server reply, so the button stays as it was until the reply
		// arrives. The countdown, which ended when the button came back, starts again on it.
		CMirotraApiSender.support_to_friend(user.social_id, delegate(FriendSupportAck ack) {
			user.support_remain_time = ack.remain_time;
			refresh_support_state(ack.remain_time);
			StopAllCoroutines();
			StartCoroutine(routine_countdown());
		});
	}

	public bool is_me()
	{
		return user.is_mine;
	}
}
