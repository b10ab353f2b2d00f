using System;
using UnityEngine;

/// <summary>
/// Boot state, current from CGameManager.Awake until initialize_battle switches to NORMAL. No
/// battle runs and no user data may be loaded yet, so every message is ignored.
/// </summary>
public class CReadyGameState : MonoBehaviour, IState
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
    }
    //==========
}
