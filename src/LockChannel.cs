/// <summary>
/// Named lock channels Player, EndGame, Pause and LevelIntro, numbered zero to three.
/// </summary>
public enum LockChannel
{
    Player,
    EndGame,
    Pause,
    LevelIntro,
}
