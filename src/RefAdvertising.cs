/*
 * Holds one advertising row from the reference tables as read-only typed values. Each value is
 * parsed once in the constructor from a Hashtable row through CTableManager.get_data.
 */
using System;

[Serializable]
public class RefAdvertising
{
	/// <summary>
	/// Each cell is turned to text and then parsed. A cell that is not a whole number within int
	/// range makes int.Parse throw, and the row is not built.
	/// </summary>
	public RefAdvertising(System.Collections.Hashtable row)
	{
		idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		name = CTableManager.get_data(row, "name").ToString();
		adv_type = int.Parse(CTableManager.get_data(row, "adv_type").ToString());
		adv_chance = int.Parse(CTableManager.get_data(row, "adv_chance").ToString());
		reward_cash = int.Parse(CTableManager.get_data(row, "reward_cash").ToString());
		reward_skill = int.Parse(CTableManager.get_data(row, "reward_skill").ToString());
		reward_gacha_id = int.Parse(CTableManager.get_data(row, "reward_gacha_id").ToString());
		reward_gacha_count = int.Parse(CTableManager.get_data(row, "reward_gacha_count").ToString());
	}
	/// <summary>
	/// Setters are private, so every value is fixed once construction finishes.
	/// </summary>
	public int idx { get; private set; }
	public string name { get; private set; }
	public int adv_type { get; private set; }
	public int adv_chance { get; private set; }
	public int reward_cash { get; private set; }
	public int reward_skill { get; private set; }
	public int reward_gacha_id { get; private set; }
	public int reward_gacha_count { get; private set; }

    /// <summary>
    /// Lists all eight values in declaration order, for logging.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[RefAdvertising: idx={0}, name={1}, adv_type={2}, adv_chance={3}, reward_cash={4}, reward_skill={5}, reward_gacha_id={6}, reward_gacha_count={7}]", idx, name, adv_type, adv_chance, reward_cash, reward_skill, reward_gacha_id, reward_gacha_count);
    } // end public override string ToString()
} // end public class RefAdvertising
