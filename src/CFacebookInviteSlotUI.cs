/*
 * Shows one invitable Facebook friend, with the name and a downloaded picture, and sends an invite
 * when its button is pressed. set_data binds the friend. On Android and iOS, the invite dialog's
 * success result is parsed as JSON, and the invitee id is sent to the game server together with
 * the Facebook access token.
 */
using System;
using System.Collections;
using UnityEngine;

public class CFacebookInviteSlotUI : CSlot
{
	private FacebookUser user;

	private UITexture tex_picture;

	private TextureDownloader texture_downloader;

	private UILabel label_name;

	private void Awake()
	{
		this.initialize();
		CUIManager.add_button_event(this.transform.Find("button").gameObject, base.gameObject, "on_invite");
	}

	public override void initialize()
	{
		this.tex_picture = this.transform.Find("picture").GetComponent<UITexture>();
		// initialize runs from both Awake and set_data, and this check keeps the slot to a single
		// TextureDownloader.
		if (this.texture_downloader == null)
		{
			this.texture_downloader = this.tex_picture.gameObject.AddComponent<TextureDownloader>();
		}
		this.label_name = this.transform.Find("name").GetComponent<UILabel>();
	}

	public override void refresh()
	{
	}

	public void set_data(FacebookUser data)
	{
		// Calling initialize here means the widget references exist whichever of Awake and
		// set_data runs first.
		this.initialize();
		this.user = data;
		this.label_name.text = data.name;
		this.texture_downloader.url = data.picture.data.url;
		this.texture_downloader.start_download();
	}

	private void on_invite()
	{
		string[] to = new string[]
		{
			this.user.id
		};
		CSingletonMonobehaviour<FacebookInviteManager>.Instance.invite(CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname, to, new Action<string>(this.on_facebook_invite_succeeded));
	}

	private void on_facebook_invite_succeeded(string result)
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The result is decoded as a JSON object, and its "to" field is read as the invitee
			// id.
			Hashtable hashtable = XUtil.MiniJSON.jsonDecode(result) as Hashtable;
			string invitee_id = (string)hashtable["to"];
			CMirotraApiSender.invite_friend(invitee_id, CSingletonMonobehaviour<FacebookLoginManager>.Instance.get_access_token(), new Action<string>(this.on_server_invite_succeeded));
		}
	}

	private void on_server_invite_succeeded(string id)
	{
	}
}
