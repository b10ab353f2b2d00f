/*
 * Holds one row of the in-app store table, with display texts, a product type, store identifiers
 * and rewards parsed from a Hashtable row. localized_price_string is the only property with a
 * public setter and is not read from the row, so it stays null until set. find_by_product_id scans
 * the loaded store_inapp rows for a matching product_id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameServer.Models.userdata;

[System.Serializable()]
public class RefStoreInapp
{
    /// <summary>
    /// The integer product_type column is cast straight to this enum, where 0 to 2 name the three
    /// kinds; a number outside that range still casts without error and yields an unnamed enum
    /// value.
    /// </summary>
    public enum INAPP_PRODUCT_TYPE
    {
        NORMAL = 0, PUBLIC_PACKAGE = 1, PRIVATE_PACKAGE = 2
    }

    public int idx { get; private set; }
    public int priority { get; private set; }
    public string name { get; private set; }
    public string description_name { get; private set; }
    public string description_text { get; private set; }
    public string icon_name { get; private set; }
    public INAPP_PRODUCT_TYPE product_type { get; private set; }
    public string product_id { get; private set; }
    public string google_play { get; private set; }
    public string ios_appstore { get; private set; }
    public double reward_gold { get; private set; }
    public int reward_cash { get; private set; }
    public int reward_adv_skip { get; private set; }
    public int reward_package { get; private set; }
    public string localized_price_string { get; set; }
    public int buy_limit { get; private set; }

    public RefStoreInapp(Hashtable row)
    {
        this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        this.priority = int.Parse(CTableManager.get_data(row, "priority").ToString());
        this.name = CTableManager.get_data(row, "name").ToString();
        this.description_name = CTableManager.get_data(row, "description_name").ToString();
        this.description_text = CTableManager.get_data(row, "description_text").ToString();
        this.icon_name = CTableManager.get_data(row, "icon").ToString();
        this.product_type = (INAPP_PRODUCT_TYPE)int.Parse(CTableManager.get_data(row, "product_type").ToString());
        this.product_id = CTableManager.get_data(row, "product_id").ToString();
        this.google_play = CTableManager.get_data(row, "google_play").ToString();
        this.ios_appstore = CTableManager.get_data(row, "ios_appstore").ToString();
        // reward_gold is parsed as a double, unlike the integer cash, ad-skip and package rewards.
        this.reward_gold = double.Parse(CTableManager.get_data(row, "reward_gold").ToString());
        this.reward_cash = int.Parse(CTableManager.get_data(row, "reward_cash").ToString());
        this.reward_adv_skip = int.Parse(CTableManager.get_data(row, "reward_adv_skip").ToString());
        this.reward_package = int.Parse(CTableManager.get_data(row, "reward_package").ToString());
        this.buy_limit = int.Parse(CTableManager.get_data(row, "buy_limit").ToString());
    }

    public override string ToString()
    {
        // string.Format prints a null localized_price_string as empty, so ToString works before a
        // price is set.
        return string.Format("[RefStoreInapp: idx={0}, priority={1}, name={2}, description_name={3}, description_text={4}, icon_name={5}, product_type={6}, product_id={7}, google_play={8}, ios_appstore={9}, reward_gold={10}, reward_cash={11}, reward_adv_skip={12}, reward_package={13}, localized_price_string={14}, buy_limit={15}]",
            idx, priority, name, description_name, description_text, icon_name, product_type, product_id, google_play, ios_appstore, reward_gold, reward_cash, reward_adv_skip, reward_package, localized_price_string, buy_limit);
    }

    /// <summary>
    /// string.Equals compares ordinally and case-sensitively, so only an exact product_id matches,
    /// the first one enumerated is returned, and a null or unknown argument returns null.
    /// </summary>
    public static RefStoreInapp find_by_product_id(string product_id)
    {
        foreach(KeyValuePair<int, RefStoreInapp> pair in CTableManager.Instance.store_inapp)
        {
            RefStoreInapp ref_store_product = pair.Value;
            if (ref_store_product.product_id.Equals(product_id))
                return ref_store_product;
        }
        return null;
    }
}
