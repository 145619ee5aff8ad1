/// <summary>
/// Two growth directions, Up and Down, valued zero and one.
/// </summary>
public enum Grow
{
    Up,
    Down
}
