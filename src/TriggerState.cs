/// <summary>
/// Trigger state, On or Off; On is zero and therefore the default.
/// </summary>
public enum TriggerState
{
    On,
    Off
}
