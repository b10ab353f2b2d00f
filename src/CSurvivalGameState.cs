using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Survival run. The stage is the survival manager's own counter, started by
/// CGameManager.on_survival_started, and every wave is played at wave 1: each clear jumps ahead by
/// the clear time. The state is its own stage getter while it is current.
/// </summary>
public class CSurvivalGameState : MonoBehaviour, IState, IStageGetter
{
    //========== [IState]
    /// <summary>
    /// The stage run's zombies and drops are removed, then the battle restarts on the survival
    /// stage.
    /// </summary>
    public void on_enter()
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        game_manager.spawn_manager.destroy_all();
        game_manager.stage_manager.clear_cached_drop_items();
        game_manager.stage_manager.change_stage_getter(this);
        game_manager.restart();
    }

    /// <summary>
    /// The stage run's getter comes back, and its stage restarts at wave 1 with the field cleared.
    /// </summary>
    public void on_exit()
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        game_manager.stage_manager.change_stage_getter(new CNormalModeStageGetter());
        game_manager.stage_manager.return_stage();
    }

    public void on_message(Enum message, object param)
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        switch ((GameStateDefine.MESSAGE)message)
        {
            case GameStateDefine.MESSAGE.REFRESH_UI:
                CMain.show_survival_mode();
                break;
            case GameStateDefine.MESSAGE.SPAWN_MONSTER:
                game_manager.spawn_manager.spawn(game_manager.stage_manager.stage_type, false);
                break;
            case GameStateDefine.MESSAGE.CLEAR_WAVE:
            case GameStateDefine.MESSAGE.REACH_STAGE:
                game_manager.survival_manager.increase_stage(game_manager.battle_time_manager.get_clear_time());
                break;
            case GameStateDefine.MESSAGE.GAMEOVER:
                StopCoroutine("routine_game_over");
                StartCoroutine("routine_game_over");
                break;
            case GameStateDefine.MESSAGE.SAVE:
                CSingletonMonobehaviour<CDataManager>.Instance.save_to_client();
                break;
            case GameStateDefine.MESSAGE.ON_APPLICATION_PAUSE:
                if ((bool)param)
                {
                    game_manager.save_user_game_info();
                }
                break;
            case GameStateDefine.MESSAGE.CANCEL_SURVIVAL:
                // The server has already taken the cancel.
                game_manager.on_survival_ended();
                break;
        }
    }
    //==========



    //========== [IStageGetter]
    public int get_current_stage()
    {
        return CSingletonMonobehaviour<CGameManager>.Instance.survival_manager.current_stage;
    }

    public int get_current_wave()
    {
        return 1;
    }
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// The run ends with the wall: after the game-over sequence the reached stage goes to the
    /// server, and the stage run resumes when it answers.
    /// </summary>
    private IEnumerator routine_game_over()
    {
        CGameManager game_manager = CSingletonMonobehaviour<CGameManager>.Instance;

        yield return StartCoroutine(game_manager.routine_game_over());

        CMirotraApiSender.end_survival(response =>
        {
            CSingletonMonobehaviour<CGameManager>.Instance.on_survival_ended();
        });
    }
    //==========
}
