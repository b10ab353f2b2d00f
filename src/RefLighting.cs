/*
 * Holds one row of the lighting table: the constructor parses each column of a Hashtable row,
 * turning hex strings into colours and numeric strings into bytes and floats, and
 * get_lighting_data searches the loaded lighting rows for a map, weather and time combination.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer.Models.userdata;

[System.Serializable]
public class RefLighting
{
	public int idx { get; private set; }
	public byte map_type { get; private set; }
	public byte weather_type { get; private set; }
	public byte time_num { get; private set; }
	public string ground_material;
    public Color ground_color;
    /// <summary>
    /// Alpha is shown and HDR is enabled in the inspector with brightness from 0 to 8;
    /// ambient_color below uses the same range but hides alpha.
    /// </summary>
    [ColorUsage(true, true, 0, 8, .125f, 3)]
    public Color ground_emissive;
    public string prop_material;
    public Color prop_color;
    [ColorUsage(true, true, 0, 8, .125f, 3)]
    public Color prop_emissive;
    [ColorUsage(false, true, 0, 8, .125f, 3)]
    public Color ambient_color;
    public Color cloud_color;
    public Color fog_color;
    public float fog_start;
    public float fog_end;
    public Color sky_color1;
    public Color sky_color2;
    public float sky_ratio;
    public float star_diffuse;

    public override string ToString()
    {
        return string.Format("[RefLighting: idx={0}, map_type={1}, weather_type={2}, time_num={3}]", idx, map_type, weather_type, time_num);
    }

	/// <summary>
	/// Each column is fetched through CTableManager.get_data and converted from its string form, so
	/// a non-numeric value in any int, byte or float column makes the matching Parse call throw and
	/// no object is built.
	/// </summary>
	public RefLighting(Hashtable row)
	{
		this.idx = int.Parse (CTableManager.get_data (row, "idx").ToString ());
		this.map_type = byte.Parse (CTableManager.get_data (row, "map_type").ToString ());
		this.weather_type = byte.Parse (CTableManager.get_data (row, "weather_type").ToString ());
		this.time_num = byte.Parse (CTableManager.get_data (row, "time_num").ToString ());
		this.ground_material = CTableManager.get_data (row, "ground_material").ToString ();
        // Colour columns are hex strings handed to CMirotraUtility.hexToColor; the sky_1 and sky_2
        // columns feed sky_color1 and sky_color2.
        this.ground_color = CMirotraUtility.hexToColor(CTableManager.get_data(row, "ground_color").ToString());
        this.ground_emissive = CMirotraUtility.hexToColor(CTableManager.get_data(row, "ground_emissive").ToString());
        this.prop_material = CTableManager.get_data (row, "prop_material").ToString ();
        this.prop_color = CMirotraUtility.hexToColor(CTableManager.get_data(row, "prop_color").ToString());
        this.prop_emissive = CMirotraUtility.hexToColor(CTableManager.get_data(row, "prop_emissive").ToString());
        this.ambient_color = CMirotraUtility.hexToColor(CTableManager.get_data(row, "ambient_color").ToString());
        this.cloud_color = CMirotraUtility.hexToColor(CTableManager.get_data(row, "cloud_color").ToString());
        this.fog_color = CMirotraUtility.hexToColor(CTableManager.get_data(row, "fog_color").ToString());
        this.fog_start = float.Parse (CTableManager.get_data (row, "fog_start").ToString ());
		this.fog_end =  float.Parse (CTableManager.get_data (row, "fog_end").ToString ());
        this.sky_color1 = CMirotraUtility.hexToColor(CTableManager.get_data(row, "sky_1").ToString());
        this.sky_color2 = CMirotraUtility.hexToColor(CTableManager.get_data(row, "sky_2").ToString());
		this.sky_ratio =  float.Parse (CTableManager.get_data (row, "sky_ratio").ToString ());
		this.star_diffuse =  float.Parse (CTableManager.get_data (row, "star_diffuse").ToString ());
	}

    /// <summary>
    /// time_num wraps into 1 to 6 before the search: any value below 1 becomes 6 and any above 6
    /// becomes 1, so stepping back from 1 gives 0, read as 6, and stepping on from 6 gives 7, read
    /// as 1.
    /// </summary>
    public static RefLighting get_lighting_data(int map_type, int weather_type, int time_num)
    {
        if (time_num < 1)
            time_num = 6;

        if (6 < time_num)
            time_num = 1;

        RefLighting result = null;

        // The loop never breaks, so when several rows share the same map, weather and time the
        // last one enumerated wins, and with no match the result stays null.
        foreach(KeyValuePair<int, RefLighting> pair in CTableManager.Instance.lighting)
        {
            if(pair.Value.map_type == map_type &&
                pair.Value.weather_type == weather_type &&
                pair.Value.time_num == time_num)
            {
                result = pair.Value;
            }
        }

        return result;
    }
}
