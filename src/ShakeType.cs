/// <summary>
/// Shake strengths Small and Bomb, valued zero and one.
/// </summary>
public enum ShakeType
{
    Small,
    Bomb
}
