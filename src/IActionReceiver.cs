/// <summary>
/// Receives an action that is identified only by an integer index.
/// </summary>
public interface IActionReceiver
{
    void onAction(int actionIndex);
}
