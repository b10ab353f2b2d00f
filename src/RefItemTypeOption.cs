/*
 * Holds one item type option row with the same layout as an item type row, including a bullet type
 * key and nine equip flags. can_add answers whether the option applies for a given equip key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RefItemTypeOption {
    public RefItemTypeOption(System.Collections.Hashtable row) {
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        icon_name = CTableManager.get_data(row, "icon").ToString();
        // bullet_type is read and stored as in RefItemType, but no method of this class reads it.
        bullet_type = int.Parse(CTableManager.get_data(row, "bullet_type").ToString());
        // Keys 101 to 109 are filled from equip_101 to equip_109 and parsed as byte, so cells
        // outside 0 to 255 throw.
        equip = new Dictionary<int, byte>();
        equip[101] = byte.Parse(CTableManager.get_data(row, "equip_101").ToString());
        equip[102] = byte.Parse(CTableManager.get_data(row, "equip_102").ToString());
        equip[103] = byte.Parse(CTableManager.get_data(row, "equip_103").ToString());
        equip[104] = byte.Parse(CTableManager.get_data(row, "equip_104").ToString());
        equip[105] = byte.Parse(CTableManager.get_data(row, "equip_105").ToString());
        equip[106] = byte.Parse(CTableManager.get_data(row, "equip_106").ToString());
        equip[107] = byte.Parse(CTableManager.get_data(row, "equip_107").ToString());
        equip[108] = byte.Parse(CTableManager.get_data(row, "equip_108").ToString());
        equip[109] = byte.Parse(CTableManager.get_data(row, "equip_109").ToString());
    }
    public int idx { get; private set; } // from m_item_type_option.idx
    public string name { get; private set; } // from m_item_type_option.name
    public string description_name { get; private set; } // from m_item_type_option.description_name
    public string icon_name { get; private set; } // from m_item_type_option.icon
    public int bullet_type { get; private set; } // from m_item_type_option.bullet_type
    public Dictionary<int, byte> equip { get; private set; } // from m_item_type_option.equip*

    /// <summary>
    /// Looks in CTableManager.item_type_option and returns null for an unknown index.
    /// </summary>
    public static RefItemTypeOption get_item_type_option(int type_idx) {
        RefItemTypeOption item_type_option = null;
        
        if(CSingletonMonobehaviour<CTableManager>.Instance.item_type_option.ContainsKey(type_idx)) {
            item_type_option = CSingletonMonobehaviour<CTableManager>.Instance.item_type_option[type_idx];
        } // end if 
        
        return item_type_option;
    } // public static RefItemTypeOption get_item_type_option(int type_idx)
    
    public override string ToString() {
        // equip prints as the Dictionary object's default text, not its entries.
        return string.Format("[RefItemTypeOption: idx={0}, name={1}, description_name={2}, icon_name={3}, bullet_type={4}, equip={5}]", idx, name, description_name, icon_name, bullet_type, equip);
    } // public override string ToString()
    
    /// <summary>
    /// Returns true only when the flag is exactly 1. Keys outside 101 to 109 were never added, so
    /// the Dictionary indexer throws KeyNotFoundException for them.
    /// </summary>
    public bool can_add(int equip_type) {
        return equip[equip_type] == 1;
    }
} // end public class RefItemTypeOption
