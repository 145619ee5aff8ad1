/// <summary>
/// Two defeat kinds, Death and Crystal, valued zero and one.
/// </summary>
public enum DefeatType
    {
        Death,
        Crystal
    }
