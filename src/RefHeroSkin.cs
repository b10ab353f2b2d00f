/*
 * Holds one hero skin row, linking a skin to a hero number through ref_hero_idx, with names, icon,
 * prefab name and cash price. find looks skins up by index.
 */
using System;

[Serializable]
public class RefHeroSkin
{
	public RefHeroSkin(System.Collections.Hashtable row)
	{
		idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		// ref_hero_idx is read from the column named hero_id.
		ref_hero_idx = int.Parse(CTableManager.get_data(row, "hero_id").ToString());
		name = CTableManager.get_data(row, "name").ToString();
		description_name = CTableManager.get_data(row, "description_name").ToString();
		icon_name = CTableManager.get_data(row, "icon").ToString();
		prefab_name = CTableManager.get_data(row, "prefab_name").ToString();
		// buy_cash must be an integer, or int.Parse throws.
		buy_cash = int.Parse(CTableManager.get_data(row, "buy_cash").ToString());
	}
	public int idx { get; private set; }
	public int ref_hero_idx { get; private set; }
	public string name { get; private set; }
	public string description_name { get; private set; }
	public string icon_name { get; private set; }
	public string prefab_name { get; private set; }
	public int buy_cash { get; private set; }

    public override string ToString()
    {
        return string.Format("[RefHeroSkin: idx={0}, ref_hero_idx={1}, name={2}, description_name={3}, icon_name={4}, prefab_name={5}, buy_cash={6}]", idx, ref_hero_idx, name, description_name, icon_name, prefab_name, buy_cash);
    } // end public override string ToString()

    /// <summary>
    /// Looks in CTableManager.hero_skin and returns null for an unknown index.
    /// </summary>
    public static RefHeroSkin find(int idx) {
        if (!CSingletonMonobehaviour<CTableManager>.Instance.hero_skin.ContainsKey(idx)) {
            return null;
        }

        return CSingletonMonobehaviour<CTableManager>.Instance.hero_skin[idx];        
    } // end public static RefHeroSkin find(int idx) {
} // end public class RefHeroSkin
