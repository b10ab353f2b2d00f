/// <summary>
/// Stage run: the stage and wave are the user's saved stage progress.
/// </summary>
public class CNormalModeStageGetter : IStageGetter
{
    //========== [함수 선언부]
    public int get_current_stage()
    {
        return CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage;
    }

    public int get_current_wave()
    {
        return CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave;
    }
    //==========
}
