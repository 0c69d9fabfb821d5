/// <summary>
/// Contract for an object that exposes one parameterless processing step.
/// </summary>
public interface IAutoCalled
{
    void process();
}
