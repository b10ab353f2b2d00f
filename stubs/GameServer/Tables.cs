// stand-in for the game's server: the design tables it reads (src/Resources/tables/*.json, copied
// beside the Game assembly), and the gacha draw that drops, boxes and rewards pick from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class Tables
    {
        readonly string folder;
        readonly Dictionary<string, List<JObject>> loaded = new Dictionary<string, List<JObject>>();

        public Tables()
        {
            folder = find_folder();
        }

        // Resources/tables beside this program, beside the Game assembly, or src/Resources/tables
        // above the working folder when run from the source tree.
        static string find_folder()
        {
            var starts = new List<string> { AppContext.BaseDirectory,
                Path.GetDirectoryName(typeof(GameServer.Models.userdata.User).Assembly.Location) ?? "",
                Directory.GetCurrentDirectory() };
            foreach (string start in starts)
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    foreach (string candidate in new[] { Path.Combine(dir.FullName, "Resources", "tables"), Path.Combine(dir.FullName, "src", "Resources", "tables") })
                        if (File.Exists(Path.Combine(candidate, "item_list.json"))) return candidate;
                }
            }
            throw new DirectoryNotFoundException("Resources/tables not found beside the server or the Game assembly");
        }

        public List<JObject> rows(string table)
        {
            if (!loaded.TryGetValue(table, out List<JObject> list))
            {
                list = JArray.Parse(File.ReadAllText(Path.Combine(folder, table + ".json"))).OfType<JObject>().ToList();
                loaded[table] = list;
            }
            return list;
        }

        // The row whose idx matches, or null.
        public JObject find(string table, int idx) => rows(table).FirstOrDefault(r => (int)r["idx"] == idx);

        public static int num(JObject row, string column) => row?[column] == null ? 0 : (int)(double)row[column];
        public static double real(JObject row, string column) => row?[column] == null ? 0 : (double)row[column];

        // Picks one row by its integer weight column; null when the weights add to nothing.
        public static JObject pick(Random random, List<JObject> candidates, string weight_column)
        {
            int total = candidates.Sum(r => Math.Max(0, num(r, weight_column)));
            if (total <= 0) return null;
            int roll = random.Next(total);
            foreach (JObject row in candidates)
            {
                roll -= Math.Max(0, num(row, weight_column));
                if (roll < 0) return row;
            }
            return null;
        }

        // A gacha draw: a group of the gacha by the group's chance, then an item of that group by
        // its chance. Gives the gacha_group_chance row (item_id, item_num) or null.
        public JObject draw_gacha(Random random, int gacha_id)
        {
            JObject group = pick(random, rows("gacha_group").Where(r => num(r, "gacha_id") == gacha_id).ToList(), "chance");
            if (group == null) return null;
            int group_id = num(group, "gacha_group_id");
            return pick(random, rows("gacha_group_chance").Where(r => num(r, "gacha_group_id") == group_id).ToList(), "chance");
        }
    }
}
