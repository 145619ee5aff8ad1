/// <summary>
/// Alarm icon states, from None through Question and Alarm to AlarmWeak.
/// </summary>
public enum AlarmIconType
{
    None,
    Question,
    Alarm,
    AlarmWeak
}
