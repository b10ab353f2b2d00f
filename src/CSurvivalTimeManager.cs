/*
 * Runs a one-second survival countdown against the user's stored survival state and refills
 * tickets when it expires. When time runs out, a full ticket count only raises a refresh event;
 * otherwise the server is asked for a ticket, and its reply restarts the countdown if time remains
 * and notifies the game state manager. It also tracks the current survival stage, which jumps by
 * more stages the faster a stage is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using GameServer.Models.userdata;

public class CSurvivalTimeManager : MonoBehaviour {
    public int current_stage { get; private set; }

    public void initialize()
    {
        restart_countdown();
    }

    public void reset_stage(int best_cleared_stage)
    {
        // Play resumes one past the best cleared stage: best 40 gives 41.
        current_stage = best_cleared_stage + 1;
    }

    public void increase_stage(float playing_time)
    {
        current_stage += calculate_jumping_stage(playing_time);
    }

    public static int calculate_jumping_stage(float playing_time)
    {
        // Faster clears jump further: 5.9 seconds gives 10, 9 seconds gives 3, and 12 seconds or
        // more gives 1.
        if (playing_time < 6f)
            return 10;
        if (playing_time < 8f)
            return 5;
        if (playing_time < 10f)
            return 3;
        if (playing_time < 12f)
            return 2;
        
        return 1;
    }

    public void restart_countdown()
    {
        // Stopping first keeps a single countdown running, so a restart never decreases the time
        // twice per second.
        StopAllCoroutines();
        StartCoroutine(routine_countdown());
    }

    IEnumerator routine_countdown()
    {
        while (true)
        {
            // Time decreases before the first wait, so a restart ticks immediately.
            CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.decrease_time();
            
            if (CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.is_time_end())
                break;
            
            yield return CMirotraUtility.WaitForRealSeconds(1);
        }
        
        // 풀충전인가?
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.has_max_ticket())
            CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_survival_ticket.Invoke();
        
        // 티켓보유갯수 +1
        else
            send_refill();
    }


    void send_refill()
    {
        CMirotraApiSender.add_survival_ticket(new System.Action<SurvivalState>(on_added_ticket));
    }

    void on_added_ticket(SurvivalState state)
    {     
        // A new countdown starts only while time remains in the updated state.
        if (!CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.is_time_end())
            restart_countdown();
            
        CSingletonMonobehaviour<CGameManager>.Instance.game_state_manager.send_state_message(GameStateDefine.MESSAGE.ON_SURVIVAL_TICKET_ADDED);
    }
}
