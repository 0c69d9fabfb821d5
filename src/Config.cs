/*
 * Holds build-wide settings that choose the target device family and distribution partner. init
 * reads VERSION and fills the screen tables in ResourcesMgr for that family. Framework runs init
 * before the resource manager is created, so the tables are in place when it starts.
 */
using UnityEngine;


public class Config {

	public enum E_VERSION
	{
		IOS_IPHONE = 0,
		IOS_IPAD,
		ANDROID_NOHD_UNIV,
		ANDROID_HD_UNIV,
		ANDROID_HD_NOHD_UNIV,
		PC_768x1024,
	};
	
	public enum E_PARTNER
	{
		SELF = 0,
		KOREA,
		AMAZONE,
		SELF_UNSOCIAL,
	};

	/// <summary>
	/// VERSION must be set before init runs, because init reads it only once. PARTNER is never
	/// assigned here, so it keeps the enum default, SELF.
	/// </summary>
	public static E_VERSION		VERSION = E_VERSION.ANDROID_HD_NOHD_UNIV;
	public static E_PARTNER		PARTNER;


	/// <summary>
	/// In each branch, GUI_SCREEN and GUI_COMMONS have the same length and are paired by index. For
	/// example, in ANDROID_HD_NOHD_UNIV the 480x800 screen at index 1 pairs with value 2, and
	/// 800x1280 at index 7 pairs with 4.
	/// </summary>
	public static void		init()
	{
		if(VERSION == E_VERSION.IOS_IPHONE)
		{
			ResourcesMgr.RES_SCREEN_WIDTHS = new float[2] { 354, 708 };
			ResourcesMgr.GUI_SCREEN        = new Vector2[2] { new Vector2(320, 480), new Vector2(640, 960)};
			ResourcesMgr.GUI_COMMONS       = new int[2]     { 1, 3 };
		}
		else
		if(VERSION == E_VERSION.IOS_IPAD)
		{
			ResourcesMgr.RES_SCREEN_WIDTHS = new float[1] { 768 };
			ResourcesMgr.GUI_SCREEN        = new Vector2[1] { new Vector2(768, 1024)};
			ResourcesMgr.GUI_COMMONS       = new int[1]     { 4 };
		}
		else
		if(VERSION == E_VERSION.ANDROID_NOHD_UNIV)
		{
			ResourcesMgr.RES_SCREEN_WIDTHS = new float[2] { 354, 540};
			ResourcesMgr.GUI_SCREEN        = new Vector2[4] { new Vector2(320, 480), new Vector2(480, 800), new Vector2(480, 854), new Vector2(540, 960) };
			ResourcesMgr.GUI_COMMONS       = new int[4]     { 1, 2, 2, 3};
		}
		else
		if(VERSION == E_VERSION.ANDROID_HD_NOHD_UNIV)
		{
			ResourcesMgr.RES_SCREEN_WIDTHS = new float[4] { 354, 540, 708, 768 };
			ResourcesMgr.GUI_SCREEN        = new Vector2[8] { new Vector2(320, 480), new Vector2(480, 800), new Vector2(480, 854), new Vector2(540, 960), new Vector2(600, 1024), new Vector2(720, 1184), new Vector2(720, 1280), new Vector2(800, 1280) };
			ResourcesMgr.GUI_COMMONS       = new int[8] { 1, 2, 2, 3, 3, 4, 4, 4};
		}
		else
		if(VERSION == E_VERSION.ANDROID_HD_UNIV)
		{
			ResourcesMgr.RES_SCREEN_WIDTHS = new float[1] { 768 };
			ResourcesMgr.GUI_SCREEN        = new Vector2[4] { new Vector2(600, 1024), new Vector2(720, 1184), new Vector2(720, 1280), new Vector2(800, 1280) };
			ResourcesMgr.GUI_COMMONS       = new int[4] { 3, 4, 4, 4};
		}
		else
		if(VERSION == E_VERSION.PC_768x1024)
		{
			ResourcesMgr.		RES_SCREEN_WIDTHS	= new float [1]	 { 768 };
			ResourcesMgr.		GUI_SCREEN			= new Vector2[1] { new Vector2(768, 1024) };
		}
	}
}
