/*
 * One team layout: a preset number plus a list of slots, where each slot ties a hero to a slot
 * number and equipment. Callers use it to find a slot by hero, sort slots by slot number, pick the
 * lowest free slot number, deep-copy another preset, and test whether any slot holds an item.
 */
using System;
using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class TeamPreset {
        public byte preset_number;
        public List<TeamSlot> slots;

        public TeamPreset() {
            slots = new List<TeamSlot>();
        }

        public TeamSlot find_slot(int hero_idx) {
            // Returns the first slot whose hero matches, or null when none does.
            return slots.Find(x=>x.ref_char_idx == hero_idx);
        }

        public void sort()
        {
            slots.Sort(delegate(TeamSlot x, TeamSlot y)
            {
                return x.slot_num.CompareTo(y.slot_num);
            });
        }

        public byte find_empty_slot_number() {
            // Starts with candidates 1 through 9 and removes every number in use, so slots 1, 2
            // and 4 leave 3 as the answer. If all nine are taken, byte.MaxValue is returned to
            // mean no slot is free.
            List<byte> list = new List<byte>() { 1, 2, 3, 4, 5, 6, 7, 8 ,9 };
            
            for (int i = 0; i < slots.Count; i++) {
                byte slot_number = (byte)slots[i].slot_num;
                list.Remove(slot_number);
            }

            if (0 >= list.Count) return byte.MaxValue;
            return list[0];
        }

        public void overwrite(TeamPreset preset) {
            preset_number = preset.preset_number;
            // A new list of new TeamSlot objects, so later edits to this preset's slot list leave
            // the source preset's list untouched.
            slots = new List<TeamSlot>();
            for(int i=0; i<preset.slots.Count; ++i) {
                TeamSlot temp_slot = new TeamSlot();
                temp_slot.overwrite(preset.slots[i]);
                slots.Add(temp_slot);
            }    
        }

        public void add(TeamSlot slot)
        {
            slots.Add(slot);
        }

        public bool exist(long item_idx)
        {
            return slots.Exists(obj => obj.exist(item_idx));
        }
    }
}
