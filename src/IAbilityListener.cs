/// <summary>
/// Listener interface whose single callback receives a changed Parameter.
/// </summary>
public interface IAbilityListener
{
    void OnParameterChanged(Parameter parameter);
}
