/*
 * The account section of user data: identity, token, currencies, counters, expedition timing, best
 * scores and limited purchases. Most members are plain properties filled by deserialization and
 * changed through small update_ setters. is_logged_in and calculate_reward_skillpoint read the
 * data manager singleton's user, not necessarily this instance.
 */
using GameServer.Models.Ranking;
using System;
using System.Collections.Generic;
using GameServer.Models.Account;
using GameServer.Models;

namespace GameServer.Models.userdata
{
    [System.Serializable]
    public class UserAccount
    {
        public long user_idx { get; set; }
        public string social_id { get; set; }
        public string nickname { get; set; }
        public byte state { get; set; }
        public long cash { get; set; }
        public int skill_point { get; set; }
        public int item_inven { get; set; }
        public int craftsman_inven { get; set; }
        public int working_craftsmen { get; set; }
        public int mailbox_count { get; set; }
        public byte expedition_now { get; set; }
        public int expedition_remain_time { get; set; }
        public int expedition_total_remain_time { get; set; }
        public int expedition_monster_day { get; set; }
        public byte is_first_enter_after_expedition { get; set; }
        public int ad_skip_count { get; set; }
        public InviteListAck invite_list { get; set; }
        /// <summary>
        /// is_logged_in treats a non-empty token on the current user as logged in.
        /// </summary>
        public string token;
        public byte presets_num;
        public CAchievementManager achievement_manager { get; set; }
        public string guest_id { get; set; }
        public DroneBox dronebox { get; set; }
        public int attendance_day { get; set; }
        public byte newday_attendance { get; set; }
        public float ban_remain_time { get; set; }
        public int off_duration { get; set; }
        public int national_flag {get;set;}
        public long best_score_classic { get; set; }
        public long best_score_survival { get; set; }
        public long best_score_expedition { get; set; }
        public byte facebook_like_count { get; set; }
        public List<LimitedInapp> limited_inapps { get; set; }
        public int item_bomb_count { get; set; }

        public UserAccount()
        {
            // Gives every newly constructed account an achievement manager, which
            // User.update_from_server calls refresh and register_events on.
            achievement_manager = new CAchievementManager();
        }

        public void update_cash(long cash) {
            this.cash = cash; }

        public void update_flag(int flag)
        {
            this.national_flag = flag;
        }
        
        public void update_ad_skip_count(int count)
        {
            this.ad_skip_count = count;
        }

		public void update_skillpoint(int skill_point)
        {
			this.skill_point = skill_point;
		}

        public void update_mailbox_count(int count)
        {
            this.mailbox_count = count;
        }

        /// <summary>
        /// Static method that checks the singleton's current user; it is not tied to any particular
        /// account instance.
        /// </summary>
        public static bool is_logged_in()
        {
            return !string.IsNullOrEmpty(CSingletonMonobehaviour<CDataManager>.Instance.user.account.token);
        }

        public void update_expedition_remain_time(int time)
        {
            expedition_remain_time = time;
        }

        public void decrease_expedition_remain_time()
        {
            // Decrements by one and stops at 0, so the value never goes negative.
            if(expedition_remain_time > 0)
                expedition_remain_time -= 1;
        }

        public void update_facebook_like(byte count)
        {
            this.facebook_like_count = count;
        }

        public bool is_received_facebook_like()
        {
            // Any count of 1 or more counts as received.
            return facebook_like_count >= 1;
        }

        /// <summary>
        /// Uses the stage before the current one, taken from the singleton's stage progress. The
        /// best score is the expedition best when expedition_now equals ON and the classic best
        /// otherwise, then raised to the stage if the stage is higher. For example, stage 12 with a
        /// classic best of 8 gives stage 11 and best 11.
        /// </summary>
        public int calculate_reward_skillpoint()
        {
            long stage = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage - 1;
            long best_score = 0;
            if (expedition_now == (byte)Account.EXPEDITION_STATE.ON)
            {
                best_score = best_score_expedition;
            }
            else
            {
                best_score = best_score_classic;
            }
            if (stage > best_score)
                best_score = stage;

            return RefExpeditionRewardJoin.calculate_skillpoint(stage, best_score, best_score_survival);
        }

        public void add_limited_inapp(int ref_inapp_id, int purchase_count)
        {
            // Updates an existing entry with the same id, or appends a new one. limited_inapps
            // must be non-null for the Find call.
            LimitedInapp limited_item = limited_inapps.Find(obj => obj.ref_inapp_id == ref_inapp_id);
            if (limited_item == null)
            {
                limited_inapps.Add(new LimitedInapp(ref_inapp_id, purchase_count));
                return;
            }
            limited_item.update(purchase_count);
        }
	}
}
