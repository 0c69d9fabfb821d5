using static Store;

public interface IStoreActionReceiver
{
    /// <summary>
    /// Store actions arrive as values of the Store namespace enum.
    /// </summary>
    void onStoreAction(E_ACTION action);
}
