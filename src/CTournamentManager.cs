/*
 * Tracks tournament and expedition timers for the user and passes tournament actions to the game
 * server. initialize reads the user's account data. It starts a 15-minute join check and picks one
 * of three countdowns from the expedition state. An active expedition counts the account's own
 * remaining time down to zero, then saves and returns to the login page. Otherwise, the remaining
 * total time or the server's time until the next tournament is counted down locally, once per
 * second.
 */
using System.Collections;
using GameServer;
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;
using GameServer.Models.userdata;
using UnityEngine;

public class CTournamentManager : CSingletonMonobehaviour<CTournamentManager>
{
    /// <summary>
    /// Set only through update_exit_flag: true exactly when the flag byte is 1.
    /// </summary>
    public bool need_to_reset { get; private set; }
    public int remain_to_finish { get; private set; }
    public int remain_to_start { get; private set; }

    public bool can_join_tournament { get; private set; }
    /// <summary>
    /// The server's time left to join, stored even when no tournament is running.
    /// </summary>
    public int remain_to_join { get; private set; }

    private void Awake()
    {
        this.can_join_tournament = false;
        this.remain_to_start = 0;
    }

    public void initialize()
    {
        // Invoked by method name, first at once and then every 900 s (15 minutes). Renaming the
        // method silently stops the poll.
        this.InvokeRepeating("get_current_joinable_tournament", 0.0f, 900f);

        if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == (byte)Account.EXPEDITION_STATE.ON)
        {
            remain_to_finish = CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_remain_time;
            StartCoroutine(routine_countdown());
        }
        else
        {
            // No remaining total time, so the server is asked when the next tournament starts.
            if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_total_remain_time <= 0)
            {
                get_next_tournament_info();
            }
            else
            {
                remain_to_finish = CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_total_remain_time;
                // This countdown only changes the local counter; the account value stays
                // untouched, unlike in routine_countdown.
                StartCoroutine(routine_tournament_finish_countdown());
            }
        }
    }

    public void get_next_tournament_info()
    {
        CMirotraApiSender.get_next_tournament_info(response =>
        {
            // A null response leaves remain_to_start and any running countdown as they are.
            if (response != null)
            {
                this.remain_to_start = response.remain_to_start;
                // Each successful response starts another countdown coroutine on the same
                // remain_to_start field.
                StartCoroutine(routine_next_tournament_countdown());
            }
        });
    }

    public void get_current_joinable_tournament()
    {
        // Not logged in: no request is made. The repeating invoke tries again on its next tick.
        if (!GameServer.Models.userdata.UserAccount.is_logged_in())
        {
            Debug.LogError("서버에 로그인이 되지 않았습니다");
            return;
        }

        CMirotraApiSender.get_current_joinable_tournament(delegate (TournamentAck obj)
        {
            this.remain_to_join = obj.left_to_join;

            // No tournament index means nothing is running. An index with no join time left means
            // joining has closed. Only when both are positive can the user join.
            if (obj.tournament_idx <= 0)
            {
                Debug.Log("현재 진행중인 토너먼트가 없다.");
                this.can_join_tournament = false;
            }
            else if (obj.left_to_join <= 0)
            {
                Debug.Log("현재 토너먼트가 진행중이지만 참가 가능한 시간이 지났다.");
                this.can_join_tournament = false;
            }
            else
            {
                Debug.Log("참가 가능.");
                this.can_join_tournament = true;
            }

            // An active expedition marks the tournament as joinable even when the server reports
            // otherwise.
            if (!can_join_tournament)
                can_join_tournament = CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == (byte)Account.EXPEDITION_STATE.ON ? true : false;
        });
    }

    public void join_tournament()
    {
        CMirotraApiSender.join_tournament(delegate(TournamentJoinAck ack)
        {
            Debug.Log("토너먼트 시작");

            // The grade is announced to listeners before the game leaves for the login page.
            CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_expedition_grade.Invoke(ack.grade);
            CSingletonMonobehaviour<CGameManager>.Instance.move_to_login_page();
        });
    }

    public void get_tournament_ranking_list(System.Action<TournamentRankingAck> callback)
    {
        CMirotraApiSender.get_tournament_ranking_list(callback);
    }
    
    public void save_tournament_score(int stage_num)
    {
        // The server's reply is ignored.
        CMirotraApiSender.save_tournament_score(stage_num, delegate (ScoreAck obj)
        {
        });
    }

    public void reward_tournament_ranking()
    {
        CMirotraApiSender.reward_tournament_ranking(delegate (TournamentRewardAck obj)
        {

        });
    }

    private IEnumerator routine_countdown()
    {
        var sec = new WaitForSeconds(1f);

        // Each second decreases the account's stored time and mirrors it into remain_to_finish. If
        // the stored time is already zero or below, the loop is skipped and the expedition
        // finishes at once.
        while (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_remain_time > 0)
        {
            yield return sec;
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.decrease_expedition_remain_time();
            remain_to_finish = CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_remain_time;
        }

        on_expedition_finished();
    }
    
    private IEnumerator routine_next_tournament_countdown()
    {
        var sec = new WaitForSeconds(1f);

        while (remain_to_start > 0)
        {
            yield return sec;
            --remain_to_start;
        }
    }

    private IEnumerator routine_tournament_finish_countdown()
    {
        var sec = new WaitForSeconds(1f);

        while (remain_to_finish > 0)
        {
            yield return sec;
            --remain_to_finish;
        }
    }

    private void on_expedition_finished()
    {
        // The local save and the move to the login page happen only inside the callback, after the
        // server replies.
        CMirotraApiSender.save_wall(delegate (string response)
        {
            CSingletonMonobehaviour<CGameManager>.Instance.save();
            CSingletonMonobehaviour<CGameManager>.Instance.move_to_login_page();
        });
    }

    public void update_exit_flag(byte flag)
    {
        need_to_reset = flag==1?true:false;
    }
}
