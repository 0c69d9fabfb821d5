// Stands in for the engine: a component, attached to one game object; its shortcuts and
// GetComponent/SendMessage forward to that object.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject		go;

		public GameObject	gameObject { get { return go; } }
		public Transform	transform  { get { return go.transform; } }
		public Rigidbody	rigidbody  { get { return go.rigidbody; } }
		public Collider		collider   { get { return go.collider; } }
		public Renderer		renderer   { get { return go.renderer; } }
		public AudioSource	audio      { get { return go.audio; } }

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal override string getName() { return go.name; }
		internal override void setName(string value) { go.name = value; }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		internal override void destroyObject()
		{
			destroyed = true;
			go.removeComponent(this);
		}
	}
}
