/*
 * Links a gacha id to a gacha group id with an integer chance. The class only holds these values
 * and does no lookup or draw itself.
 */
using System;
using System.Collections;

[Serializable]
public class RefGachaGroup {
    public RefGachaGroup(Hashtable row) {
        gacha_id = int.Parse(CTableManager.get_data(row, "gacha_id").ToString());
        gacha_group_id = int.Parse(CTableManager.get_data(row, "gacha_group_id").ToString());
        // chance must parse as an int, or the constructor throws.
        chance = int.Parse(CTableManager.get_data(row, "chance").ToString());
    }
    public int gacha_id { get; private set; } // from m_gacha_group.gacha_id
    public int gacha_group_id { get; private set; } // from m_gacha_group.gacha_group_id
    public int chance { get; private set; } // from m_gacha_group.chance


    public override string ToString() {
        return string.Format("[RefGachaGroup: gacha_id={0}, gacha_group_id={1}, chance={2}]", gacha_id, gacha_group_id, chance);
    }
} // end public class RefGachaGroup
