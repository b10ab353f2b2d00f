/*
 * Holds one item row: identity, equip group, type and rarity numbers, plus a set of float stat
 * values. contains_key and get_item both read CTableManager.item_list. get_item indexes the table
 * directly, so contains_key is the check to run first when an index may be absent. RefBulletType
 * passes the item's type number to RefItemType.get_item_type when it resolves a weapon's bullet
 * type.
 */
using System;

[Serializable]
public class RefItemList {
    public RefItemList(System.Collections.Hashtable row) {
        // idx is parsed first, but a failure in any later column still aborts the whole
        // constructor.
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        icon_name = CTableManager.get_data(row, "icon").ToString();
        equip_group = int.Parse(CTableManager.get_data(row, "equip_group").ToString());
        // type is later handed to RefItemType.get_item_type to reach an item type row and its
        // bullet_type.
        type = int.Parse(CTableManager.get_data(row, "type").ToString());
        rarity = int.Parse(CTableManager.get_data(row, "rarity").ToString());
        // Every stat from damage to hp_regen is parsed with float.Parse, so both whole numbers and
        // fractions are accepted. Text that does not parse throws, and the row is not built.
        damage = float.Parse(CTableManager.get_data(row, "damage").ToString());
        range = float.Parse(CTableManager.get_data(row, "range").ToString());
        ammo = float.Parse(CTableManager.get_data(row, "ammo").ToString());
        attack_count = float.Parse(CTableManager.get_data(row, "attack_count").ToString());
        reload_count = float.Parse(CTableManager.get_data(row, "reload_count").ToString());
        accuracy = float.Parse(CTableManager.get_data(row, "accuracy").ToString());
        piercing_chance = float.Parse(CTableManager.get_data(row, "piercing_chance").ToString());
        critical_chance = float.Parse(CTableManager.get_data(row, "critical_chance").ToString());
        cooltime_down = float.Parse(CTableManager.get_data(row, "cooltime_down").ToString());
        burn_chance = float.Parse(CTableManager.get_data(row, "burn_chance").ToString());
        frozen_chance = float.Parse(CTableManager.get_data(row, "frozen_chance").ToString());
        grenade_count = float.Parse(CTableManager.get_data(row, "grenade_count").ToString());
        hp_regen = float.Parse(CTableManager.get_data(row, "hp_regen").ToString());
    }
    /// <summary>
    /// All setters are private, so a row is read-only once built.
    /// </summary>
    public int idx { get; private set; } // from m_item_list.idx
    public string name { get; private set; } // from m_item_list.name
    public string description_name { get; private set; } // from m_item_list.description_name
    public string icon_name { get; private set; } // from m_item_list.icon
    public int equip_group { get; private set; } // from m_item_list.equip_group
    public int type { get; private set; } // from m_item_list.type
    public int rarity { get; private set; } // from m_item_list.rarity
    public float damage { get; private set; } // from m_item_list.damage
    public float range { get; private set; } // from m_item_list.range
    public float ammo { get; private set; } // from m_item_list.ammo
    public float attack_count { get; private set; } // from m_item_list.attack_count
    public float reload_count { get; private set; } // from m_item_list.reload_count
    public float accuracy { get; private set; } // from m_item_list.accuracy
    public float piercing_chance { get; private set; } // from m_item_list.piercing_chance
    public float critical_chance { get; private set; } // from m_item_list.critical_chance
    public float cooltime_down { get; private set; } // from m_item_list.cooltime_down
    public float burn_chance { get; private set; } // from m_item_list.burn_chance
    public float frozen_chance { get; private set; } // from m_item_list.frozen_chance
    public float grenade_count { get; private set; } // from m_item_list.grenade_count
    public float hp_regen { get; private set; } // from m_item_list.hp_regen

    /// <summary>
    /// Reports whether idx is a key of CTableManager.item_list without reading the row.
    /// </summary>
    public static bool contains_key(int idx) {
        return CSingletonMonobehaviour<CTableManager>.Instance.item_list.ContainsKey(idx);
    } // public static bool contains_key(int idx)

    /// <summary>
    /// There is no existence check here, so an absent idx makes the table's indexer fail. Call
    /// contains_key first when the index may be missing.
    /// </summary>
    public static RefItemList get_item(int idx) {
        return CSingletonMonobehaviour<CTableManager>.Instance.item_list[idx];
    } // end public static RefItemList get_item(int idx)

    /// <summary>
    /// Formats all twenty values in declaration order, for logging.
    /// </summary>
    public override string ToString() {
        return string.Format("[RefItemList: idx={0}, name={1}, description_name={2}, icon_name={3}, equip_group={4}, type={5}, rarity={6}, damage={7}, range={8}, ammo={9}, attack_count={10}, reload_count={11}, accuracy={12}, piercing_chance={13}, critical_chance={14}, cooltime_down={15}, burn_chance={16}, frozen_chance={17}, grenade_count={18}, hp_regen={19}]", idx, name, description_name, icon_name, equip_group, type, rarity, damage, range, ammo, attack_count, reload_count, accuracy, piercing_chance, critical_chance, cooltime_down, burn_chance, frozen_chance, grenade_count, hp_regen);
    } // public override string ToString()
} // public class RefItemList
