/*
 * Tracks completed tutorial steps as enum values. The string-array constructor rebuilds the list
 * from stored names, as written by User.make_gamedata, matching each name exactly against the enum
 * names; an unknown name throws. complete ignores duplicates, and is_all_completed needs every
 * enum value to be present.
 */
using GameServer.Models.userdata;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialState
{
    public enum TYPE
    {
        att, skill_use, upgrade, hire, skill_info, team, repair, equip, disassemble, survival, tournament
    }

    public List<TYPE> completed_list;

    public TutorialState()
    {
        completed_list = new List<TYPE>();
    }

    public TutorialState(string[] list)
    {
        completed_list = new List<TYPE>();


        // A null list leaves the state empty.
        if (list == null) return;
        for(int i=0; i<list.Length; ++i)
        {
            completed_list.Add(find(list[i]));
        }

    }

    TYPE find(string val)
    {
        foreach(TYPE type in Enum.GetValues(typeof(TYPE)))
        {
            if (type.ToString().Equals(val))
                return type;
        }

        throw new Exception("Cannot find type. " + val);
    }

    public bool is_completed(TYPE type)
    {
        return completed_list.Contains(type);
    }

    public bool is_all_completed()
    {
        foreach (TYPE type in Enum.GetValues(typeof(TYPE)))
            if (is_completed(type) == false)
                return false;

        return true;
    }

    public void complete(TYPE type)
    {
        if (completed_list.Contains(type)) return;
        completed_list.Add(type);
    }
} 
