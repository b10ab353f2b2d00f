// stand-in for the game's server: scores and modes. The single-play rankings, the tournament
// (expedition) that runs in back-to-back rounds from the server's start, survival tickets, and
// friends' scores and support.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Models;
using GameServer.Models.Account;
using GameServer.Models.Game;
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;
using GameServer.Models.userdata;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServerHost
    {
        const int TOURNAMENT_SEC = 86400;
        const int TOURNAMENT_JOIN_CLOSE_SEC = 3600;   // joining closes this long before the end
        const int RANKING_TOP = 10, RANKING_AROUND = 1;   // the lists' ten rows, and one above and below the user

        readonly DateTime tournament_epoch = now;
        // Tournament idx -> user_idx -> best stage of that round.
        readonly Dictionary<long, Dictionary<long, long>> tournament_scores = new Dictionary<long, Dictionary<long, long>>();

        long current_tournament => (long)((now - tournament_epoch).TotalSeconds / TOURNAMENT_SEC) + 1;
        int tournament_left_to_end => TOURNAMENT_SEC - (int)((now - tournament_epoch).TotalSeconds % TOURNAMENT_SEC);
        int tournament_left_to_join => Math.Max(0, tournament_left_to_end - TOURNAMENT_JOIN_CLOSE_SEC);

        Dictionary<long, long> scores_of(long tournament_idx)
        {
            if (!tournament_scores.TryGetValue(tournament_idx, out Dictionary<long, long> scores))
                tournament_scores[tournament_idx] = scores = new Dictionary<long, long>();
            return scores;
        }

        void refresh_tournament(ServerUser su)
        {
            UserAccount a = su.account;
            bool in_current = su.tournament_joined == current_tournament;
            a.expedition_now = (byte)(in_current ? 1 : 0);
            a.expedition_remain_time = in_current ? tournament_left_to_end : 0;
            a.expedition_total_remain_time = in_current ? TOURNAMENT_SEC : 0;
            a.is_first_enter_after_expedition = (byte)(su.tournament_joined > 0 && !in_current && !su.tournament_rewarded ? 1 : 0);
        }

        void add_ranking_routes()
        {
            // Reading (no form, mode in the query) lists the mode's best scores; saving (a form)
            // keeps the better score.
            routes["singleplayscores"] = r =>
            {
                var mode = (RankingDefine.MODE)r.number("mode");
                Func<ServerUser, long> score = mode == RankingDefine.MODE.SURVIVAL ? (Func<ServerUser, long>)(u => u.account.best_score_survival) : u => u.account.best_score_classic;
                if (r.has_form)
                {
                    UserAccount a = r.user.account;
                    if (mode == RankingDefine.MODE.SURVIVAL) a.best_score_survival = Math.Max(a.best_score_survival, r.number("stage"));
                    else a.best_score_classic = Math.Max(a.best_score_classic, r.number("stage"));
                    return new ScoreAck();
                }
                var ranked = rank(users, score, r.user);
                return new RankingInfoAck { list = ranked.top, around_user = ranked.around, userinfo = ranked.mine };
            };

            routes["tournament"] = r => new TournamentAck
            {
                tournament_idx = current_tournament, left_to_join = tournament_left_to_join, left_to_end = tournament_left_to_end,
                joined_info = new TournamentJoinedInfo { idx = r.user.tournament_joined, grade = r.user.grade, reward_received = r.user.tournament_rewarded },
            };
            routes["tournamentnext"] = r => new TournamentNextInfoAck { remain_to_start = tournament_left_to_end };
            // Joining mails the skill points the start popup promises and the boxes of the stage's
            // band, and plays on one of the expedition maps (2 to 4, by round).
            routes["tournamentjoin"] = r =>
            {
                ServerUser su = r.user;
                if (su.tournament_joined != current_tournament)
                {
                    if (tournament_left_to_join <= 0) throw new ApiError(ErrorCode.SystemError, "tournament closed");
                    su.tournament_joined = current_tournament;
                    su.tournament_rewarded = false;
                    scores_of(current_tournament)[su.account.user_idx] = 0;
                    int stage = r.number("stage");
                    su.account.expedition_monster_day = stage;
                    JObject band = tables.rows("expedition_reward_join").FirstOrDefault(x => Tables.num(x, "stage_min") <= stage && stage <= Tables.num(x, "stage_max"));
                    int points = reward_skillpoint(su, stage);
                    if (points > 0) add_mail(su, MailBoxDefine.REASON.TOURNAMENT_JOIN, MailBoxDefine.REWARD_TYPE.SKILL_POINT, 0, points);
                    if (Tables.num(band, "gacha_id") > 0) add_gacha_mails(su, MailBoxDefine.REASON.TOURNAMENT_JOIN, Tables.num(band, "gacha_id"), Tables.num(band, "gacha_count"));
                    refresh(su);
                }
                byte map_idx = (byte)(2 + (current_tournament - 1) % 3);
                su.user.stage_progress.update_map(map_idx);      // the next login loads the expedition map
                return new TournamentJoinAck { grade = su.grade, map_idx = map_idx, remain_sec = tournament_left_to_end };
            };
            // The same path reads the round's ranking (no form) or saves a stage (a form).
            routes["tournamentscore"] = r =>
            {
                ServerUser su = r.user;
                Dictionary<long, long> scores = scores_of(current_tournament);
                if (r.has_form)
                {
                    if (su.tournament_joined != current_tournament) throw new ApiError(ErrorCode.SystemError, "not in this tournament");
                    scores[su.account.user_idx] = Math.Max(scores[su.account.user_idx], r.number("stage"));
                    su.account.best_score_expedition = Math.Max(su.account.best_score_expedition, r.number("stage"));
                    return new ScoreAck();
                }
                var ranked = rank(users.Where(u => scores.ContainsKey(u.account.user_idx)), u => scores[u.account.user_idx], su);
                return new TournamentRankingAck { top_list = ranked.top, around_user = ranked.around, grade = su.grade, remain_time = tournament_left_to_end, total_count = scores.Count };
            };
            routes["tournamenttotalscore"] = r =>
            {
                var ranked = rank(users, u => u.account.best_score_expedition, r.user);
                return new TournamentFameRankingAck { top_list = ranked.top, around_user = ranked.around };
            };
            routes["tournamentfamescore"] = r =>
            {
                var ranked = rank(users, u => u.grade * 1000000000L + u.account.best_score_expedition, r.user);
                foreach (UserRankingInfo info in ranked.top.Concat(ranked.around)) info.score = users.First(u => u.account.user_idx == info.user_idx).account.best_score_expedition;
                return new TournamentFameRankingAck { top_list = ranked.top, around_user = ranked.around };
            };
            // After a round the user joined has ended: the reward row of the user's place (as a
            // share of the field) goes to the mailbox as cash and boxes, and may raise the grade.
            routes["tournamentreward"] = r =>
            {
                ServerUser su = r.user;
                var ack = new TournamentRewardAck();
                if (su.tournament_joined > 0 && su.tournament_joined != current_tournament && !su.tournament_rewarded)
                {
                    su.tournament_rewarded = true;
                    Dictionary<long, long> scores = scores_of(su.tournament_joined);
                    long mine = scores[su.account.user_idx];
                    int place = scores.Values.Count(x => x > mine) + 1;
                    float share = (float)(place - 1) / scores.Count;
                    JObject row = tables.rows("expedition_reward_ranking").Where(x => Tables.real(x, "percent_min") <= share)
                        .OrderByDescending(x => Tables.real(x, "percent_min")).FirstOrDefault();
                    if (row != null)
                    {
                        ack.ref_expedition_reward_ranking_idx = Tables.num(row, "idx");
                        if (Tables.num(row, "cash") > 0) add_mail(su, MailBoxDefine.REASON.TOURNAMENT_RANKING, MailBoxDefine.REWARD_TYPE.CASH, 0, Tables.num(row, "cash"));
                        add_gacha_mails(su, MailBoxDefine.REASON.TOURNAMENT_RANKING, Tables.num(row, "gacha_id"), Tables.num(row, "gacha_count"));
                        int top_grade = tables.rows("expedition_grade").Max(x => Tables.num(x, "idx"));
                        su.grade = (byte)Math.Min(top_grade, su.grade + Tables.num(row, "grade_up"));
                    }
                    if (place <= 3) su.tournament_places[place - 1]++;
                    refresh(su);
                }
                ack.mailbox_count = su.mails.Count;
                return ack;
            };

            // A run takes a ticket; spent tickets come back one per refill time.
            routes["survivalstart"] = r =>
            {
                ServerUser su = r.user;
                SurvivalState state = su.user.survival_state;
                if (state.ticket <= 0) throw new ApiError(ErrorCode.SystemError, "no survival ticket");
                state.ticket--;
                if (su.survival_refill_at == DateTime.MinValue) su.survival_refill_at = now.AddSeconds(SURVIVAL_REFILL_SEC);
                refresh(su);
                return state;
            };
            routes["survivalticket"] = r => r.user.user.survival_state;
            // The run ended on the stage sent, so the one before it is cleared.
            routes["survivalend"] = r =>
            {
                ServerUser su = r.user;
                SurvivalState state = su.user.survival_state;
                state.cleared_stage = Math.Max(state.cleared_stage, r.number("stage") - 1);
                su.account.best_score_survival = Math.Max(su.account.best_score_survival, state.cleared_stage);
                return new SurvivalEndAck { cleared_stage = state.cleared_stage, refill_remain_time = state.remain_time, remain_mail_count = su.mails.Count };
            };
            // A run given up keeps its ticket spent, as the game shows it.
            routes["survivalcancel"] = r => new SurvivalCancelAck { refill_remain_time = r.user.user.survival_state.remain_time };

            // The friends named (by social id) who play here, and the user, with their classic
            // bests.
            routes["friendscore"] = r =>
            {
                ServerUser su = r.user;
                var ids = new HashSet<string>((r.text("ids") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
                var list = users.Where(u => u == su || (u.account.social_id != null && ids.Contains(u.account.social_id)))
                    .Select(u => new FriendScoreSlot
                    {
                        social_id = u.account.social_id, nickname = u.account.nickname, score = u.account.best_score_classic, language_idx = u.language,
                        flag = u.account.national_flag, is_mine = u == su, support_remain_time = support_remain(su, u.account.social_id),
                    }).ToList();
                return new FriendScoreAck { list = list };
            };
            // Support sends the friend the friend-support buff by mail, once a day per friend.
            routes["friendsupport"] = r =>
            {
                ServerUser su = r.user;
                string target_id = r.text("target_id");
                ServerUser friend = find_by_social(target_id) ?? throw new ApiError(ErrorCode.NotFoundAccount, "no such friend");
                if (support_remain(su, target_id) > 0) throw new ApiError(ErrorCode.SystemError, "support cooling down");
                su.supported[target_id] = now.AddSeconds(FRIEND_SUPPORT_COOLDOWN_SEC);
                JObject buff = tables.rows("skill_list").FirstOrDefault(x => (string)x["name"] == "FriendSupport");
                if (buff != null) add_mail(friend, MailBoxDefine.REASON.EVENT, MailBoxDefine.REWARD_TYPE.SKILL, Tables.num(buff, "idx"), 1);
                return new FriendSupportAck { remain_time = support_remain(su, target_id) };
            };
        }

        static float support_remain(ServerUser su, string social_id) =>
            social_id != null && su.supported.TryGetValue(social_id, out DateTime until) ? (float)Math.Max(0, (until - now).TotalSeconds) : 0f;

        // Users by score (ties by who came first): the top of the list, the places around the
        // user, and the user's own entry.
        (List<UserRankingInfo> top, List<UserRankingInfo> around, UserRankingInfo mine) rank(IEnumerable<ServerUser> field, Func<ServerUser, long> score, ServerUser me)
        {
            List<ServerUser> ordered = field.OrderByDescending(score).ThenBy(u => u.account.user_idx).ToList();
            UserRankingInfo info(int i) => new UserRankingInfo
            {
                user_idx = ordered[i].account.user_idx, nickname = ordered[i].account.nickname, language_idx = ordered[i].language,
                flag = ordered[i].account.national_flag, rank = i + 1, percentage = 100f * (i + 1) / ordered.Count, score = score(ordered[i]),
                grade = ordered[i].grade, rank_first = ordered[i].tournament_places[0], rank_second = ordered[i].tournament_places[1], rank_third = ordered[i].tournament_places[2],
            };
            int at = ordered.IndexOf(me);
            var top = Enumerable.Range(0, Math.Min(RANKING_TOP, ordered.Count)).Select(info).ToList();
            var around = at < 0 ? new List<UserRankingInfo>() :
                Enumerable.Range(Math.Max(0, at - RANKING_AROUND), Math.Min(ordered.Count, at + RANKING_AROUND + 1) - Math.Max(0, at - RANKING_AROUND)).Select(info).ToList();
            return (top, around, at < 0 ? null : info(at));
        }
    }
}
