/*
 * Shows one expedition ranking reward row: the rank label, a diamond line and a gacha item line,
 * all taken from one RefExpeditionRewardRanking. Awake caches the child widgets by name, so
 * refresh works only after Awake has run.
 */
using GameServer.Models.Ranking;
using System;
using UnityEngine;

public class CExpeditionCurrentPrizeUI : MonoBehaviour
{
	private UILabel label_rank;

	private UISprite sprite_icon1;

	private UILabel label_text1;

	private UISprite sprite_icon2;

	private UILabel label_text2;

	private void Awake()
	{
		this.label_rank = base.transform.Find("rank").GetComponent<UILabel>();
        // The UILocalize component is removed so it cannot overwrite the rank text that refresh
        // formats into this label.
        UnityEngine.Object.Destroy(this.label_rank.GetComponent<UILocalize>());
		this.sprite_icon1 = base.transform.Find("dia").GetComponent<UISprite>();
		this.label_text1 = base.transform.Find("txt").GetComponent<UILabel>();
		this.sprite_icon2 = base.transform.Find("item").GetComponent<UISprite>();
		this.label_text2 = base.transform.Find("txt2").GetComponent<UILabel>();
	}

	public void refresh(long rank, RefExpeditionRewardRanking refreward)
	{
		this.label_rank.text = string.Format(Localization.Get("popup_expedition_rank/prize/rank"), rank);
		this.label_text1.text = string.Format("{0} +{1}", Localization.Get("monetary_diamond"), refreward.cash);
		this.label_text2.text = string.Format("{0} x{1}", Localization.Get(RefGacha.find(refreward.gacha_id).description_name), refreward.gacha_count);
		this.sprite_icon2.spriteName = RefGacha.find(refreward.gacha_id).icon_name;
	}
}
