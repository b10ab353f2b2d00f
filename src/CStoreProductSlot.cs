/*
 * Shows one store item bought with in-game cash. set_data stores the reference row and writes its
 * comma-formatted price, and initialize sets the icon and localization keys and shows button
 * instead of button_b. A click opens a buy confirmation whose positive callback sends the purchase
 * and records the spend. The server answer goes to on_buy_store_item_result, which opens the
 * reward popup when an item is returned.
 */
using UnityEngine;

public class CStoreProductSlot : CSlot
{
    // view
    UISprite sprite_icon;
    UILabel label_title;
    UILabel label_info;
    UIButton button;
    UILabel label_cost;

    // data
    RefStoreList ref_data;

    void Awake ()
    {
        sprite_icon = transform.Find("icon").GetComponent<UISprite>();
        label_title = transform.Find("title").GetComponent<UILabel>();
        label_info = transform.Find("info").GetComponent<UILabel>();
        button = transform.Find("button").GetComponent<UIButton>();
        label_cost = button.transform.Find("money").GetComponent<UILabel>();

        CUIManager.add_button_event (button.gameObject, this.gameObject, "on_buy");
    }

    public void set_data(RefStoreList data)
    {
        ref_data = data;
        label_cost.text = CMirotraUtility.convert_to_comma(data.buy_cash);
    }

    public override void initialize ()
    {
        gameObject.SetActive(true);
        sprite_icon.spriteName = ref_data.icon_name;
        label_title.text = string.Empty;
        label_title.GetComponent<UILocalize>().key = ref_data.description_name;
        label_info.text = string.Empty;
        label_info.GetComponent<UILocalize>().key = ref_data.description_text;

        // This is the opposite of the in-app slot's choice, so the same layout shows the cash
        // price button here.
        transform.Find("button").gameObject.SetActive(true);
        transform.Find("button_b").gameObject.SetActive(false);
    }

    public override void refresh()
    {

    }

    void on_buy()
    {
        Debug.Log("on_buy : " + ref_data.ToString());

        // The confirmation's shared positive callback is set before the box is shown. The spend
        // analytics run as soon as the request is sent, not when the answer arrives.
        CMessageBoxTwoButtonBuy.callback_positive = () =>
        {
            CMirotraApiSender.buy_store_item(ref_data.idx, (GameServer.Models.Account.StoreItemAck response) =>
            {
                on_buy_store_item_result(response);
            });

            CAnalyticsManager.v2_use_diamond("shop");
            CAnalyticsManager.v2_use_diamond_shop(ref_data.idx);
        };
        string desc = Localization.Get("popup_twobutton/txt@buy_item");
        CMessageBoxTwoButtonBuy.show((int)ref_data.idx, desc);
    }

    void on_buy_store_item_result(GameServer.Models.Account.StoreItemAck response)
    {
        // A response without an item opens no popup.
        if(response.item != null)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_REWARD);
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupReward>().refresh_for_random_box(response.item);
        }
    }
}
