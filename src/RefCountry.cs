/*
 * Holds one country row and picks a sprite resource name. A national flag entry is preferred over
 * the country table.
 */
using System;
using UnityEngine;

[Serializable]
public class RefCountry {
    public RefCountry(System.Collections.Hashtable row) {
        idx =int.Parse(CTableManager.get_data(row, "idx").ToString());
        language = CTableManager.get_data(row, "language").ToString();
        country_code = CTableManager.get_data(row, "country_code").ToString();
        country_name = CTableManager.get_data(row, "country_name").ToString();
        resource = CTableManager.get_data(row, "resource").ToString();
    }
    public int idx { get; private set; } // PK
    public string language { get; private set; } // from m_country.language
    public string country_code { get; private set; } // from m_country.country_code
    public string country_name { get; private set; } // from m_country.country_name
    public string resource { get; private set; } // from m_country.resource

    /// <summary>
    /// Returns null rather than throwing when idx is not in CTableManager.countries.
    /// </summary>
    private static RefCountry find_by_idx(int idx) {
        if(!CSingletonMonobehaviour<CTableManager>.Instance.countries.ContainsKey(idx)) { 
            return null;
        }

        return CSingletonMonobehaviour<CTableManager>.Instance.countries[idx];
    } // end private static RefCountry find_by_idx(int idx)

    /// <summary>
    /// A positive flag selects RefNationalFlag.find(flag).resource, and zero or negative falls back
    /// to the country row keyed by language. A missing country makes find_by_idx return null, so
    /// reading resource throws. The catch turns that, or any exception from the flag lookup, into
    /// an empty string.
    /// </summary>
    public static string find_sprite(int language, int flag) {
        try {
            return flag > 0 ? RefNationalFlag.find(flag).resource : find_by_idx(language).resource;
        } catch(Exception) {   
            return string.Empty;
        }
    }
} // end public class RefCountry
