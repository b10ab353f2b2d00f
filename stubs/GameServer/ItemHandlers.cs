// stand-in for the game's server: item paths. Stage drops and their boxes (gacha draws from the
// design tables), enhance, disassemble, repair by craftsmen over time, and the supply drone box.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Models;
using GameServer.Models.Account;
using GameServer.Models.Item;
using GameServer.Models.userdata;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServerHost
    {
        // Gacha and monster type of a drop by the monster that carries it.
        static int drop_gacha(ItemDropInfo.MONSTER_TYPE type) => type == ItemDropInfo.MONSTER_TYPE.BIGBOSS ? 3 : type == ItemDropInfo.MONSTER_TYPE.BOSS ? 2 : 1;
        static int drop_monster(ItemDropInfo.MONSTER_TYPE type) => type == ItemDropInfo.MONSTER_TYPE.BIGBOSS ? 301 : type == ItemDropInfo.MONSTER_TYPE.BOSS ? 201 : 101;

        void add_item_routes()
        {
            // One drop per wave of the stage; the last wave is the boss (a big boss every fifth
            // stage). Waves are the game's own count (RefLaboratory.calculate_wave with the cold
            // sleep laboratory skill).
            routes["itemdrop"] = r =>
            {
                ServerUser su = r.user;
                int stage = Math.Max(1, r.number("current_day"));
                LabSkill cold_sleep = su.user.lab_skill_inventory.find(RefLaboratory.COLD_SLEEP);
                int plus_wave = cold_sleep == null ? 0 : (int)(cold_sleep.level * Tables.real(tables.find("laboratory", RefLaboratory.COLD_SLEEP), "value"));
                int max_wave = RefLaboratory.calculate_wave(5, stage, plus_wave);
                su.drops.Clear();
                for (int wave = 1; wave <= max_wave; ++wave)
                {
                    ItemDropInfo.MONSTER_TYPE type = wave < max_wave ? ItemDropInfo.MONSTER_TYPE.NORMAL
                        : stage % 5 == 0 ? ItemDropInfo.MONSTER_TYPE.BIGBOSS : ItemDropInfo.MONSTER_TYPE.BOSS;
                    su.drops.Add(new PendingDrop { stage = stage, info = new ItemDropInfo { drop_item_idx = ++last_drop_idx, wave_number = wave, monster_type = type, ref_gacha_idx = drop_gacha(type) } });
                }
                return new ItemDropAck { drops = su.drops.Select(d => d.info).ToList() };
            };
            routes["itembox"] = r =>
            {
                PendingDrop drop = r.user.drops.FirstOrDefault(d => d.info.drop_item_idx == r.big("drop_item_idx")) ?? throw new ApiError(ErrorCode.SystemError, "no such drop");
                return open_drop(r.user, drop);
            };
            routes["itemboxall"] = r =>
            {
                var ack = new ItemBoxAllAck { items = new List<Item>() };
                foreach (PendingDrop drop in r.user.drops.Where(d => d.info.wave_number <= r.number("wave")).ToList())
                {
                    ItemDropOpenAck opened = open_drop(r.user, drop);
                    if (opened.item != null) ack.items.Add(opened.item);
                    ack.gold += opened.gold;
                }
                return ack;
            };

            // Costs the game's own upgrade price (CCoreSettings) in skill points.
            routes["itemenhance"] = r =>
            {
                Item item = find_item(r.user, r.big("item_idx"));
                if (item.state == Item.ITEM_STATE.BROKEN || item.state == Item.ITEM_STATE.REPAIR) throw new ApiError(ErrorCode.SystemError, "item not working");
                spend_skill_point(r.user, CCoreSettings.get_item_upgrade_cost(item.normal_payback, item.level));
                item.level++;
                return new ItemEnhanceAck { item_idx = item.item_idx, level = item.level, skill_point = r.user.account.skill_point };
            };
            routes["itemdisassemble"] = r =>
            {
                Item item = find_item(r.user, r.big("item_idx"));
                if (item.state == Item.ITEM_STATE.REPAIR) throw new ApiError(ErrorCode.SystemError, "item under repair");
                remove_item(r.user, item);
                r.user.account.skill_point += item.calculate_disassemble_reward_skillpoint();
                return new ItemDisassembleAck { item_idx = item.item_idx, skill_point = r.user.account.skill_point };
            };
            // Every broken item of the rarity that no preset wears.
            routes["itemdisassembleallbyrarity"] = r =>
            {
                ServerUser su = r.user;
                List<Item> targets = su.user.items.find_all(x => x.state == Item.ITEM_STATE.BROKEN &&
                    Tables.num(tables.find("item_list", x.ref_item_idx), "rarity") == r.number("rarity") && !su.user.team_presets.is_equip_currently(x.item_idx));
                foreach (Item item in targets)
                {
                    remove_item(su, item);
                    su.account.skill_point += item.broken_payback;
                }
                return new ItemDisassembleAllAck { items = targets.Select(x => x.item_idx).ToList(), skill_point = su.account.skill_point };
            };

            // A repair takes a free craftsman for its rarity's fix time.
            routes["itemrepair"] = r =>
            {
                ServerUser su = r.user;
                Item item = find_item(su, r.big("item_idx"));
                if (item.state != Item.ITEM_STATE.BROKEN) throw new ApiError(ErrorCode.SystemError, "item not broken");
                if (su.account.working_craftsmen >= su.account.craftsman_inven) throw new ApiError(ErrorCode.NoMoreCraftsman);
                int duration = Tables.num(tables.find("item_rarity", Tables.num(tables.find("item_list", item.ref_item_idx), "rarity")), "fix_time");
                su.account.working_craftsmen++;
                item.state = Item.ITEM_STATE.REPAIR;
                item.repair_remain_time = duration;
                su.repair_end[item.item_idx] = now.AddSeconds(duration);
                return new ItemRepairAck { item_idx = item.item_idx, duration = duration, working_craftsmen = su.account.working_craftsmen };
            };
            routes["itemrepaircancel"] = r =>
            {
                ServerUser su = r.user;
                Item item = find_item(su, r.big("item_idx"));
                if (item.state != Item.ITEM_STATE.REPAIR) throw new ApiError(ErrorCode.SystemError, "item not under repair");
                su.repair_end.Remove(item.item_idx);
                item.state = Item.ITEM_STATE.BROKEN;
                item.repair_remain_time = 0;
                su.account.working_craftsmen = Math.Max(0, su.account.working_craftsmen - 1);
                return new ItemRepairCancelAck { item_idx = item.item_idx, working_craftsmen = su.account.working_craftsmen };
            };
            // Cash finishes the repair at the game's price (CCoreSettings.get_repair_finish_cost);
            // an ad cuts the time and then cools down; an ad-skip ticket cuts it without the wait.
            routes["itemrepairtime"] = r =>
            {
                ServerUser su = r.user;
                Item item = find_item(su, r.big("item_idx"));
                var type = (ItemDefine.RepairTimeRequestType)r.number("type");
                if (item.state != Item.ITEM_STATE.REPAIR) throw new ApiError(ErrorCode.SystemError, "item not under repair");
                switch (type)
                {
                    case ItemDefine.RepairTimeRequestType.CASH:
                        spend_cash(su, CCoreSettings.get_repair_finish_cost(item.repair_remain_time));
                        finish_repair(su, item);
                        break;
                    case ItemDefine.RepairTimeRequestType.AD:
                        if (item.remain_ad_time > 0) throw new ApiError(ErrorCode.SystemError, "ad not ready");
                        su.ad_ready[item.item_idx] = now.AddSeconds(REPAIR_AD_COOLDOWN_SEC);
                        su.repair_end[item.item_idx] = su.repair_end[item.item_idx].AddSeconds(-REPAIR_AD_CUT_SEC);
                        break;
                    case ItemDefine.RepairTimeRequestType.AD_SKIP_TICKET:
                        if (su.account.ad_skip_count <= 0) throw new ApiError(ErrorCode.SystemError, "no ad skip left");
                        su.account.ad_skip_count--;
                        su.repair_end[item.item_idx] = su.repair_end[item.item_idx].AddSeconds(-REPAIR_AD_CUT_SEC);
                        break;
                }
                refresh(su);
                return new ItemRepairTimeAck { request_type = type, item = item, user_cash = su.account.cash, working_craftsmen = su.account.working_craftsmen, ad_skip_count = su.account.ad_skip_count };
            };

            // The drone brings one advertising offer, picked by its chance; the next comes after
            // the interval.
            routes["opendronebox"] = r =>
            {
                DroneBox box = r.user.account.dronebox;
                JObject offer = Tables.pick(random, tables.rows("advertising"), "adv_chance");
                box.ref_adv_idx = Tables.num(offer, "idx");
                box.remain_sec = DRONE_INTERVAL_SEC;
                return new OpenDroneBoxAck { ref_adv_idx = box.ref_adv_idx, remain_time = box.remain_sec };
            };
            routes["takedronebox"] = r =>
            {
                ServerUser su = r.user;
                JObject offer = tables.find("advertising", su.account.dronebox.ref_adv_idx) ?? throw new ApiError(ErrorCode.SystemError, "no drone box open");
                if (r.number("use_ad_skip") == 1)
                {
                    if (su.account.ad_skip_count <= 0) throw new ApiError(ErrorCode.SystemError, "no ad skip left");
                    su.account.ad_skip_count--;
                }
                su.account.dronebox.ref_adv_idx = 0;
                var ack = new TakeDroneBoxAck { received_items = new List<Item>() };
                if (Tables.num(offer, "reward_cash") > 0)
                {
                    ack.reward_type = MailBoxDefine.REWARD_TYPE.CASH;
                    su.account.cash += Tables.num(offer, "reward_cash");
                }
                else if (Tables.num(offer, "reward_skill") > 0)
                {
                    // A buff skill comes as a buff; an active skill is granted by its index.
                    ack.reward_type = MailBoxDefine.REWARD_TYPE.SKILL;
                    int skill_idx = Tables.num(offer, "reward_skill");
                    if (Tables.num(tables.find("skill_list", skill_idx), "skill_group") == 3)
                    {
                        ack.received_skill = give_buff(su, skill_idx);
                    }
                    ack.refskill_idx = skill_idx;
                }
                else
                {
                    ack.reward_type = MailBoxDefine.REWARD_TYPE.ITEM;
                    for (int i = 0; i < Tables.num(offer, "reward_gacha_count") && has_room(su); ++i)
                    {
                        JObject drawn = tables.draw_gacha(random, Tables.num(offer, "reward_gacha_id"));
                        if (drawn != null) ack.received_items.Add(make_item(su, Tables.num(drawn, "item_id"), Item.ITEM_STATE.BROKEN, Tables.num(drawn, "item_num")));
                    }
                }
                ack.user_cash = su.account.cash;
                ack.remain_ad_skip_count = su.account.ad_skip_count;
                return ack;
            };
        }

        // A drop's box: a draw of its gacha, a broken item to repair; with the inventory full it
        // pays the gold of the monster that carried it (a tenth of its CCoreSettings health, as the
        // game's get_monster_gold), raised by the user's gold buff.
        ItemDropOpenAck open_drop(ServerUser su, PendingDrop drop)
        {
            su.drops.Remove(drop);
            JObject drawn = tables.draw_gacha(random, drop.info.ref_gacha_idx);
            if (drawn != null && has_room(su))
                return new ItemDropOpenAck { result = ItemDropOpenAck.RewardResult.Item, item = make_item(su, Tables.num(drawn, "item_id"), Item.ITEM_STATE.BROKEN, Tables.num(drawn, "item_num")) };
            float status = (float)Tables.real(tables.find("monster_type", drop_monster(drop.info.monster_type)), "status");
            double gold = CCoreSettings.get_monster_health(drop.stage, drop.info.wave_number, status) * 0.1 * (1.0 + (su.user.buffskill_inven.find("gold_chance")?.buff_value ?? 0f));
            return new ItemDropOpenAck { result = ItemDropOpenAck.RewardResult.Gold, gold = gold };
        }

        // Gone from the inventory and from every preset that wore it (a weapon slot goes back to
        // the hero's basic weapon).
        void remove_item(ServerUser su, Item item)
        {
            su.user.items.remove(item);
            su.repair_end.Remove(item.item_idx);
            su.ad_ready.Remove(item.item_idx);
            take_off_everywhere(su, item.item_idx);
        }
    }
}
