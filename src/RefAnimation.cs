/*
 * Maps one animation row to an index, an ANIMATION_TYPE, a weapon type number and a clip name, all
 * set once in the constructor.
 */
using System;

[Serializable]
public class RefAnimation
{
	public RefAnimation(System.Collections.Hashtable row)
	{
		idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		// The type column goes through CTableManager.find_matched_type with ANIMATION_TYPE.None as
		// its third argument, and the result is cast to the enum.
		type = (ANIMATION_TYPE)CTableManager.find_matched_type(row, "type", ANIMATION_TYPE.None);
		weapon_type = int.Parse(CTableManager.get_data(row, "weapon_type").ToString());
		clip_name = CTableManager.get_data(row, "clip_name").ToString();
	}
	public int idx { get; private set; }
	public ANIMATION_TYPE type { get; private set; }
	public int weapon_type { get; private set; }
	public string clip_name { get; private set; }

    public override string ToString()
    {
        return string.Format("[RefAnimation: idx={0}, type={1}, weapon_type={2}, clip_name={3}]", idx, type, weapon_type, clip_name);
    } // end public override string ToString()
} // end public class RefAnimation
