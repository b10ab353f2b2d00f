/*
 * Holds one row of the national flag table, with an id, a text and a resource string, and find
 * returns the first loaded flag whose idx equals the given number, or null when none does.
 */
using UnityEngine;
using System.Collections;
using System;
using GameServer.Models.userdata;

[System.Serializable]
public class RefNationalFlag
{
    public int idx { get; private set; }
    public string text { get; private set; }
    public string resource { get; private set; }

    public RefNationalFlag(Hashtable row)
    {
        this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        this.text = CTableManager.get_data(row, "text").ToString();
        this.resource = CTableManager.get_data(row, "resource").ToString();
    }

    public static RefNationalFlag find(int flag)
    {
        return CTableManager.Instance.national_flags.Find(delegate(RefNationalFlag obj)
        {
            return obj.idx == flag;
        });
    }
}
