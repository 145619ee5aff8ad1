/// <summary>
/// Single OnTrigger callback for objects that an area can notify.
/// </summary>
public interface IAreaAgent
{
    void OnTrigger();
}
