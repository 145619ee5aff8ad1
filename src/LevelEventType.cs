/// <summary>
/// Level event kinds passed to OnLevelEvent together with a data object.
/// </summary>
public enum LevelEventType
{
    OnTurnEnded,
    OnBeforeWin,
    OnBeforeRestart,
    OnBeforeNext
}
