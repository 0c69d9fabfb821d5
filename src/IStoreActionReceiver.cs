using static Store;

public interface IStoreActionReceiver
{
    /// <summary>
    /// Store actions arrive as values of Store.E_ACTION.
    /// </summary>
    void onStoreAction(E_ACTION action);
}
