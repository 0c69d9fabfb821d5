/*
 * Groups static helpers. Some call an Android Java plugin for the OS version, language, app
 * version and sharing, with fallbacks when a call throws. Others give random numbers, trim paths,
 * reset GUI styles, write and read int lists, arrays and dates in matching pairs, pause and resume
 * physics, and swap byte order. init must run first: it creates the list pausePhysic fills and
 * hands the plugin the current activity.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System;

public class Utils
{
	public struct SRetunrString
	{
		public string str;
	}

	static AndroidJavaClass cls_Utils = new AndroidJavaClass("com.torvazo.plugins.Utils");
	
	[DllImport("__Internal")] private static extern void utilGetCurrentLanguage(ref SRetunrString str);
	[DllImport("__Internal")] private static extern void utilGetCurrentVersion(ref SRetunrString str);

	public static void init()
	{
		pausedRigidbodys = new ArrayList();
		
		// UnityPlayer.currentActivity is the running Android activity; the using blocks dispose
		// the Java references after the plugin's init has received it.
		using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_Utils.CallStatic("init", jo);
			}
		}
	}

	public static string getOSVersion()
	{
		return cls_Utils.CallStatic<string>("getOSVersion");
	}
	
	public static string getCurrentLanguage()
	{
		string lang;
	
		// If the plugin call throws, the error is logged and the first entry of
		// Localization.LANGUAGES is used instead.
		try{lang = cls_Utils.CallStatic<string>("getCurrentLanguage");}catch(System.Exception e){Debugger.addError(e.ToString());lang=Localization.LANGUAGES[0];}
		
		return lang;
	}
	
	public static string getCurrentVersion()
	{
		try
		{
			string ver = cls_Utils.CallStatic<string>("getCurrentVersion");
			if(ver != null)
				return ver;
		}
		catch(System.Exception e)
		{
			Debugger.addError(e.ToString());
		}

		return "1.0.2";
	}
	
	public static void shareMessage(String title, String theme, String text)
	{
		try{cls_Utils.CallStatic("shareMessage", title, theme, text);}catch(System.Exception e){Debugger.addError(e.Message);}
	}
	
	public static void exit()
	{
		Application.Quit();
	}
	
	public static int calcMultiply2(float val)
	{
		int i = 1;
		// Smallest power of two not below val, and at least 1: 100 gives 128, 64 gives 64, 0.5
		// gives 1.
		for(; val > i; i*=2){}
		return i;
	}
	
	public static int randomInt(int maxValue)
	{
		// Subtracting 1/maxValue before truncating shifts results down; with maxValue 4 and
		// Random.value 0.5, 2 - 0.25 = 1.75 truncates to 1, and out-of-range results become 0.
		int res = (int)(UnityEngine.Random.value*maxValue-1.0f/maxValue);

		if(res >= maxValue || res < 0)
			return 0;

		return res;
	}

	public static bool randomBool()
	{
		return UnityEngine.Random.value > 0.5f;
	}

	public static int randomSignedInt(int maxValue)
	{
		return randomBool() ? randomInt(maxValue) : -randomInt(maxValue);
	}

	public static string getOnlyFileName(string fileName)
	{
		// Strips everything through the last '/' and then through the last '\\', so "a/b\\c.txt"
		// becomes "b\\c.txt" and then "c.txt".
		int pos = fileName.LastIndexOf('/');
		
		if(pos >= 0)
			fileName = fileName.Substring(pos+1, fileName.Length-pos-1);
		
		pos = fileName.LastIndexOf('\\');
		
		if(pos >= 0)
			fileName = fileName.Substring(pos+1, fileName.Length-pos-1);
		
		return fileName;
	}

	public static void setDefaultGUI()
	{
		// Label, Button and Window get white text and a null font, which GUI treats as the default
		// font.
		GUI.skin.GetStyle("Label").normal.textColor = new Color(1, 1, 1, 1);
		GUI.skin.GetStyle("Label").font = null;
		GUI.skin.GetStyle("Label").alignment = TextAnchor.UpperCenter;
		
		GUI.skin.GetStyle("Button").normal.textColor = new Color(1, 1, 1, 1);
		GUI.skin.GetStyle("Button").font = null;
		GUI.skin.GetStyle("Button").alignment = TextAnchor.MiddleCenter;

		GUI.skin.GetStyle("Window").normal.textColor = new Color(1, 1, 1, 1);
		GUI.skin.GetStyle("Window").font = null;
		GUI.skin.GetStyle("Window").alignment = TextAnchor.UpperCenter;
	}

	public static void writeIntList(BinaryWriter bin, ArrayList int_list)
	{
		// Layout is an Int32 count, then each element as Int32; readIntList and readIntArray both
		// read this layout. Elements are unboxed, so the list must hold only ints.
		bin.Write(int_list.Count);
		
		for(int i=0; i<int_list.Count; i++)
			bin.Write((int)int_list[i]);
	}

	public static void writeIntArray(BinaryWriter bin, int[] int_arr)
	{
		bin.Write(int_arr.Length);
		
		for(int i=0; i<int_arr.Length; i++)
			bin.Write(int_arr[i]);
	}
	
	public static int[] readIntArray(BinaryReader bin)
	{
		int     size    = bin.ReadInt32();
		int[]   int_arr = new int[size];              	
		
		for(int i=0; i<size; i++)
			int_arr[i] = bin.ReadInt32();
		
		return int_arr;
	}
	
	public static ArrayList readIntList(BinaryReader bin)
	{
		ArrayList int_list = new ArrayList();              	
		int size = bin.ReadInt32();
		
		for(int i=0; i<size; i++)
			int_list.Add(bin.ReadInt32());
		
		return int_list;
	}

	public static void writeDateTime(BinaryWriter bin, DateTime dt)
	{
		// Six Int32 fields, which readDateTime reads back in this order; milliseconds and Kind are
		// not stored.
		bin.Write(dt.Year);
		bin.Write(dt.Month);
		bin.Write(dt.Day);
		bin.Write(dt.Hour);
		bin.Write(dt.Minute);
		bin.Write(dt.Second);
	}

	public static DateTime readDateTime(BinaryReader bin)
	{
		return new DateTime(bin.ReadInt32(),
		                    bin.ReadInt32(),
		                    bin.ReadInt32(),
		                    bin.ReadInt32(),
		                    bin.ReadInt32(),
		                    bin.ReadInt32());
	}

	class CPausedRigidbody
	{
		public Rigidbody rigidbody;
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}

	static ArrayList pausedRigidbodys;
	
	public static void pausePhysic()
	{
		pausedRigidbodys.Clear();

		// Only non-kinematic rigidbodies are frozen and remembered, so bodies that were already
		// kinematic stay kinematic after resumePhysic.
		foreach(GameObject go in GameObject.FindObjectsOfType(typeof(GameObject)))
		{
			if(go.rigidbody != null && !go.rigidbody.isKinematic)
			{
				go.rigidbody.isKinematic = true;

				CPausedRigidbody pausedRigidbody = new CPausedRigidbody();
				pausedRigidbody.rigidbody = go.rigidbody;
				pausedRigidbody.velocity = go.rigidbody.velocity;
				pausedRigidbody.angularVelocity = go.rigidbody.angularVelocity;

				pausedRigidbodys.Add(pausedRigidbody);
			}
		}
	}

	public static void resumePhysic()
	{
		for(int i=0; i<pausedRigidbodys.Count; i++)
		{
			CPausedRigidbody pausedRigidbody = (CPausedRigidbody)pausedRigidbodys[i];
			// Entries whose rigidbody compares equal to null, such as destroyed ones, are skipped.
			if(pausedRigidbody.rigidbody != null)
			{
				pausedRigidbody.rigidbody.isKinematic = false;
				pausedRigidbody.rigidbody.WakeUp();
				pausedRigidbody.rigidbody.velocity = pausedRigidbody.velocity;
				pausedRigidbody.rigidbody.angularVelocity = pausedRigidbody.angularVelocity;
			}
		}

		pausedRigidbodys.Clear();
	}
	
	public static short reverseShort(short val)
	{
		// Swaps the two bytes: 0x1234 becomes 0x3412.
		return (short)(((val&0x00FF)<<8) | ((val&0xFF00)>>8));
	}
	
	public static char reverseChar(char val)
	{
		return (char)(((val&0x00FF)<<8) | ((val&0xFF00)>>8));
	}
	
	public static int reverseInt(int val)
	{
		int i1 = ((val&0x000000FF)<<24) | ((val&0x0000FF00)<<8) | ((val&0x00FF0000)>>8);
		// The long mask keeps the top byte unsigned, so it lands in the low byte as 0..255 instead
		// of sign-extending; 0x11223344 becomes 0x44332211.
		int i2 = (int)((val&0xFF000000L)>>24);
		
		return i1 | i2;
	}
}
