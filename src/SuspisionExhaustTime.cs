/// <summary>
/// Two suspicion exhaust modes, Simple and Timer, valued zero and one.
/// </summary>
public enum SuspisionExhaustTime
{
    Simple,
    Timer
}
