/*
 * Holds one row tying a gacha group id to an item id, an item count and an integer chance. The
 * values are parsed once in the constructor and fixed after that.
 */
using System;
using System.Collections;

[Serializable]
public class RefGachaGroupChance {
    public RefGachaGroupChance(Hashtable row) {
        gacha_group_id = int.Parse(CTableManager.get_data(row, "gacha_group_id").ToString());
        item_id = int.Parse(CTableManager.get_data(row, "item_id").ToString());
        item_num = int.Parse(CTableManager.get_data(row, "item_num").ToString());
        // Every column goes through int.Parse, so non-integer text, including a fractional chance,
        // makes construction throw.
        chance = int.Parse(CTableManager.get_data(row, "chance").ToString());
    }
    public int gacha_group_id { get; private set; } // from m_gacha_group_chance.gacha_group_id
    public int item_id { get; private set; } // from m_gacha_group_chance.item_id
    public int item_num { get; private set; } // from m_gacha_group_chance.item_num
    public int chance { get; private set; } // from m_gacha_group_chance.chance

    public override string ToString() {
        return string.Format("[RefGachaGroupChance: gacha_group_id={0}, item_id={1}, item_num={2}, chance={3}]", gacha_group_id, item_id, item_num, chance);
    }
} // end public class RefGachaGroupChance
