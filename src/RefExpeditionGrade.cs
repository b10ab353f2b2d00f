/*
 * Holds one expedition grade row and looks grades up by index in CTableManager.expedition_grade.
 * Rows are read-only after construction.
 */
using System;

[Serializable]
public class RefExpeditionGrade {
    public RefExpeditionGrade(System.Collections.Hashtable row) {
        idx =int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        // The icon_name property is filled from the column named icon.
        icon_name = CTableManager.get_data(row, "icon").ToString();
    }
    public int idx { get; private set; } // from m_expedition_grade.idx
    public string name { get; private set; } // from m_expedition_grade.name
    public string description_name { get; private set; } // from m_expedition_grade.description_name
    public string icon_name { get; private set; } // from m_expedition_grade.icon


    /// <summary>
    /// Unlike the null-returning finders in RefGacha or RefHero, a missing index throws an
    /// Exception whose message carries the index. A returned grade is therefore never null.
    /// </summary>
    public static RefExpeditionGrade find(int idx) {
        if(!CSingletonMonobehaviour<CTableManager>.Instance.expedition_grade.ContainsKey(idx)) {                         
            throw new Exception(string.Format("Cannot find grade idx. {0}", idx));
        }

        return CSingletonMonobehaviour<CTableManager>.Instance.expedition_grade[idx];
    } // end public static RefExpeditionGrade find(int idx)


    public override string ToString() {
        return string.Format("[RefExpeditionGrade: idx={0}, name={1}, description_name={2}, icon_name={3}]", idx, name, description_name, icon_name);
    }
} // end public class RefExpeditionGrade
