/*
 * Hosts the two-tab social popup, ranking and invite, with only one tab shown at a time. Each tab
 * has its own menu holding both buttons, and every one of them calls back into this popup, so
 * switching works from either tab. Opening through show always lands on the ranking tab, which
 * reloads its data each time.
 */
using UnityEngine;
using GameServer.Models.Account;

public class CPopupFacebook : MonoBehaviour {

	CFacebookRankingTap ranking_tap;
	CFacebookInviteTap invite_tap;

	void Awake()
	{
		ranking_tap = transform.Find("ranking").gameObject.AddComponent<CFacebookRankingTap>();
		invite_tap = transform.Find("invite").gameObject.AddComponent<CFacebookInviteTap>();

		add_menu_event(ranking_tap.gameObject);
		add_menu_event(invite_tap.gameObject);

		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_close");
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_close");
	}

	void add_menu_event(GameObject obj)
	{
		// Both tab objects must contain a menu child with b_ranking and b_invite, or the lookup
		// fails during Awake.
		Transform root = obj.transform.Find("menu").transform;
		CUIManager.add_button_event(root.Find("b_ranking").gameObject, gameObject, "on_ranking_tap");
		CUIManager.add_button_event(root.Find("b_invite").gameObject, gameObject, "on_invite_tap");
	}

	void on_ranking_tap()
	{
		ranking_tap.gameObject.SetActive(true);

		ranking_tap.refresh();
		
		invite_tap.gameObject.SetActive(false);
	}

	void on_invite_tap()
	{
		ranking_tap.gameObject.SetActive(false);

		invite_tap.gameObject.SetActive(true);

		invite_tap.refresh();
	}

	public void refresh()
	{
		on_ranking_tap();
	}
	
	void on_close()
	{
		// The background, the exit button and the device back button all close the popup through
		// this one path.
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_FACEBOOK);
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_FACEBOOK);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupFacebook>().refresh();
	}

	void on_backbutton()
	{
		on_close();
	}
}
