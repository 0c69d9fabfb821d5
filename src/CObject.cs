using UnityEngine;
using System.Collections;

//! Объект - верхний класс всех объектов в игре
public class CObject
{
	public string debugName;
	/// <summary>
	/// Filled only while Debugger.DEBUG_ENABLE is set; stays null until the first object is built
	/// with it on.
	/// </summary>
	private static ArrayList allObjects;
		
	//!
	public CObject()
	{
		debugName = GetType().ToString();
		if (Debugger.DEBUG_ENABLE)
		{
			if (allObjects == null)
				allObjects = new ArrayList();
			allObjects.Add(this);
		}
	}
	
	//! освобождение объекта
	public virtual void release()
	{
		if (Debugger.DEBUG_ENABLE)
		{
			// Removes the first reference-equal entry only, so an object is taken out once even if
			// release is called twice.
			for (int i = 0; i < allObjects.Count; i++)
			{
				if ((CObject)allObjects[i] == this)
				{
					allObjects.RemoveAt(i);
					break;
				}
			}
		}
	}
	
	//! получить кол-во существующих объектов
	public static int getAllObjectsCount()
	{
		if (allObjects != null)
			return allObjects.Count;
		return 0;
	}
	
	//! лог в консоль всех существующих объектов
	public static void printAllObjectsNames()
	{
		// Nothing to print while no object was ever registered: allObjects is still null then.
		if (allObjects == null)
			return;
		for (int i = 0; i < allObjects.Count; i++)
		{
			print("---");
			print(((CObject)allObjects[i]).debugName);
			print(((CObject)allObjects[i]).GetType());
			// Exact type match, so subclasses of CQuadSprite do not print texture and frame.
			if (allObjects[i].GetType() == typeof(CQuadSprite))
			{
				CQuadSprite obj = (CQuadSprite)allObjects[i];
				print(obj.textureFileName);
				print(obj.getCurrentFrame());
			}
		}
	}
	
	//! просто для удобства вывода в консоль
	protected static void print(string obj)
	{
		if (obj != null)
			MonoBehaviour.print(obj);
		else
			MonoBehaviour.print("null");
	}
	
	//! просто для удобства вывода в консоль
	protected static void print(Object obj)
	{
		if (obj != null)
			MonoBehaviour.print(obj.ToString());
		else
			MonoBehaviour.print("null");
	}
	
	//! просто для удобства вывода в консоль
	protected static void print(object obj)
	{
		if (obj != null)
			MonoBehaviour.print(obj.ToString());
		else
			MonoBehaviour.print("null");
	}
}
