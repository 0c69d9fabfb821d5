/// <summary>
/// Decides which scene is live through a small state machine. init builds the loading scene and the
/// first menu and queues their merged files for caching. The caller polls isReadyForStart and then
/// calls start, which creates both and enters PROCESS. switchScene releases the current scene at
/// once and begins the loading scene's progress. process then waits in START_PREPARE until that
/// progress is ready and queues the next scene's files. In PREPARE it mirrors cache progress until
/// caching is done and the progress has finished, and only then creates the next scene and makes it
/// current. In NONE or CACHE nothing is drawn or processed.
/// </summary>
public class ScenesMgr
{
    private enum E_STATE
    {
        NONE,
        CACHE,
        START_PREPARE,  // подготовка к становлению текущей
        PREPARE,        // подготовка к становлению следующей
        PROCESS,
    } // E_STATE

    private static E_STATE state;
    private static IScene curScene;
    private static IScene nextScene;
    private static CSceneLoad loadScene = null;
    private static CSceneMenu firstMenu = null;

    public static void init()
    {
        nextScene = null;
        curScene = null;

        loadScene = new CSceneLoad();
        firstMenu = new CSceneMenu(CSceneMenu.E_MODE.NONE);

        ResourcesMgr.cacheFiles(catCacheLists(loadScene.getCacheList(), firstMenu.getCacheList()));
        state = E_STATE.CACHE;
    } // init()

    public static void switchScene(IScene _nextScene)
    {
        nextScene = _nextScene;

        if (curScene != null)
        {
            curScene.release();
            curScene = null;
        } // if

        state = E_STATE.START_PREPARE;
        loadScene.beginProgress();
    } // switchScene(IScene)

    public static void draw()
    {
        if (state == E_STATE.PROCESS)
        {
            curScene.draw();
        }
        else if (state == E_STATE.START_PREPARE)
        {
            loadScene.draw();
        }
        else if (state == E_STATE.PREPARE)
        {
            loadScene.draw();
        } // if
    } // draw()

    public static bool isReadyForStart()
    {
        return ResourcesMgr.isCacheDone();
    } // isReadyForStart()

    public static void start()
    {
        loadScene.create();

        curScene = firstMenu;
        firstMenu = null;

        curScene.create();
        state = E_STATE.PROCESS;
    } // start()

    public static void process()
    {
        if (state == E_STATE.START_PREPARE)
        {
            loadScene.process();

            if (loadScene.isProgressReady())
            {
                ResourcesMgr.cacheFiles(catCacheLists(nextScene.getCacheList(), loadScene.getCacheList()));
                state = E_STATE.PREPARE;
            } // if
        }
        else if (state == E_STATE.PREPARE)
        {
            loadScene.process();

            if (ResourcesMgr.isCacheDone())
            {
                // Once caching is done, finishProgress is called while the progress is not yet
                // finishing, and the switch then waits for isProgressFinished.
                if (loadScene.isProgressFinishing())
                {
                    if (loadScene.isProgressFinished())
                    {
                        state = E_STATE.PROCESS;

                        nextScene.create();
                        curScene = nextScene;
                        nextScene = null;
                    } // if
                }
                else
                {
                    loadScene.finishProgress();
                } // if
            }
            else
            {
                loadScene.setProgress(ResourcesMgr.getCacheProgress());
            } // if
        }
        else if (state == E_STATE.PROCESS)
        {
            curScene.process();
        } // if
    } // process()

	/// <summary>
	/// Appends each entry of arr1 as it is, then each entry of arr2 not already in the growing
	/// list. For example, [a, b, a] and [b, c] give [a, b, a, c]. Each arr2 entry is checked
	/// linearly against everything added so far.
	/// </summary>
	private static string[] catCacheLists(string[] arr1, string[] arr2)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();

		for (int i = 0; i < arr1.Length; i++)
		{
			list.Add(arr1[i]);
		} // for (i)

		for (int i = 0; i < arr2.Length; i++)
		{
			bool repeat = false;

			for (int j = 0; j < list.Count; j++)
			{
				if ((string)list[j] == arr2[i])
				{
					repeat = true;
					break;
				} // if
			} // for (j)

			if (!repeat)
			{
				list.Add(arr2[i]);
			} // if
		} // for (i)


		string[] arr = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			arr[i] = (string)list[i];
		} // for (i)

		return arr;
	} // catCacheLists(String[], String[])
} // ScenesMgr
