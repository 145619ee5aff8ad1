/// <summary>
/// Five ability kinds; PersistentStorage casts each to int to index the saved ability levels.
/// </summary>
public enum AbilityType
{
    Heart,
    Strength,
    Perseption,
    Booty,
    Agilty
}
