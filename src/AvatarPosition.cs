/// <summary>
/// Left or right side for an avatar; each DialogItem stores one beside its sprite.
/// </summary>
public enum AvatarPosition
{
    Left,
    Right
}
