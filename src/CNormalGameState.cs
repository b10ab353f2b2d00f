using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Stage run: waves and bosses of the user's stage progress. A boss clear moves on to the next
/// stage; a game over goes back by the waves that were left and starts again from wave 1.
/// </summary>
public class CNormalGameState : MonoBehaviour, IState
{
    //========== [IState]
    public void on_enter()
    {
    }

    public void on_exit()
    {
    }

    public void on_message(Enum message, object param)
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        switch ((GameStateDefine.MESSAGE)message)
        {
            case GameStateDefine.MESSAGE.REFRESH_UI:
                CMain.show_normal_mode();
                break;
            case GameStateDefine.MESSAGE.SPAWN_MONSTER:
                // Big bosses may appear on every fifth stage of a stage run.
                game_manager.spawn_manager.spawn(game_manager.stage_manager.stage_type, true);
                break;
            case GameStateDefine.MESSAGE.CLEAR_WAVE:
                game_manager.stage_manager.next_wave();
                break;
            case GameStateDefine.MESSAGE.REACH_STAGE:
                reach_stage();
                break;
            case GameStateDefine.MESSAGE.GAMEOVER:
                StopCoroutine("routine_game_over");
                StartCoroutine("routine_game_over");
                break;
            case GameStateDefine.MESSAGE.DROP_ITEM:
                game_manager.stage_manager.item_drop((Vector3)param);
                break;
            case GameStateDefine.MESSAGE.SAVE:
                CSingletonMonobehaviour<CDataManager>.Instance.save_to_client();
                break;
            case GameStateDefine.MESSAGE.ON_APPLICATION_PAUSE:
                // Saved when the app goes to the background, so nothing is lost if it is killed
                // there.
                if ((bool)param)
                {
                    game_manager.save_user_game_info();
                }
                break;
            case GameStateDefine.MESSAGE.ON_SURVIVAL_TICKET_ADDED:
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainButton>().refresh_survival();
                break;
        }
    }
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// The boss of this stage is down: the next stage starts at wave 1, and the listeners (stage
    /// progress, ranking score and achievements) are told the stage now reached.
    /// </summary>
    private void reach_stage()
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        game_manager.stage_manager.next_stage();

        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_boss_killed();
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_reach_stage(game_manager.stage_manager.get_current_stage_num());

        CMainDay.show();
        game_manager.save_user_game_info();
    }

    /// <summary>
    /// After the game-over sequence the stage falls back by the waves that were left, the field is
    /// cleared and the run restarts at wave 1.
    /// </summary>
    private IEnumerator routine_game_over()
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        yield return StartCoroutine(game_manager.routine_game_over());

        game_manager.stage_manager.on_gameover();
        game_manager.stage_manager.return_stage();
        game_manager.stage_manager.clear_cached_drop_items();
        game_manager.save_user_game_info();

        CMainDay.show();
        game_manager.restart();
    }
    //==========
}
