/*
 * Shows a reward popup for either a mailbox entry or a random box result, and lets the player take
 * or dismiss it. refresh fills the title and icon from a mail, while refresh_for_random_box shows
 * a single item; each also records a REASON. On take, that reason decides the flow: mail sends a
 * take request for the stored mailbox_idx, and the reply either closes the popup or refreshes it
 * with the next mail, so several mails can be claimed in one popup. Awake must run before any
 * refresh, because it looks up the child widgets the refresh methods write to.
 */
using GameServer.Models.Account;
using GameServer.Models.userdata;
using UnityEngine;

public class CPopupReward : MonoBehaviour
{
    UILabel label_title;
    UISprite sprite_item;
    UILabel label_txt;

    /// <summary>
    /// Set only by refresh and read by on_take for its mailbox_idx; refresh_for_random_box leaves
    /// it as it was.
    /// </summary>
    MailBoxInfoAck mail_info;

    public enum REASON
    {
        DAILY_GIFT,
        RANDOM_BOX_RESULT,
    }

    REASON reason;

    void Awake()
    {
        this.label_title = this.transform.Find("title").GetComponent<UILabel>();
        this.sprite_item = this.transform.Find("item").GetComponent<UISprite>();
        this.label_txt = this.transform.Find("txt").GetComponent<UILabel>();

        // Handlers are bound by method name as a string, so renaming on_take or on_exit also means
        // changing these strings.
        CUIManager.add_button_event(this.transform.Find("button").gameObject, this.gameObject, "on_take");
        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_exit");
        CUIManager.add_button_event(this.transform.Find("b_exit").gameObject, this.gameObject, "on_exit");
    }

    void set_visible_controls(bool flag)
    {
        this.label_txt.gameObject.SetActive(flag);
        this.sprite_item.gameObject.SetActive(flag);
    }

    public void refresh(MailBoxInfoAck mail)
    {
        this.mail_info = mail;

        this.refresh_title(mail);
        this.refresh_icon(mail);

        // DAILY_GIFT makes on_take send a take request instead of closing. on_received_reward
        // calls refresh again for the next mail, which keeps this reason.
        this.reason = REASON.DAILY_GIFT;
    }

    public void refresh_for_random_box(Item item)
    {
        CUIManager.set_localize(this.label_title, "store_30001_description_name");
        this.refresh_item_icon(item.ref_item_idx);

        this.reason = REASON.RANDOM_BOX_RESULT;
    }

    void refresh_title(MailBoxInfoAck mail)
    {
        // A mail reason with no case below leaves key empty.
        string key = string.Empty;

        switch(mail.reason)
        {
            case GameServer.Models.Account.MailBoxDefine.REASON.ATTENDANCE:             key = "popup_reward/title"; break;
            case GameServer.Models.Account.MailBoxDefine.REASON.TOURNAMENT_JOIN:        key = "popup_reward/title5"; break;
            case GameServer.Models.Account.MailBoxDefine.REASON.TOURNAMENT_RANKING:     key = "popup_reward/title6"; break;
            case GameServer.Models.Account.MailBoxDefine.REASON.EVENT:                  key = "popup_reward/title4"; break;
            case GameServer.Models.Account.MailBoxDefine.REASON.GM_PRESENT:             key = "popup_reward/title3"; break;
            // SERVER_MAINTENANCE falls through to ERROR, so both show the title2 text.
            case GameServer.Models.Account.MailBoxDefine.REASON.SERVER_MAINTENANCE:
            case GameServer.Models.Account.MailBoxDefine.REASON.ERROR:                  key = "popup_reward/title2"; break;
        }

        CUIManager.set_localize(this.label_title, key);
    }

    void refresh_icon(MailBoxInfoAck mail)
    {
        // A reward type with no case keeps the atlas, sprite and text from the previous display.
        switch (mail.reward_type)
        {
            case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.CASH:
                {
                    this.sprite_item.atlas = Resources.Load<UIAtlas>("images/LZ");
                    this.sprite_item.spriteName = "icon_reward_jewel";

                    this.label_txt.text = string.Format("{0} +{1}", Localization.Get("monetary_diamond"), mail.quantity);
                }
                break;

            case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.SKILL:
                {
                    RefSkillList skill = RefSkillList.find(mail.reward_idx);

                    this.sprite_item.atlas = Resources.Load<UIAtlas>("images/LZ");
                    this.sprite_item.spriteName = skill.icon_name;

                    this.label_txt.text = Localization.Get(skill.description_name);
                }
                break;

            case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.SKILL_POINT:
                {
                    this.sprite_item.atlas = Resources.Load<UIAtlas>("images/LZ");
                    this.sprite_item.spriteName = "icon_reward_skillpoint";

                    this.label_txt.text = string.Format("{0} +{1}", Localization.Get("monetary_skillpoint"), mail.quantity);
                }
                break;

            case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.ITEM:
                {
                    this.refresh_item_icon(mail.reward_idx);
                }
                break;
        }

        // Resizes the sprite to its image after every branch, because the atlases and sprites
        // differ per reward type.
        this.sprite_item.MakePixelPerfect();
    }

    void refresh_item_icon(int ref_item_idx)
    {
        RefItemList item = RefItemList.get_item(ref_item_idx);

        // Item icons come from LZ3, while cash, skill and skill point icons use LZ. Both the mail
        // ITEM path and the random box path reach this method.
        this.sprite_item.atlas = Resources.Load<UIAtlas>("images/LZ3");
        this.sprite_item.spriteName = item.icon_name;

        this.label_txt.text = Localization.Get(item.description_name);
    }

    void on_take()
    {
        // A random box result has no mailbox entry, so take simply closes.
        if (this.reason == REASON.DAILY_GIFT)
        {
            CMirotraApiSender.take_mail(this.mail_info.mailbox_idx, this.on_received_reward);
        }
        else
        {
            this.close();
        }
    }

    /// <summary>
    /// Shows the next mail in the same popup or closes. For example, remain_count 0 after the last
    /// mail closes the popup, and remain_count 2 refreshes it with next_mail_info.
    /// </summary>
    void on_received_reward(TakeMailAck ack)
    {
        if (ack.remain_count <= 0)
        {
            this.close();
            return;
        }

        // An ITEM reward whose ack carries no received_item closes instead of moving on.
        if (ack.received_mail.reward_type == GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.ITEM && ack.received_item == null)
        {
            this.close();
            return;
        }

        this.refresh(ack.next_mail_info);
    }

    void on_exit()
    {
        this.close();
    }

    void close()
    {
        // The take, background, exit and back paths all end here, hiding the POPUP_REWARD state
        // through the UI manager.
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_REWARD);
    }

    void on_backbutton()
    {
        this.on_exit();
    }
}
