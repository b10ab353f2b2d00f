/*
 * Describes one bullet type row. It also resolves the bullet type a weapon uses by chaining three
 * table lookups: item list, then item type, then bullet type.
 */
using System;

[Serializable]
public class RefBulletType {
    public RefBulletType(System.Collections.Hashtable row) {
        idx =int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        // attack_type and track_type are parsed as byte, so text outside 0 to 255 makes byte.Parse
        // throw.
        attack_type =byte.Parse(CTableManager.get_data(row, "attack_type").ToString());
        speed =int.Parse(CTableManager.get_data(row, "speed").ToString());
        track_type =byte.Parse(CTableManager.get_data(row, "track_type").ToString());
        knockback =int.Parse(CTableManager.get_data(row, "knockback").ToString());
        splash =int.Parse(CTableManager.get_data(row, "splash").ToString());
    }
    public int idx { get; private set; } // from m_bullet.idx
    public string name { get; private set; } // from m_bullet.name
    public byte attack_type { get; private set; } // from m_bullet.attack_type
    public int speed { get; private set; } // from m_bullet.speed
    public byte track_type { get; private set; } // from m_bullet.track_type
    public int knockback { get; private set; } // from m_bullet.knockback
    public int splash { get; private set; } // from m_bullet.splash

    /// <summary>
    /// The weapon index must be a key of CTableManager.item_list, because RefItemList.get_item
    /// indexes that table directly. The item's type must exist in item_type, because get_item_type
    /// returns null otherwise and reading bullet_type from null then throws.
    /// </summary>
    public static RefBulletType get_bullet_type_by_weapon_idx(int weapon_idx) {
        RefItemList item_list = RefItemList.get_item(weapon_idx);
        RefItemType item_type = RefItemType.get_item_type(item_list.type);
        // The item type's bullet_type value is the key used into CTableManager.bullet_type.
        RefBulletType bullet_type = CSingletonMonobehaviour<CTableManager>.Instance.bullet_type[item_type.bullet_type];

        return bullet_type;
    } // public static RefBulletType get_bullet_type_by_weapon_idx(int weapon_idx)

    public override string ToString() {
        return string.Format("[RefBulletType: idx={0}, name={1}, attack_type={2}, speed={3}, track_type={4}, knockback={5}, splash={6}]", idx, name, attack_type, speed, track_type, knockback, splash);
    }
} // end public class RefBulletType
