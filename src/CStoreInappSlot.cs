/*
 * Shows one real-money store product. set_data keeps the reference row and writes its localized
 * price string, initialize sets the icon and localization keys and shows button_b in place of
 * button, and a click passes the product id to the in-app purchase service.
 */
using UnityEngine;

public class CStoreInappSlot : CSlot
{
    // view
    UISprite sprite_icon;
    UILabel label_title;
    UILabel label_info;
    UIButton button;
    UILabel label_cost;

    // data
    public RefStoreInapp ref_data;

    void Awake ()
    {
        sprite_icon = transform.Find("icon").GetComponent<UISprite>();
        label_title = transform.Find("title").GetComponent<UILabel>();
        label_info = transform.Find("info").GetComponent<UILabel>();
        button = transform.Find("button_b").GetComponent<UIButton>();
        label_cost = button.transform.Find("money").GetComponent<UILabel>();

        CUIManager.add_button_event(button.gameObject, this.gameObject, "on_buy");
    }

    /// <summary>
    /// The price text comes from the reference row already localized, unlike the product slot,
    /// which formats a cash amount with commas.
    /// </summary>
    public void set_data(RefStoreInapp data)
    {
        ref_data = data;
        label_cost.text = data.localized_price_string;
    }

    public override void initialize ()
    {
        gameObject.SetActive(true);
        sprite_icon.spriteName = ref_data.icon_name;
        label_title.text = string.Empty;
        label_title.GetComponent<UILocalize>().key = ref_data.description_name;
        label_info.text = string.Empty;
        label_info.GetComponent<UILocalize>().key = ref_data.description_text;

        // The prefab carries both button variants; this slot uses button_b, which Awake wired to
        // on_buy.
        transform.Find("button").gameObject.SetActive(false);
        transform.Find("button_b").gameObject.SetActive(true);
    }

    public override void refresh()
    {

    }

    void on_buy()
    {
        Debug.Log("on_buy : " + ref_data.ToString());

        CSingletonMonobehaviour<CUnityServiceManager>.Instance.inapp.BuyProductID(ref_data.product_id);



        
    }
}
