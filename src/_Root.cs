using UnityEngine;

/*
 * _Root
 * 
 * Корневой файл для прочих
 * Этот файл может быть подключен только к одному объекту на сцене.
 * 
 */
public class _Root : MonoBehaviour
{

	void Awake()
	{
        // Framework is added first, so it is already present when the editor or the game loader is
        // added next.
        gameObject.AddComponent<Framework>();
        // Exactly one of the editor or the game loader is added, chosen by the flag.
        if (PublicRelations.EDITOR_ENABLE)
        {
            gameObject.AddComponent<LevelEditor>();
        }
        else
        {
            gameObject.AddComponent<GameLoaderCom>();
        }
	}


}
