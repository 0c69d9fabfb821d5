// Stands in for the engine: a component, attached to one game object; its shortcuts and
// GetComponent forward to that object.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject		go;

		public GameObject	gameObject { get { return go; } }
		public Transform	transform  { get { return go.transform; } }
		public Rigidbody	rigidbody  { get { return go.rigidbody; } }
		public Renderer		renderer   { get { return go.renderer; } }
		public AudioSource	audio      { get { return go.audio; } }

		internal override string getName() { return go.name; }
		internal override void setName(string value) { go.name = value; }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

		internal override void destroyObject()
		{
			destroyed = true;
			go.removeComponent(this);
		}
	}
}
