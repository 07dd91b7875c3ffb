// Stand-in for the game engine's player loop: the live objects of the scene, the life cycle
// messages (Awake, Start, Update, FixedUpdate and the rest, found by reflection), coroutines,
// fixed steps with physics, and scene loads. The console host calls Frame and EndFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static bool building;
		static float fixedAccumulator;
		static string pendingScene;

		public static int frameCount { get; private set; }
		internal static int fixedStepCount { get; private set; }
		public static string sceneName { get; private set; }
		/// <summary>Counts scene loads, so what belongs to an old scene can tell.</summary>
		public static int sceneSerial { get; private set; }
		public static bool quitRequested { get; internal set; }
		/// <summary>Builds the objects of the named scene; the host sets it.</summary>
		public static Action<string> sceneBuilder;

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		/// <summary>
		/// An object that is not in the scene (a prefab): it gets no messages, only clones of it do.
		/// </summary>
		public static GameObject CreateAsset(string name)
		{
			var go = new GameObject(name);
			go.isAsset = true;
			objects.Remove(go);
			return go;
		}

		internal static GameObject Find(string name)
		{
			foreach (GameObject go in objects) {
				if (go.name == name) return go;
			}
			return null;
		}

		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					if (c is T && !c.destroyed && !go.destroyed) yield return (T)c;
				}
			}
		}

		internal static void Awaken(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Awaken(c);
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		internal static void Awaken(Component component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour == null || component.gameObject.isAsset || behaviour.awoken) return;
			if (building) {
				awakeQueue.Add(behaviour);
				return;
			}
			behaviour.awoken = true;
			Send(behaviour, "Awake");
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform) DestroyObject(child.gameObject);
			objects.Remove(go);
		}

		internal static void RequestScene(string name)
		{
			pendingScene = name;
		}

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad, builds the named scene, then wakes
		/// its objects in the order they were made.
		/// </summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray()) {
				if (!go.kept) DestroyObject(go);
			}
			coroutines.RemoveAll(c => c.ownerGone);
			sceneName = name;
			sceneSerial++;
			building = true;
			try {
				sceneBuilder(name);
			} finally {
				building = false;
			}
			MonoBehaviour[] queue = awakeQueue.ToArray();
			awakeQueue.Clear();
			foreach (MonoBehaviour b in queue) Awaken(b);
		}

		/// <summary>
		/// One frame: Start of new behaviours, the fixed steps with physics, Update, then coroutines.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			float delta = Time.unscaledDeltaTime * Time.timeScale;
			Time.deltaTime = delta;
			Time.time += delta;

			foreach (MonoBehaviour b in FindAll<MonoBehaviour>()) {
				if (b.awoken && !b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}

			fixedAccumulator += delta;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				fixedStepCount++;
				RunCoroutines(true);
				Time.deltaTime = delta;
			}

			Broadcast("Update");
			RunCoroutines(false);
		}

		/// <summary>Ends the frame: a scene load asked for during it happens now.</summary>
		public static void EndFrame()
		{
			if (pendingScene == null) return;
			string name = pendingScene;
			pendingScene = null;
			LoadScene(name);
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in FindAll<MonoBehaviour>()) {
				if (b.started) Send(b, message);
			}
		}

		/// <summary>Sends a message to every live behaviour that has it, as the engine does.</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in FindAll<MonoBehaviour>()) Send(b, message, args);
		}

		internal static void SendToObject(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour) Send(c, message, args);
			}
		}

		internal static void Send(Component target, string message, params object[] args)
		{
			if (target.destroyed || target.gameObject.destroyed) return;
			MethodInfo method = FindMessage(target.GetType(), message);
			if (method == null || method.GetParameters().Length != args.Length) return;
			try {
				method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (messages.TryGetValue(key, out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(flags)) {
					if (m.Name == name) {
						found = m;
						break;
					}
				}
			}
			messages[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try {
				if (!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				Debug.LogError(e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			c.yieldFrame = frameCount;
			c.yieldFixedStep = fixedStepCount;
			var seconds = c.wait as WaitForSeconds;
			if (seconds != null) c.resumeTime = Time.time + seconds.seconds;
		}

		static bool Ready(Coroutine c, bool fixedPhase)
		{
			if (c.wait is WaitForFixedUpdate) return fixedPhase && fixedStepCount > c.yieldFixedStep;
			if (fixedPhase) return false;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (frameCount <= c.yieldFrame) return false;
			return !(c.wait is WaitForSeconds) || Time.time >= c.resumeTime - 1e-5f;
		}

		static void RunCoroutines(bool fixedPhase)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && !c.ownerGone && Ready(c, fixedPhase)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done || c.ownerGone);
		}
	}
}
