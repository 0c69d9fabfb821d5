// Stands in for the engine: Behaviour and MonoBehaviour, the base of the game's scripts. The player
// loop and SendMessage call a script's messages (Awake, Start, Update, OnGUI, ...) by name,
// whatever their visibility.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		// the message methods of each script class, by name
		static Dictionary<Type, Dictionary<string, MethodInfo[]>>	messages = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Start has been called (the loop calls it before the first Update)
		internal bool		started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		static MethodInfo[] findMessage(Type type, string methodName)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!messages.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				messages[type] = byName;
			}

			MethodInfo[] found;
			if (!byName.TryGetValue(methodName, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				// the script's own methods first, then those of its bases
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (method.Name == methodName && !method.IsGenericMethod && method.GetParameters().Length <= 1)
							list.Add(method);
				found = list.ToArray();
				byName[methodName] = found;
			}
			return found;
		}

		// calls the message without an argument, if the script has such a method
		internal void callMessage(string methodName)
		{
			callMessage(methodName, null);
		}

		// calls the message, with the value if the method takes one, if the script has such a
		// method
		internal void callMessage(string methodName, object value)
		{
			MethodInfo[] found = findMessage(GetType(), methodName);
			if (found.Length == 0)
				return;

			int wanted = value != null ? 1 : 0;
			MethodInfo method = found[0];
			foreach (MethodInfo m in found)
			{
				if (m.GetParameters().Length == wanted)
				{
					method = m;
					break;
				}
			}

			try
			{
				if (method.GetParameters().Length == 0)
					method.Invoke(this, null);
				else
					method.Invoke(this, new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Player.reportException(e.InnerException);
			}
		}
	}
}
