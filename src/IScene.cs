/// <summary>
/// Contract for a scene that is created, stepped, drawn and released, and that lists names to
/// cache.
/// </summary>
public interface IScene
{
    string[] getCacheList();

    void draw();

    void process();

    void create();

    void release();
}
