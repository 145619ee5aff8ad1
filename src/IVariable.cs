/// <summary>
/// Accepts an integer variation that configures the implementing object.
/// </summary>
public interface IVariable
{
    void SetVariation(int variation);
}
