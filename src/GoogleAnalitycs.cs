using System;
using System.Runtime.InteropServices;
using UnityEngine;

//---------------------
// Google Analitycs Ex
//---------------------
//  Совместно с CG_GoogleAnalitycs.mm
//---------------------

public class GoogleAnalitycs
{
	//-----
	//-----
	static AndroidJavaClass cls_GoogleAnalitycs = new AndroidJavaClass("com.torvazo.plugins.GoogleAnalitycs");
	
//	C++
	//-----------------------------
	// Инициализация
	//	account - ID аккаунта + любая строка
	//
	// native methods
	[DllImport("__Internal")]
		static extern void ganInit(string str);				// iOS
		
	//-----------------------------
	// Диспатч данных
	//	result - результат работы
	[DllImport("__Internal")]
		static extern bool ganDispatch();					// iOS
		
	//-----------------------------
	// Генерация сообщения
	//	category - категория
	//	action - действие
	//	label - ??? не используется, может быть null
	//	value - ??? не используется
	[DllImport("__Internal")]
		static extern void ganTrackEvent(string category, string action, string label, int value);	// iOS

	//-----------------------------
	// Установка значений
	//	index - индекс: диапозон от 1 до 5 включительно
	//	name - название
	//	valueName - название
	[DllImport("__Internal")]
		static extern void ganSetCustomVar(int index, string name, string valueName);				// iOS
	
//	java s
	//-----------------------------
	// Инициализация
	//	account - ID аккаунта + любая строка
	public static void init(string accout)
	{
		try
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// The Java plugin needs the current Unity activity as context, so it is
					// fetched and passed with the account string.
					cls_GoogleAnalitycs.CallStatic("init", jo, accout);
				}
			}
		}
		catch (Exception ex) { Debugger.addError(ex.ToString()); }
	}
	
	//-----------------------------
	// Диспатч данных
	//	result - результат работы
	public static bool dispatch()
	{
		try
		{
			// Any Java failure is logged and reported as false, the same as a failed dispatch.
			return cls_GoogleAnalitycs.CallStatic <bool>("dispatch");
		}
		catch (Exception ex) { Debugger.addError(ex.ToString()); }
		return false;
	}
	
	//-----------------------------
	// Генерация сообщения
	//	category - категория
	//	action - действие
	//	label - ??? не используется, может быть null
	//	value - ??? не используется
	public static void trackEvent(string category, string action, string label, int value)
	{
		try
		{
			// label may be null; it is forwarded to the Java side unchanged.
			cls_GoogleAnalitycs.CallStatic("trackEvent", category, action, label, value);
		}
		catch (Exception ex) { Debugger.addError(ex.ToString()); }
	}

	//-----------------------------
	// Установка значений
	//	index - индекс: диапозон от 1 до 5
	//	name - название WORD, должно быть предварительно зарагистрировано на google аналитикс
	//	valueName - строка со значением
	public static void setCustomVar(int index, string name, string valueName)
	{
		try
		{
			// index is the slot, 1 to 5; name must already exist in the analytics account.
			cls_GoogleAnalitycs.CallStatic("setCustomVar", index, name, valueName);
		}
		catch (Exception ex) { Debugger.addError(ex.ToString()); }
	}
}
