/*
 * Confirmation popup for joining an expedition. refresh previews the join reward for the player's
 * current stage, a gacha item with its count, plus the skill point reward computed by the account.
 * OK joins the tournament through CTournamentManager and closes the popup, while bg, button_cancel
 * and b_cancel close it without joining.
 */
using UnityEngine;

public class CPopupExpeditionStart : MonoBehaviour
{
	private UISprite sprite_gacha;

	private UILabel label_gacha;

	private UILabel label_skillpoint;

	private void Awake()
	{
		this.sprite_gacha = this.transform.Find("item").GetComponent<UISprite>();
		this.label_gacha = this.transform.Find("txt_reward").GetComponent<UILabel>();
		this.label_skillpoint = this.transform.Find("txt2").GetComponent<UILabel>();
		CUIManager.add_button_event(this.transform.Find("bg").gameObject, base.gameObject, "close");
		CUIManager.add_button_event(this.transform.Find("button_cancel").gameObject, base.gameObject, "close");
		CUIManager.add_button_event(this.transform.Find("b_cancel").gameObject, base.gameObject, "close");
		CUIManager.add_button_event(this.transform.Find("b_ok").gameObject, base.gameObject, "on_ok");
	}

	private void close()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EXPEDITION_START);
	}

	private void on_ok()
	{
		// The popup is hidden right after join_tournament is called, without waiting here for any
		// result.
		CSingletonMonobehaviour<CTournamentManager>.Instance.join_tournament();
		this.close();
	}

	public void refresh()
	{
		// The join reward is looked up by stage_progress.stage, so the preview changes as the
		// player advances.
		RefExpeditionRewardJoin join_reward = RefExpeditionRewardJoin.find(CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage);
		this.sprite_gacha.spriteName = RefGacha.find(join_reward.gacha_id).icon_name;
		this.label_gacha.text = string.Format("{0} x{1}", Localization.Get(RefGacha.find(join_reward.gacha_id).description_name), join_reward.gacha_count);
		int skillpoint = CSingletonMonobehaviour<CDataManager>.Instance.user.account.calculate_reward_skillpoint();
		this.label_skillpoint.text = string.Format("{0} +{1}", Localization.Get("monetary_skillpoint"), skillpoint);
	}

	private void on_backbutton()
	{
		this.close();
	}
}
