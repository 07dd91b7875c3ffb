// Stand-in for the game engine's base object (UnityEngine.Object): names, cloning, destruction and
// objects kept across scene loads. A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroy takes effect at once here, whereas Unity defers it until after the current Update
	/// loop; Instantiate copies only public value, string and engine-object fields, while Unity
	/// also copies SerializeField private fields and serializable classes, arrays and lists.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = Clone(source, null, map);
			foreach (var pair in map) {
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			Engine.Awaken(copy);
			return original is GameObject ? (Object)copy : (Object)map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			// Every cloned child also gets the (Clone) suffix; Unity adds it only to the root
			// copy.
			var copy = new GameObject(source.name + "(Clone)");
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.transform.position = source.transform.position;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			copy.transform.parent = parent;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var made = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform) Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Public fields carry over; a reference into the cloned hierarchy points at its copy.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || !Serialized(f.FieldType)) continue;
					object value = f.GetValue(from);
					object mapped;
					if (value != null && map.TryGetValue(value, out mapped)) value = mapped;
					f.SetValue(to, value);
				}
			}
		}

		/// <summary>
		/// What the engine would save with a prefab: plain values and references to engine objects.
		/// </summary>
		static bool Serialized(Type type)
		{
			return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
		}

		public static void Destroy(Object obj)
		{
			if (obj is GameObject) Engine.DestroyObject((GameObject)obj);
			else if (!IsNull(obj)) obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.kept = true;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : (other == null && IsNull(this));
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}
}
