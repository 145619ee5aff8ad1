/// <summary>
/// Which PersistentStorage value changed: Heart for HeartsNumber, Money for Money.
/// </summary>
public enum PSEType
{
    Heart,
    Money
}
