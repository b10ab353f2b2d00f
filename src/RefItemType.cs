/*
 * Holds one item type row, including its bullet type key and a table of equip flags keyed by
 * number. can_equip answers whether the type may be equipped for a given equip key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RefItemType {
    public RefItemType(System.Collections.Hashtable row) {
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        icon_name = CTableManager.get_data(row, "icon").ToString();
        // bullet_type is the key that RefBulletType.get_bullet_type_by_weapon_idx uses into
        // CTableManager.bullet_type.
        bullet_type = int.Parse(CTableManager.get_data(row, "bullet_type").ToString());
        // equip gets exactly nine keys, 101 through 109. Each is filled from the matching equip_
        // column and parsed as byte, so a value outside 0 to 255 throws.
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
    public int idx { get; private set; } // from m_item_type.idx
    public string name { get; private set; } // from m_item_type.name
    public string description_name { get; private set; } // from m_item_type.description_name
    public string icon_name { get; private set; } // from m_item_type.icon
    public int bullet_type { get; private set; } // from m_item_type.bullet_type
    public Dictionary<int, byte> equip { get; private set; } // from m_item_type.equip*

    /// <summary>
    /// Returns null for a type index not found in CTableManager.item_type.
    /// </summary>
    public static RefItemType get_item_type(int type_idx) {
        RefItemType item_type = null;

        if(CSingletonMonobehaviour<CTableManager>.Instance.item_type.ContainsKey(type_idx)) {
            item_type = CSingletonMonobehaviour<CTableManager>.Instance.item_type[type_idx];
        } // end if 

        return item_type;
    } // public static RefItemType get_item_type(int type_idx)

    public override string ToString() {
        // equip is passed as the Dictionary object itself, so its default text form appears rather
        // than its entries.
        return string.Format("[RefItemType: idx={0}, name={1}, description_name={2}, icon_name={3}, bullet_type={4}, equip={5}]", idx, name, description_name, icon_name, bullet_type, equip);
    } // public override string ToString()

    /// <summary>
    /// Returns true only when the stored byte is exactly 1; 0 or any other value gives false. A key
    /// outside 101 to 109 is not in equip, so the Dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public bool can_equip(int equip_type) {
        return equip[equip_type] == 1;
    }
} // end public class RefItemType
