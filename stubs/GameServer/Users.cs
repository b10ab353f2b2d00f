// stand-in for the game's server: its users, kept in memory. Each holds the game's own User model
// (what the logins answer) and the few things only the server knows: pending drops, mails, repair,
// ad and buff timers, the survival refill, tournament entries and support cool-downs.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Models;
using GameServer.Models.Account;
using GameServer.Models.Item;
using GameServer.Models.userdata;
using GameServer.Models.userdata.laboratory;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class PendingDrop
    {
        public ItemDropInfo info;
        public int stage;
    }

    public class ServerUser
    {
        public User user;
        public string store_key;      // "platform:id" of a store sign-in
        public int language;
        public DateTime last_seen;
        public DateTime last_attendance = DateTime.MinValue;
        public List<PendingDrop> drops = new List<PendingDrop>();
        public List<MailBoxInfoAck> mails = new List<MailBoxInfoAck>();
        public Dictionary<long, DateTime> repair_end = new Dictionary<long, DateTime>();
        public Dictionary<long, DateTime> ad_ready = new Dictionary<long, DateTime>();
        public Dictionary<string, DateTime> buff_end = new Dictionary<string, DateTime>();   // by buff type, one of each held
        public DateTime survival_refill_at = DateTime.MinValue;
        public Dictionary<string, DateTime> supported = new Dictionary<string, DateTime>();
        public Dictionary<int, DateTime> daily_event_taken = new Dictionary<int, DateTime>();
        public Dictionary<int, int> inapp_purchases = new Dictionary<int, int>();
        public long tournament_joined;
        public bool tournament_rewarded;
        public byte grade;
        public int[] tournament_places = new int[3];

        public UserAccount account => user.account;
    }

    public partial class GameServerHost
    {
        // The plain numbers of a new account and of the timers the callers imply.
        const long START_CASH = 300;
        const int START_ITEM_INVEN = 20;
        const int START_CRAFTSMEN = 1;
        const int SURVIVAL_TICKETS = 3;
        const int SURVIVAL_REFILL_SEC = 1800;
        const int REPAIR_AD_CUT_SEC = 3 * 3600;   // the -3H on CPopupEquipInfo's ad buttons
        const int REPAIR_AD_COOLDOWN_SEC = 600;
        const int DRONE_INTERVAL_SEC = 300;
        const int FRIEND_SUPPORT_COOLDOWN_SEC = 86400;
        const int FACEBOOK_LIKE_CASH = 50;
        const int STORE_INVEN_ADD = 10002, STORE_CRAFTSMAN_ADD = 10003, STORE_FLAG_CHANGE = 10004;

        readonly List<ServerUser> users = new List<ServerUser>();
        long last_user_idx, last_item_idx = 1000, last_mail_idx, last_drop_idx;

        // The server's clock: the wall clock, or the game's time when the server runs beside the game
        // (the start and the tests set it so).
        public static Func<DateTime> clock = () => DateTime.UtcNow;
        static DateTime now => clock();
        static string new_token() => Guid.NewGuid().ToString("N");

        // For tests: the user the server holds under a guest id (null when it holds none).
        public ServerUser find_by_guest_id(string guest_id) => users.FirstOrDefault(u => u.account.guest_id == guest_id);

        ServerUser find_by_token(string token) =>
            string.IsNullOrEmpty(token) ? null : users.FirstOrDefault(u => u.account.token == token);

        // A new account: the first hero of the hero table with its skills and default skin, its
        // basic weapon in slot 1 of preset 1, wall level 1, stage 1, and some cash.
        ServerUser make_user(string guest_id, string nickname, int language)
        {
            var su = new ServerUser { user = new User(), language = language, last_seen = now };
            UserAccount a = su.account;
            a.user_idx = ++last_user_idx;
            a.token = new_token();
            a.guest_id = string.IsNullOrEmpty(guest_id) ? new_token() : guest_id;
            a.nickname = string.IsNullOrEmpty(nickname) ? "guest" + a.user_idx : nickname;
            a.cash = START_CASH;
            a.item_inven = START_ITEM_INVEN;
            a.craftsman_inven = START_CRAFTSMEN;
            a.presets_num = 1;
            a.dronebox = new DroneBox { remain_sec = DRONE_INTERVAL_SEC };
            a.invite_list = new InviteListAck { list = new List<string>() };
            a.limited_inapps = new List<LimitedInapp>();
            a.achievement_manager.achievements = tables.rows("achievements")
                .GroupBy(r => Tables.num(r, "group_id"))
                .Select(g => new Achievement { group_id = g.Key, next_reward_tier = g.Min(r => Tables.num(r, "tier_level")) })
                .ToList();

            User u = su.user;
            u.heroes = new CharacterInventory();
            u.stage_progress = new StageProgress { stage = 1, wave = 1, map_idx = 1 };
            u.wall = new Wall();
            u.team_presets = new TeamPresetInventory();
            u.survival_state = new SurvivalState { ticket = SURVIVAL_TICKETS, max_ticket = SURVIVAL_TICKETS };
            u.hero_skin_inventory = new HeroSkinInventory();
            u.lab_skill_inventory = new LabSkillInventory();
            u.items.update_capacity(a.item_inven);

            JObject first = tables.rows("hero").OrderBy(r => Tables.num(r, "unlock_order")).First();
            add_hero(su, first);
            var preset = new TeamPreset { preset_number = 1 };
            preset.add(make_slot(first, 1));
            u.team_presets.add(preset);

            users.Add(su);
            return su;
        }

        // The hero at its start level with its basic active and passive skills, which also go to
        // the skill inventory, and its free skin, equipped.
        Character add_hero(ServerUser su, JObject hero_row)
        {
            int ref_char_idx = Tables.num(hero_row, "idx");
            var hero = new Character { ref_char_idx = ref_char_idx, level = Math.Max(1, Tables.num(hero_row, "start_lv")) };
            hero.active_skill = make_skill(ref_char_idx, Tables.num(hero_row, "basic_acitve_skill_id"), 1);
            hero.passive_skills.Add(make_skill(ref_char_idx, Tables.num(hero_row, "basic_passive_skill_id"), Math.Max(1, Tables.num(hero_row, "basic_passive_skill_level"))));
            su.user.heroes.add(hero);
            su.user.skill_inven.add_skill(hero.active_skill);
            foreach (Skill skill in hero.passive_skills) su.user.skill_inven.add_skill(skill);

            JObject skin_row = tables.rows("hero_skin").Where(r => Tables.num(r, "hero_id") == ref_char_idx)
                .OrderBy(r => Tables.num(r, "buy_cash")).FirstOrDefault();
            if (skin_row != null)
                su.user.hero_skin_inventory.add(new HeroSkin { ref_skin_idx = Tables.num(skin_row, "idx"), ref_hero_idx = ref_char_idx, equip_state = (byte)HeroSkin.EQUIP_STATE.EQUIP });
            return hero;
        }

        static TeamSlot make_slot(JObject hero_row, int slot_num)
        {
            var slot = new TeamSlot();
            slot.initialize(Tables.num(hero_row, "idx"));
            slot.update_slot_number(slot_num);
            slot.update_equip_items(EQUIP_GROUP.Weapon, 0, Tables.num(hero_row, "basic_item_id"));
            return slot;
        }

        // The stat a skill changes, as the game names it (CCoreSettings' buff types): the first
        // stat column of the skill table that is not 0.
        static readonly string[] stat_columns = { "damage", "range", "ammo", "attack_count", "reload_count", "accuracy", "critical_chance",
            "cooltime_down", "hp_regen", "mp_regen", "gold_chance", "item_chance", "npc_auto_speed", "auto_attack", "mp_unlimited" };

        KeyValuePair<string, float> skill_stat(JObject skill_row)
        {
            foreach (string column in stat_columns)
            {
                double value = Tables.real(skill_row, column);
                if (value != 0) return new KeyValuePair<string, float>(column, (float)value);
            }
            return new KeyValuePair<string, float>(string.Empty, 0f);
        }

        Skill make_skill(int ref_char_idx, int ref_skill_idx, int level)
        {
            JObject row = tables.find("skill_list", ref_skill_idx);
            return new Skill { ref_char_idx = ref_char_idx, ref_skill_idx = ref_skill_idx, level = level,
                skill_group = Tables.num(row, "skill_group"), buff_value = skill_stat(row).Value };
        }

        // A buff for its table duration, held by the user until it ends on the server's clock.
        BuffSkill give_buff(ServerUser su, int ref_skill_idx)
        {
            JObject row = tables.find("skill_list", ref_skill_idx) ?? throw new ApiError(ErrorCode.SystemError, "unknown skill " + ref_skill_idx);
            KeyValuePair<string, float> stat = skill_stat(row);
            var buff = new BuffSkill { ref_skill_idx = ref_skill_idx, buff_type = stat.Key, buff_value = stat.Value, apply_remain_time = Tables.num(row, "durationtime") };
            su.user.buffskill_inven.add_skill(buff);
            su.buff_end[buff.buff_type] = now.AddSeconds(buff.apply_remain_time);
            return buff;
        }

        // A new item in the user's inventory; its paybacks come from its rarity's disassemble
        // skill points (half of them for a broken one).
        Item make_item(ServerUser su, int ref_item_idx, Item.ITEM_STATE state, int quantity = 1)
        {
            JObject item_row = tables.find("item_list", ref_item_idx) ?? throw new ApiError(ErrorCode.SystemError, "unknown item " + ref_item_idx);
            int payback = Tables.num(tables.find("item_rarity", Tables.num(item_row, "rarity")), "disassemble_skillpoint");
            var item = new Item { item_idx = ++last_item_idx, ref_item_idx = ref_item_idx, quantity = Math.Max(1, quantity), level = 0,
                state = state, normal_payback = payback, broken_payback = payback / 2 };
            su.user.items.add(item);
            return item;
        }

        static bool has_room(ServerUser su) => su.user.items.get_count() < su.account.item_inven;

        Item find_item(ServerUser su, long item_idx) =>
            su.user.items.find(x => x.item_idx == item_idx) ?? throw new ApiError(ErrorCode.SystemError, "no item " + item_idx);

        static void spend_cash(ServerUser su, long cost)
        {
            if (su.account.cash < cost) throw new ApiError(ErrorCode.NotEnoughCash);
            su.account.cash -= cost;
        }

        static void spend_skill_point(ServerUser su, int cost)
        {
            if (su.account.skill_point < cost) throw new ApiError(ErrorCode.NotenoughSkillPoint);
            su.account.skill_point -= cost;
        }

        int store_price(int store_idx) => Tables.num(tables.find("store_list", store_idx), "buy_cash");

        void add_mail(ServerUser su, MailBoxDefine.REASON reason, MailBoxDefine.REWARD_TYPE type, int reward_idx, int quantity)
        {
            su.mails.Add(new MailBoxInfoAck { mailbox_idx = ++last_mail_idx, reason = reason, reward_type = type, reward_idx = reward_idx, quantity = quantity });
            su.account.mailbox_count = su.mails.Count;
        }

        // Mails for one gacha draw per count, each holding the item drawn.
        void add_gacha_mails(ServerUser su, MailBoxDefine.REASON reason, int gacha_id, int count)
        {
            for (int i = 0; i < count; ++i)
            {
                JObject drawn = tables.draw_gacha(random, gacha_id);
                if (drawn != null) add_mail(su, reason, MailBoxDefine.REWARD_TYPE.ITEM, Tables.num(drawn, "item_id"), Tables.num(drawn, "item_num"));
            }
        }

        // Brings the timers up to now before each request: finished repairs, ad cool-downs, buffs
        // (an ended one is gone), the survival ticket refill, the tournament the user is in, and the
        // time last seen.
        void refresh(ServerUser su)
        {
            foreach (Item item in su.user.items.elements)
            {
                if (item.state == Item.ITEM_STATE.REPAIR && su.repair_end.TryGetValue(item.item_idx, out DateTime end))
                {
                    item.repair_remain_time = Math.Max(0, (int)Math.Ceiling((end - now).TotalSeconds));
                    if (item.repair_remain_time <= 0) finish_repair(su, item);
                }
                item.remain_ad_time = su.ad_ready.TryGetValue(item.item_idx, out DateTime ready) ? Math.Max(0, (int)Math.Ceiling((ready - now).TotalSeconds)) : 0;
            }

            foreach (BuffSkill buff in su.user.buffskill_inven.skills)
                buff.apply_remain_time = su.buff_end.TryGetValue(buff.buff_type, out DateTime until) ? Math.Max(0, (int)Math.Ceiling((until - now).TotalSeconds)) : 0;
            su.user.buffskill_inven.skills.RemoveAll(b => b.apply_remain_time <= 0);

            SurvivalState survival = su.user.survival_state;
            if (su.survival_refill_at != DateTime.MinValue)
            {
                while (survival.ticket < survival.max_ticket && su.survival_refill_at <= now)
                {
                    survival.ticket++;
                    su.survival_refill_at = survival.ticket < survival.max_ticket ? su.survival_refill_at.AddSeconds(SURVIVAL_REFILL_SEC) : DateTime.MinValue;
                }
                if (survival.ticket >= survival.max_ticket) su.survival_refill_at = DateTime.MinValue;
            }
            survival.remain_time = su.survival_refill_at == DateTime.MinValue ? 0 : Math.Max(0, (int)Math.Ceiling((su.survival_refill_at - now).TotalSeconds));

            refresh_tournament(su);
            su.last_seen = now;
            su.account.mailbox_count = su.mails.Count;
            su.user.items.update_capacity(su.account.item_inven);
        }

        void finish_repair(ServerUser su, Item item)
        {
            item.state = Item.ITEM_STATE.NORMAL;
            item.repair_remain_time = 0;
            su.repair_end.Remove(item.item_idx);
            su.account.working_craftsmen = Math.Max(0, su.account.working_craftsmen - 1);
        }

        // What every login answers: the user as the server holds it (its token included), with the
        // time away and the new attendance day, whose login bonus goes to the mailbox.
        User login_answer(ServerUser su)
        {
            UserAccount a = su.account;
            a.off_duration = (int)(now - su.last_seen).TotalSeconds;

            a.newday_attendance = 0;
            if (su.last_attendance.Date < now.Date)
            {
                su.last_attendance = now;
                int days = tables.rows("loginbonus_reward").Count;
                a.attendance_day = days == 0 ? 0 : a.attendance_day % days + 1;
                a.newday_attendance = 1;
                JObject bonus = tables.find("loginbonus_reward", a.attendance_day);
                if (Tables.num(bonus, "cash") > 0) add_mail(su, MailBoxDefine.REASON.ATTENDANCE, MailBoxDefine.REWARD_TYPE.CASH, 0, Tables.num(bonus, "cash"));
                if (Tables.num(bonus, "skill_id") > 0) add_mail(su, MailBoxDefine.REASON.ATTENDANCE, MailBoxDefine.REWARD_TYPE.SKILL, Tables.num(bonus, "skill_id"), 1);
                if (Tables.num(bonus, "gacha_id") > 0) add_gacha_mails(su, MailBoxDefine.REASON.ATTENDANCE, Tables.num(bonus, "gacha_id"), Tables.num(bonus, "gacha_count"));
            }
            refresh(su);
            return su.user;
        }
    }
}
