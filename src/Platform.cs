/*
 * Detects the runtime platform once in init and caches input support, the resources path, the save
 * path and the touch radius in static fields that the getters return. init must run before any
 * getter, or they return default values.
 */
using System;
using UnityEngine;

public class Platform
{
	//----------------
	// глобальные пути
	//----------------
	private static string resourcesPath;
	private static string savePath;
	private static bool touchInput;
	private static bool mouseInput;
	// 
	private static float minTouchRadius;
	
	// получить пути
	public static string getResourcesPath() { return resourcesPath; }
	public static string getSavePath() { return savePath; }
	
	public static bool isSupportTouch() { return touchInput; }
	public static bool isSupportMouse() { return mouseInput; }
	
	public static bool isWindows()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer ||
		    Application.platform == RuntimePlatform.WindowsWebPlayer ||
		    Application.platform == RuntimePlatform.WindowsEditor)
			return true;
		return false;
	}
	
	//-------------------
	// Инициализация
	//-------------------
	public static void init()
	{
		// Input
		// Mouse
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXWebPlayer ||
		    Application.platform == RuntimePlatform.WindowsPlayer ||
		    Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor)
			mouseInput = true;
		else
			mouseInput = false;
		
		// Touch
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
		    touchInput = true;
		else
		    touchInput = false;

		// Inited platform paths
		// resources path
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor)
		    resourcesPath = Application.dataPath + "/StreamingAssets";
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
			resourcesPath = Application.dataPath + "/../StreamingAssets";
		// iOS
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			resourcesPath = Application.dataPath + "/Raw";
		else if (Application.platform == RuntimePlatform.Android)
			resourcesPath = "jar:file://" + Application.dataPath + "!/assets";
		else
			Debugger.addError("Unknown resources path (unknown  platform)");

		// save path
		savePath = Application.dataPath;
		// Walks back from the '.app' match to the '/' before it, so "/x/y/Game.app/Data" becomes
		// "/x/y/Documents".
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			int id = savePath.IndexOf(".app");
			do
			{
				id--;
			}
			while (savePath[id] != '/');
			savePath = savePath.Substring(0, id + 1) + "Documents";
		}
		else if (Application.platform == RuntimePlatform.Android)
			savePath = Application.persistentDataPath;
        else if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor)
        {
            // Cuts at the last "/Assets", so "/proj/Assets" becomes "/proj"; other platforms not
            // matched above keep dataPath.
            int id = savePath.LastIndexOf("/Assets");
            savePath = savePath.Substring(0, id);
        }

		// параметры тача
		minTouchRadius = 30.0f;
	}
	
	//---------
	// свойства
	//---------
	/// <summary>
	/// These return constant values and ignore the runtime platform.
	/// </summary>
	public static bool isIOS() { return false; }
	public static bool isIPad() { return false; }
	public static bool isAndroid() { return true; }
	
	public static bool pushBack() 
	{ 
		// GetKeyUp is true only on the frame the key is released, so callers must poll every
		// frame; on Android the back button arrives as Escape.
		if (Input.GetKeyUp(KeyCode.Escape))
			return true;
		
		return false;
	}
	
	// параметры тача
	public static float getMinTouchRadius() { return minTouchRadius; }
}
