/// <summary>
/// Attack exhaust kinds Simple, Barrier and Timer, numbered zero to two.
/// </summary>
public enum AttackExhaustType
{
    Simple,
    Barrier,
    Timer
}
