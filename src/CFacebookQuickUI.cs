/*
 * Handles the friends button: if the player is already logged in to Facebook it opens the Facebook
 * popup, and otherwise it starts a login.
 */
using System;
using UnityEngine;

public class CFacebookQuickUI : MonoBehaviour
{
	private GameObject obj_friend;

	private void Awake()
	{
		this.obj_friend = base.transform.Find("right/b_friends").gameObject;
		CUIManager.add_button_event(this.obj_friend, base.gameObject, "on_friend");
	}

	private void on_friend()
	{
		if (CSingletonMonobehaviour<FacebookLoginManager>.Instance.is_loggedin())
		{
			CPopupFacebook.show();
		}
		else
		{
			// on_facebook_login_result does nothing with the token, so after logging in the popup
			// opens only on the next press.
			CSingletonMonobehaviour<FacebookLoginManager>.Instance.login(new Action<string>(this.on_facebook_login_result));
		}
	}

	private void on_facebook_login_result(string access_token)
	{
	}
}
