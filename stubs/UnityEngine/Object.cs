// Stands in for the engine: UnityEngine.Object, the base of every engine object. A destroyed object
// compares equal to null, as in the engine. Destroy waits for the end of the frame (Player.frame),
// DestroyImmediate destroys at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int			lastInstanceId = 0;
		// objects given to Destroy, destroyed at the end of the frame
		static List<Object>	destroyQueue = new List<Object>();

		int					instanceId;
		string				objectName = "";
		internal bool		destroyed;

		public Object()
		{
			instanceId = ++lastInstanceId;
		}

		public string name
		{
			get { return getName(); }
			set { setName(value); }
		}

		internal virtual string getName() { return objectName; }
		internal virtual void setName(string value) { objectName = value; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		//--------------
		// destroying
		//--------------
		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;

			foreach (Object queued in destroyQueue)
				if (ReferenceEquals(queued, obj))
					return;
			destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;

			obj.destroyObject();
		}

		// GameObject and Component also take the object out of the scene
		internal virtual void destroyObject()
		{
			destroyed = true;
		}

		// end of the frame: what Destroy marked goes now
		internal static void destroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queue)
					if (!obj.destroyed)
						obj.destroyObject();
			}
		}

		internal static void clearDestroyQueue()
		{
			destroyQueue.Clear();
		}

		//--------------
		// search
		//--------------
		// live game objects, or live components of the type
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.all)
			{
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component com in go.components)
					if (!com.destroyed && type.IsInstanceOfType(com))
						found.Add(com);
			}
			return found.ToArray();
		}

		//--------------
		// comparing: a destroyed object equals null
		//--------------
		static bool compare(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;

			if (xNull && yNull)
				return true;
			if (xNull || yNull)
				return false;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !compare(x, y); }

		public override bool Equals(object other)
		{
			Object obj = other as Object;
			if ((object)obj == null && other != null)
				return false;
			return compare(this, obj);
		}

		public override int GetHashCode() { return instanceId; }
	}
}
