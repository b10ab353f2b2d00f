/*
 * Holds one gacha row with its display name, description name and icon, fixed after construction.
 * find looks rows up by index in CTableManager.gacha.
 */
using System;

[Serializable]
public class RefGacha {
    public RefGacha(System.Collections.Hashtable row) {
        idx =int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        // icon_name comes from the column named icon.
        icon_name = CTableManager.get_data(row, "icon").ToString();
    }
    public int idx { get; private set; } // from m_gacha.idx
    public string name { get; private set; } // from m_gacha.name
    public string description_name { get; private set; } // from m_gacha.description_name
    public string icon_name { get; private set; } // from m_gacha.icon

    /// <summary>
    /// A missing index returns null, so callers must check the result before reading its
    /// properties.
    /// </summary>
    public static RefGacha find(int idx) {
        if (!CSingletonMonobehaviour<CTableManager>.Instance.gacha.ContainsKey(idx)) {
            return null;
        }

        return CSingletonMonobehaviour<CTableManager>.Instance.gacha[idx];
	}

    public override string ToString() {
        return string.Format("[RefGacha: idx={0}, name={1}, description_name={2}, icon_name={3}]", idx, name, description_name, icon_name);
    }
} // end public class RefGacha
