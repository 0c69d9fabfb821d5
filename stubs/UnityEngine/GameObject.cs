// Stands in for the engine: a game object, a named list of components with a Transform first.
// AddComponent runs the new component's Awake at once; SendMessage (the physics' collision
// messages) finds the method by name on every MonoBehaviour of the object, whatever its
// visibility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		// live game objects in the order they were made (the physics and the player loop scan them)
		internal static List<GameObject>	all = new List<GameObject>();

		internal List<Component>	components = new List<Component>();
		Transform					tm;

		public string				tag   = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			tm = (Transform)attach(typeof(Transform));
			all.Add(this);
		}

		public Transform	transform { get { return tm; } }
		public Rigidbody	rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer		renderer  { get { return GetComponent<Renderer>(); } }
		public AudioSource	audio     { get { return GetComponent<AudioSource>(); } }

		//--------------
		// components
		//--------------
		Component attach(Type componentType)
		{
			Component com = (Component)Activator.CreateInstance(componentType, true);
			com.go = this;
			components.Add(com);
			return com;
		}

		public Component AddComponent(Type componentType)
		{
			Component com = attach(componentType);
			MonoBehaviour behaviour = com as MonoBehaviour;
			if (behaviour != null)
				behaviour.callMessage("Awake");
			return com;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component com in components)
				if (!com.destroyed && type.IsInstanceOfType(com))
					return com;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component com in components)
				if (!com.destroyed && type.IsInstanceOfType(com))
					found.Add(com);
			return found.ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component com in GetComponents(typeof(T)))
				found.Add((T)com);
			return found.ToArray();
		}

		internal void removeComponent(Component com)
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (ReferenceEquals(components[i], com))
				{
					components.RemoveAt(i);
					return;
				}
			}
		}

		//--------------
		// messages
		//--------------
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component com in components.ToArray())
			{
				MonoBehaviour behaviour = com as MonoBehaviour;
				if (behaviour != null && !behaviour.destroyed)
					behaviour.callMessage(methodName, value);
			}
		}

		//--------------
		// destroying
		//--------------
		internal override void destroyObject()
		{
			destroyed = true;
			foreach (Component com in components)
				com.destroyed = true;
			for (int i = 0; i < all.Count; i++)
			{
				if (ReferenceEquals(all[i], this))
				{
					all.RemoveAt(i);
					break;
				}
			}
		}
	}
}
