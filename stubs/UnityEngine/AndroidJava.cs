// Stands in for the engine (UnityEngine): the bridge to Java. A Java class is the C# class of the
// same full name in this assembly (the replacements in stubs/android); its static members are called
// by reflection. A Java object is held as the C# object it is.
using System;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		internal Type		javaClass;
		internal object		javaObject;

		internal AndroidJavaObject(object obj)
		{
			javaObject = obj;
			javaClass  = obj.GetType();
		}

		internal AndroidJavaObject(Type cls)
		{
			javaClass = cls;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			invoke(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return fromJava<ReturnType>(invoke(methodName, args));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			FieldInfo field = javaClass.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (field != null)
				return fromJava<FieldType>(field.GetValue(null));
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + javaClass.FullName);
		}

		/// <summary>
		/// Dispose releases nothing in this stub, unlike Unity, where it frees the reference to the
		/// Java object that this wrapper holds.
		/// </summary>
		public void Dispose()
		{
		}

		private object invoke(string methodName, object[] args)
		{
			if (args == null)
				args = new object[] { null };
			object[] javaArgs = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				AndroidJavaObject jo = args[i] as AndroidJavaObject;
				javaArgs[i] = jo != null ? jo.javaObject : args[i];
			}

			foreach (MethodInfo m in javaClass.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name == methodName && fits(m.GetParameters(), javaArgs))
				{
					try
					{
						return m.Invoke(null, javaArgs);
					}
					catch (TargetInvocationException e)
					{
						throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
					}
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method with name='" + methodName + "' in class " + javaClass.FullName);
		}

		private static bool fits(ParameterInfo[] pars, object[] args)
		{
			if (pars.Length != args.Length)
				return false;
			for (int i = 0; i < pars.Length; i++)
			{
				Type t = pars[i].ParameterType;
				if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i]))
					return false;
			}
			return true;
		}

		private static T fromJava<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)(value == null ? null : new AndroidJavaObject(value));
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(findClass(className))
		{
		}

		private static Type findClass(string className)
		{
			Type cls = typeof(AndroidJavaClass).Assembly.GetType(className);
			if (cls == null)
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return cls;
		}
	}
}
