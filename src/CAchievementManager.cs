/*
 * Keeps the player's achievement list in step with game events and sends changed entries to the
 * server through CMirotraApiSender. update(list) takes the server list, adds a fresh entry for
 * each table group the list lacks, then sorts it for display. register_events subscribes private
 * handlers to CGameEventNotifier. Each handler looks up its entry by RefAchievement.Type, changes
 * its progress and usually saves it at once. Tap counts build up in memory and are only saved when
 * a stage is reached. Handlers read the list set by update(list), so that call is expected before
 * events arrive.
 */
using UnityEngine;
using System.Collections.Generic;

using GameServer.Models;
using GameServer.Models.Account;

public class CAchievementManager
{
    /// <summary>
    /// Holds the list passed to update(list), which fill then extends and sort then reorders in
    /// place.
    /// </summary>
    public List<Achievement> achievements { get; set; }

    /// <summary>
    /// Each handler is removed before it is added, so calling this again leaves one subscription
    /// per event instead of stacking duplicates; removing a delegate that was never added does
    /// nothing in C#.
    /// </summary>
    public void register_events()
    {
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_reach_stage -= on_reach_stage;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_registered -= on_hero_registered;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_levelup -= on_hero_levelup;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_boss_killed -= on_boss_killed;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_tap -= on_tap;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_use_skill -= on_use_skill;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_join_expedition -= on_join_expedition;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_expedition_grade -= on_expedition_grade;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_item -= on_collect_item;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_upgrade_item -= on_upgrade_item;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_get_supply_box -= on_supply_box;

        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_reach_stage += on_reach_stage;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_registered += on_hero_registered;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_hero_levelup += on_hero_levelup;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_boss_killed += on_boss_killed;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_tap += on_tap;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_use_skill += on_use_skill;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_join_expedition += on_join_expedition;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_expedition_grade += on_expedition_grade;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_item += on_collect_item;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_upgrade_item += on_upgrade_item;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_get_supply_box += on_supply_box;



        // The gold event goes to check_user_gold, with the same remove-then-add pattern.
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_gold -= check_user_gold;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_gold += check_user_gold;
    }

    /// <summary>
    /// Replaces the whole list, then refresh adds the missing groups and rebuilds the display
    /// order.
    /// </summary>
    public void update(List<Achievement> list)
    {
        achievements = list;
        refresh();
    }

    /// <summary>
    /// Merges one entry into the existing entry with the same group_id, through Achievement.update;
    /// the list is not re-sorted here.
    /// </summary>
    public void update(Achievement achievement)
    {
        Achievement data = find(achievement.group_id);
        data.update(achievement);
    }

    /// <summary>
    /// Returns early until update(list) has supplied a list; fill must run before sort so that new
    /// entries are ordered too.
    /// </summary>
    public void refresh()
    {
        if (achievements == null)
        {
            return;
        }

        fill();

        sort();
    }

    /// <summary>
    /// Display order: entries with an unclaimed reward come first, then unfinished before finished,
    /// then the smaller percentage still remaining toward the next tier, and last the group id.
    /// Example: condition 100 with progress 80 leaves 20%, and condition 50 with progress 10 leaves
    /// 80%, so the first entry sorts earlier.
    /// </summary>
    private void sort()
    {
        achievements.Sort((x, y) =>
        {
            if (x.has_remain_reward() == true && y.has_remain_reward() == false)
            {
                return -1;
            }

            if (x.has_remain_reward() == false && y.has_remain_reward() == true)
            {
                return 1;
            }

            if (x.is_finished() == true && y.is_finished() == false)
            {
                return 1;
            }

            if (x.is_finished() == false && y.is_finished() == true)
            {
                return -1;
            }

            RefAchievement left_ref = RefAchievement.find(x.group_id, x.next_reward_tier);
            RefAchievement right_ref = RefAchievement.find(y.group_id, y.next_reward_tier);

            long remain_left = left_ref.condition - x.progress;
            long remain_right = right_ref.condition - y.progress;

            // The cast truncates, so one third remaining gives 33.
            int left_percent = (int)(((double)remain_left / (double)left_ref.condition) * 100.0);
            int right_percent = (int)(((double)remain_right / (double)right_ref.condition) * 100.0);

            if (left_percent < right_percent)
            {
                return -1;
            }
            else if (right_percent < left_percent)
            {
                return 1;
            }

            return left_ref.group.CompareTo(right_ref.group);
        });
    }

    /// <summary>
    /// Walks the achievement table and appends a new Achievement for each group not already in the
    /// list. prev_group also skips a row whose group equals the one appended just before, so
    /// several rows of one group in a row add one entry.
    /// </summary>
    private void fill()
    {
        int prev_group = 0;
        foreach (KeyValuePair<int, RefAchievement> pair in CSingletonMonobehaviour<CTableManager>.Instance.achievement)
        {
            RefAchievement ref_achievement = pair.Value;

            if (achievements.Exists(obj => obj.group_id == ref_achievement.group))
            {
                continue;
            }

            if (ref_achievement.group == prev_group)
            {
                continue;
            }

            prev_group = ref_achievement.group;

            achievements.Add(new Achievement(ref_achievement));
        }
    }
    /// <summary>
    /// Counts the entries that still have an unclaimed reward.
    /// </summary>
    public int get_remain_reward_count()
    {
        List<Achievement> remains = achievements.FindAll(obj => obj.has_remain_reward());
        return remains.Count;
    }
    /// <summary>
    /// Maps the type to its table row, then returns the list entry with that row's group; List.Find
    /// gives null when none matches.
    /// </summary>
    public Achievement find(RefAchievement.Type type)
    {
        RefAchievement reference = RefAchievement.find(type);
        return achievements.Find(obj => obj.group_id == reference.group);
    }
    /// <summary>
    /// Lookup by group id, used when merging a single server entry.
    /// </summary>
    private Achievement find(int group_id)
    {
        return achievements.Find(obj => obj.group_id == group_id);
    }

