/// <summary>
/// Keys and messages of the game state machine that CGameManager runs through CStateManager.
/// </summary>
public static class GameStateDefine
{
    //========== [상태]
    /// <summary>
    /// READY is the boot state; NORMAL is the stage run and SURVIVAL the survival run.
    /// </summary>
    public enum STATE
    {
        READY,
        NORMAL,
        SURVIVAL,
    }
    //==========



    //========== [메시지]
    /// <summary>
    /// Sent to the current state object only. ON_APPLICATION_PAUSE carries the pause flag and
    /// DROP_ITEM the world position of the zombie that dropped it.
    /// </summary>
    public enum MESSAGE
    {
        REFRESH_UI,
        SPAWN_MONSTER,
        CLEAR_WAVE,
        REACH_STAGE,
        GAMEOVER,
        DROP_ITEM,
        SAVE,
        ON_APPLICATION_PAUSE,
        CANCEL_SURVIVAL,
        ON_SURVIVAL_TICKET_ADDED,
    }
    //==========
}

/// <summary>
/// The battle loop's state, polled by CGameManager.routine_update. NONE is the value before
/// initialize_battle sets READY. The wall sets OVER when it falls, which CWallManager reads as
/// GAME_OVER, so the two are one value.
/// </summary>
public enum GameState
{
    NONE = 0,
    READY,
    ENTER,
    IDLE,
    CLEAR,
    OVER,
    GAME_OVER = OVER,
    WAIT,
}

/// <summary>
/// Held by CGameManager.mode; no value is read yet.
/// </summary>
public enum GameMode
{
}

/// <summary>
/// How CStateManager makes its state objects: ATTACH_TO_SINGLE_OBJECT puts every state on the
/// manager's own GameObject (CStateSingleObject), CREATE_NEW_OBJECT gives each state a child object
/// (CStateCreateNewObject).
/// </summary>
public enum STATE_OBJECT_TYPE
{
    ATTACH_TO_SINGLE_OBJECT,
    CREATE_NEW_OBJECT,
}
