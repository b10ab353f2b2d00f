/// <summary>
/// Where CStageManager reads the current stage and wave from; the game mode decides which getter is
/// set through change_stage_getter.
/// </summary>
public interface IStageGetter
{
    int get_current_stage();
    int get_current_wave();
}