    /// <summary>
    /// Compares progress against the goal the caller passes, not against a table condition.
    /// </summary>
    public bool is_achieved(RefAchievement.Type type, int goal)
    {
        Achievement a = find(type);
        return a.progress >= goal;
    }

    private void on_reach_stage(int stage)
    {
        // e.g. current: 16 -> save: 17 -> 16 was cleared, 17 is in wall
        stage -= 1;

        // Stage progress is set to an absolute value rather than incremented. Example: an argument
        // of 17 stores 16.
        Achievement stage_acv = find(RefAchievement.Type.REACH_STAGE);
        stage_acv.progress = stage;

        // The server's reply string is ignored here and by every other save in this class.
        CMirotraApiSender.save_achievements(stage_acv, (string result) => { });

        // Outside an expedition (expedition_now 0) the stage goes to the single classic ranking;
        // otherwise it goes to the tournament score.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == 0)
        {
            CMirotraApiSender.save_score(GameServer.Models.Ranking.RankingDefine.MODE.SINGLE_CLASSIC, stage );
        }
        else
        {
            CSingletonMonobehaviour<CTournamentManager>.Instance.save_tournament_score(stage);
        }

        // The reply is handled by on_stage_clared, which passes on any items it received.
        CMirotraApiSender.save_stage_progress(on_stage_clared);
        CMirotraApiSender.save_wall();
        // Gold is re-checked and the tap total built up since the last stage is saved here,
        // because on_tap never saves.
        check_user_gold(CSingletonMonobehaviour<CDataManager>.Instance.user.gold);
        save_tap();

        CAnalyticsManager.stage_clear(stage);


        // Uses the decremented value, so an argument of 51 or more triggers the survival ticket
        // refresh.
        if (stage >= 50)
        {
            CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_survival_ticket();
        }

        // Raised after all progress updates so that listeners see the new counts.
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_achievement_count();
    }

    /// <summary>
    /// Forwards received items only when the ack lists at least one.
    /// </summary>
    private void on_stage_clared(StageClearAck ack)
    {
        if (ack.items.Count > 0)
        {
            CSingletonMonobehaviour<CGameManager>.Instance.on_new_item_received(ack.items);
        }
    }

    /// <summary>
    /// Sets total hero level as an absolute value, so registering a hero and levelling one up can
    /// share this method.
    /// </summary>
    private void send_hero_progress()
    {
        Achievement hero_acv = find(RefAchievement.Type.REACH_TOTAL_HERO_LEVEL);
        hero_acv.progress = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_total_hero_level();

        CMirotraApiSender.save_achievements(hero_acv, (string result) => { });
    }

    private void on_hero_registered()
    {
        send_hero_progress();
    }
    private void on_hero_levelup()
    {
        send_hero_progress();
    }
    /// <summary>
    /// This and the item, upgrade, supply box and skill handlers add one to their counter and save
    /// it at once, so each event causes one server save.
    /// </summary>
    private void on_boss_killed()
    {
        Achievement boss_acv = find(RefAchievement.Type.KILL_BOSSES);
        boss_acv.increase_one();

        CMirotraApiSender.save_achievements(boss_acv, (string result) => { });
    }

    private void on_use_skill()
    {
        Achievement skill_acv = find(RefAchievement.Type.SKILLS);
        skill_acv.increase_one();

        CMirotraApiSender.save_achievements(skill_acv, (string result) => { });
    }

    private void on_join_expedition()
    {
    }
    private void on_expedition_grade(byte grade)
    {
    }

    private void on_collect_item()
    {
        Achievement item_acv = find(RefAchievement.Type.COLLECT_ITEM);
        item_acv.increase_one();

        CMirotraApiSender.save_achievements(item_acv, (string result) => { });
    }
    private void on_upgrade_item()
    {
        Achievement item_acv = find(RefAchievement.Type.UPGRADE_ITEM);
        item_acv.increase_one();

        CMirotraApiSender.save_achievements(item_acv, (string result) => { });
    }

    private void on_supply_box()
    {
        Achievement item_acv = find(RefAchievement.Type.SUPPLY_BOX);
        item_acv.increase_one();

        CMirotraApiSender.save_achievements(item_acv, (string result) => { });
    }
    /// <summary>
    /// Sets gold progress from current gold, truncated to long (1234.9 becomes 1234). It is saved
    /// only when is_finished_over is true; otherwise the change stays local.
    /// </summary>
    private void check_user_gold(double gold)
    {
        Achievement gold_acv = find(RefAchievement.Type.COLLECT_GOLD);
        gold_acv.update((long)gold);

        if (gold_acv.is_finished_over() == true)
        {
            CMirotraApiSender.save_achievements(gold_acv, (string result) => { });
        }
    }


    /// <summary>
    /// Increments in memory only; save_tap sends the total later. A missing tap entry is ignored.
    /// </summary>
    private void on_tap()
    {
        Achievement tap_acv = find(RefAchievement.Type.TAPS);
        if (tap_acv == null)
        {
            return;
        }

        tap_acv.increase_one();
    }
    /// <summary>
    /// Sends the current tap entry; called from on_reach_stage.
    /// </summary>
    private void save_tap()
    {
        Achievement tap_acv = find(RefAchievement.Type.TAPS);
        if( tap_acv == null )
        {
            return;
        }

        CMirotraApiSender.save_achievements(tap_acv, (string result) => { });
    }
}
