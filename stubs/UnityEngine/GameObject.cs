// Stand-in for the game engine's GameObject: a named, tagged holder of components, found by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// AddComponent awakens at once, as in Unity; GetComponent skips a component destroyed this
	/// frame, which Unity still returns until the frame ends.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool isAsset;

		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Register(this);
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return c as T;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			Engine.Awaken(component);
			return component;
		}

		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}
}
