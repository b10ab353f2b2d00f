/*
 * Holds one item rarity row with names, icon, a fix time and a disassemble skill point value.
 * get_item_rarity fetches rows by rarity index.
 */
using System;
using System.Collections;

[Serializable]
public class RefItemRarity {
    public RefItemRarity(Hashtable row) {
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        icon_name = CTableManager.get_data(row, "icon").ToString();
        // fix_time is an int and must parse as one.
        fix_time = int.Parse(CTableManager.get_data(row, "fix_time").ToString());
        // disassemble_skill_point reads the column spelled disassemble_skillpoint.
        disassemble_skill_point = int.Parse(CTableManager.get_data(row, "disassemble_skillpoint").ToString());
    }
    public int idx { get; private set; } // from m_item_rarity.idx
    public string name { get; private set; } // from m_item_rarity.name
    public string description_name { get; private set; } // from m_item_rarity.description_name
    public string icon_name { get; private set; } // from m_item_rarity.icon
    public int fix_time { get; private set; } // from m_item_rarity.fix_time
    public int disassemble_skill_point { get; private set; } // from m_item_rarity.disassemble_skillpoint

    /// <summary>
    /// Starts from null and replaces it only when rarity_idx is a key of CTableManager.item_rarity,
    /// so an unknown index returns null rather than throwing.
    /// </summary>
    public static RefItemRarity get_item_rarity(int rarity_idx) {
        RefItemRarity item_rarity = null;

        if(CSingletonMonobehaviour<CTableManager>.Instance.item_rarity.ContainsKey(rarity_idx)) {
            item_rarity = CSingletonMonobehaviour<CTableManager>.Instance.item_rarity[rarity_idx];
        } // end if 

        return item_rarity;
    } // public static RefItemRarity get_item_rarity(int rarity_idx)

    /// <summary>
    /// Formats all six values for logging.
    /// </summary>
    public override string ToString() {
        return string.Format("[RefItemRarity: idx={0}, name={1}, description_name={2}, icon_name={3}, fix_time={4}, disassemble_skill_point={5}]", idx, name, description_name, icon_name, fix_time, disassemble_skill_point);
    } // public override string ToString()
} // end public class RefItemRarity
