/*
 * Holds one hero row: display names, icon, starting item, active and passive skill ids, passive
 * skill level, unlock order and start level. find looks heroes up by index.
 */
using System;

[Serializable]
public class RefHero {
	public RefHero(System.Collections.Hashtable row) {
		idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		name = CTableManager.get_data(row, "name").ToString();
		description_name = CTableManager.get_data(row, "description_name").ToString();
		// icon_name reads the column named icon.
		icon_name = CTableManager.get_data(row, "icon").ToString();
		basic_item_id = int.Parse(CTableManager.get_data(row, "basic_item_id").ToString());
		// The column key is read exactly as spelled here, basic_acitve_skill_id, while the
		// property is named basic_active_skill_id.
		basic_active_skill_id = int.Parse(CTableManager.get_data(row, "basic_acitve_skill_id").ToString());
		basic_passive_skill_id = int.Parse(CTableManager.get_data(row, "basic_passive_skill_id").ToString());
		basic_passive_skill_level = int.Parse(CTableManager.get_data(row, "basic_passive_skill_level").ToString());
        // All ids and levels go through int.Parse, so an empty or non-numeric cell throws during
        // construction.
        unlock_order = int.Parse(CTableManager.get_data(row, "unlock_order").ToString());
        start_lv = int.Parse(CTableManager.get_data(row, "start_lv").ToString());
    }
    public int idx { get; private set; } // from m_hero.idx
    public string name { get; private set; } // from m_hero.name
    public string description_name { get; private set; } // from m_hero.description_name
    public string icon_name { get; private set; } // from m_hero.icon
    public int basic_item_id { get; private set; } // from m_hero.basic_item_id
    public int basic_active_skill_id { get; private set; } // from m_hero.basic_acitve_skill_id
    public int basic_passive_skill_id { get; private set; } // from m_hero.basic_passive_skill_id
    public int basic_passive_skill_level { get; private set; } // from m_hero.basic_passive_skill_level
    public int unlock_order { get; private set; } // from m_hero.unlock_order
    public int start_lv { get; private set; } // from m_hero.start_lv

    /// <summary>
    /// Lists all ten values in declaration order, for logging.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[RefHero: idx={0}, name={1}, description_name={2}, icon_name={3}, basic_item_id={4}, basic_active_skill_id={5}, basic_passive_skill_id={6}, basic_passive_skill_level={7}, unlock_order={8}, start_lv={9}]", idx, name, description_name, icon_name, basic_item_id, basic_active_skill_id, basic_passive_skill_id, basic_passive_skill_level, unlock_order, start_lv);
    }

    /// <summary>
    /// Returns null when idx is not in CTableManager.hero, so callers must check the result before
    /// use.
    /// </summary>
    public static RefHero find(int idx) {
        if (!CSingletonMonobehaviour<CTableManager>.Instance.hero.ContainsKey(idx)) {
            return null;
        }

        return CSingletonMonobehaviour<CTableManager>.Instance.hero[idx];
	}
} // end public class RefHero
