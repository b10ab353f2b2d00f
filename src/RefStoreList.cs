/*
 * Holds one row of the store list table: display texts, a product type, a cash price, a purchase
 * limit and reward values parsed from a Hashtable row, with find looking a row up by id.
 */
using UnityEngine;
using System.Collections;
using System;
using GameServer.Models.userdata;

[System.Serializable()]
public class RefStoreList
{
	public int idx{ get; private set; }
	public int priority{ get; private set; }
	public string name{ get; private set; }
	public string description_name{ get; private set; }
	public string description_text{ get; private set; }
	public string icon_name{ get; private set; }
	public int product_type{ get; private set; }
	public DateTime time_open{ get; private set; }
	public DateTime time_close{ get; private set; }
	public int buy_cash{ get; private set; }
	public int buy_limit{ get; private set; }
	public int reward_value{ get; private set; }
	public int reward_skill{ get; private set; }
	public int reward_gacha{ get; private set; }

	/// <summary>
	/// All numeric columns here are integers, so a fractional or non-numeric cell makes int.Parse
	/// throw during construction.
	/// </summary>
	public RefStoreList(Hashtable row)
	{
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.priority = int.Parse(CTableManager.get_data(row, "priority").ToString());
		this.name = CTableManager.get_data (row, "name").ToString ();
		this.description_name = CTableManager.get_data (row, "description_name").ToString ();
		this.description_text = CTableManager.get_data (row, "description_text").ToString ();
		this.icon_name = CTableManager.get_data (row, "icon").ToString ();
        // product_type stays a plain int here, unlike RefStoreInapp, which casts its column to an
        // enum.
        this.product_type = int.Parse(CTableManager.get_data(row, "product_type").ToString());
        this.buy_cash = int.Parse (CTableManager.get_data (row, "buy_cash").ToString ());
		this.buy_limit = int.Parse (CTableManager.get_data (row, "buy_limit").ToString ());
		this.reward_value = int.Parse (CTableManager.get_data (row, "reward_value").ToString ());
		this.reward_skill = int.Parse (CTableManager.get_data (row, "reward_skill").ToString ());
		this.reward_gacha = int.Parse (CTableManager.get_data (row, "reward_gacha").ToString ());
	}

    /// <summary>
    /// Checks ContainsKey first, so an id missing from store_list returns null rather than reaching
    /// the indexer.
    /// </summary>
    public static RefStoreList find(int idx)
    {
        if (!CTableManager.Instance.store_list.ContainsKey(idx))
        {
            return null;
        }

        return CTableManager.Instance.store_list[idx];
    }

    /// <summary>
    /// Lists all fourteen properties, with the DateTime values formatted by the current culture.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[RefStoreList: idx={0}, priority={1}, name={2}, description_name={3}, description_text={4}, icon_name={5}, product_type={6}, time_open={7}, time_close={8}, buy_cash={9}, buy_limit={10}, reward_value={11}, reward_skill={12}, reward_gacha={13}]",
            idx, priority, name, description_name, description_text, icon_name, product_type, time_open, time_close, buy_cash, buy_limit, reward_value, reward_skill, reward_gacha);
    }
}
