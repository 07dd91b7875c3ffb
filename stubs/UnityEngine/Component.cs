// Stand-in for the game engine's Component and MonoBehaviour: components reach their object and
// its other components; behaviours run coroutines, which end with their object.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each member forwards to the owning GameObject or to Engine; a coroutine named by a string is
	/// found and invoked by reflection.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Engine.FindMessage(GetType(), methodName);
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}
}
