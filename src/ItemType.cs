/// <summary>
/// Usable item kinds; None is minus one, so Rope starts at zero.
/// </summary>
public enum ItemType
{
    None = -1,

    Rope,
    Shuriken,
    Katana,
    Bomb
}
