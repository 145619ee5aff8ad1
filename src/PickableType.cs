/// <summary>
/// Pickup kinds, from Bomb to Shuriken, numbered zero to six.
/// </summary>
public enum PickableType
{
    Bomb,
    Chest,
    Coin,
    Heart,
    Katana,
    Rope,
    Shuriken,
}
