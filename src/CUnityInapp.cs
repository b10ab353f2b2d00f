using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using GameServer.Models;

/// <summary>
/// In-app purchasing part of CUnityServiceManager (plain class, like CUnityAds). A purchase goes to
/// the platform store (CInappStore); a paid answer is kept in a pending list saved in PlayerPrefs
/// until the game server has checked its receipt (CMirotraApiSender.verify_receipt), so a purchase
/// whose check did not get through is asked again by retry_pending_list.
/// </summary>
public class CUnityInapp
{
    //========== [멤버 변수 선언부]
    [System.Serializable]
    public class PendingPurchase
    {
        public string product_id;
        public string transaction_id;
        public string receipt;
    }

    public static readonly string key_pending_purchase = "inapp_pending_purchase";

    private List<PendingPurchase> pending_list = new List<PendingPurchase>();
    private bool is_initialized = false;
    //==========



    //========== [초기화]
    /// <summary>
    /// Loads the purchases still waiting for the server from the last run.
    /// </summary>
    public void initialize()
    {
        pending_list = new List<PendingPurchase>();
        if (PlayerPrefs.HasKey(key_pending_purchase))
        {
            PendingPurchase[] saved = JsonReader.Deserialize<PendingPurchase[]>(PlayerPrefs.GetString(key_pending_purchase));
            if (saved != null)
            {
                pending_list.AddRange(saved);
            }
        }
        // The shop shows each product at the store's price.
        foreach (KeyValuePair<string, string> product in CInappStore.products())
        {
            RefStoreInapp ref_data = RefStoreInapp.find_by_product_id(product.Key);
            if (ref_data != null)
            {
                ref_data.localized_price_string = product.Value;
            }
        }
        is_initialized = true;
    }
    //==========



    //========== [구매]
    /// <summary>
    /// product_id is the shop table's product_id.
    /// </summary>
    public void BuyProductID(string product_id)
    {
        if (is_initialized == false)
        {
            Debug.Log("[inapp] BuyProductID FAIL. Not initialized. : " + product_id);
            return;
        }

        CNetLoading.show();
        CInappStore.purchase(product_id, on_paid, on_purchase_failed);
    }

    /// <summary>
    /// Asks the store again for paid purchases the game has not delivered yet.
    /// </summary>
    public void RestorePurchases()
    {
        if (is_initialized == false)
        {
            Debug.Log("[inapp] RestorePurchases FAIL. Not initialized.");
            return;
        }

        CInappStore.restore(on_paid);
    }

    /// <summary>
    /// Sends every purchase still waiting to the server's receipt check again.
    /// </summary>
    public void retry_pending_list()
    {
        foreach (PendingPurchase purchase in pending_list.ToArray())
        {
            verify(purchase);
        }
    }
    //==========



    //========== [결과 처리]
    private void on_paid(CInappStore.Transaction transaction)
    {
        PendingPurchase purchase = pending_list.Find(x => x.transaction_id == transaction.transaction_id);
        if (purchase == null)
        {
            purchase = new PendingPurchase();
            purchase.product_id = transaction.product_id;
            purchase.transaction_id = transaction.transaction_id;
            purchase.receipt = transaction.receipt;

            pending_list.Add(purchase);
            save();
        }

        verify(purchase);
    }

    private void on_purchase_failed(string product_id, string reason)
    {
        CNetLoading.hide();
        Debug.Log(string.Format("[inapp] purchase failed. product : {0}, reason : {1}", product_id, reason));
    }

    private void verify(PendingPurchase purchase)
    {
        RefStoreInapp ref_data = RefStoreInapp.find_by_product_id(purchase.product_id);
        // A product the shop table does not know cannot be checked; it is dropped.
        if (ref_data == null)
        {
            Debug.Log("[inapp] unknown product : " + purchase.product_id);
            finish(purchase);
            return;
        }

        CMirotraApiSender.verify_receipt(ref_data.idx, purchase.receipt, response =>
        {
            CNetLoading.hide();
            // The server has decided on this receipt, so it is not asked again either way.
            finish(purchase);

            if (response.error_code == ErrorCode.Success && 1 <= response.purchase_count)
            {
                refresh_limited_products();
            }
        });
    }

    private void finish(PendingPurchase purchase)
    {
        pending_list.RemoveAll(x => x.transaction_id == purchase.transaction_id);
        save();
        CInappStore.confirm(purchase.transaction_id);
    }

    /// <summary>
    /// A limited product just bought leaves the open shop list.
    /// </summary>
    private void refresh_limited_products()
    {
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.MAIN_LIST).activeSelf == false)
        {
            return;
        }

        CMainListShop shop = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().shop;
        if (shop != null && shop.gameObject.activeSelf)
        {
            shop.refresh_limit_product();
        }
    }

    private void save()
    {
        PlayerPrefs.SetString(key_pending_purchase, JsonWriter.Serialize(pending_list.ToArray()));
        PlayerPrefs.Save();
    }
    //==========
}
