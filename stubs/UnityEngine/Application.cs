// Stand-in for the game engine's application, screen, time, input and log services. The console
// host sets the input and the network state each frame.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The PERSISTENT_DATA_PATH environment variable, else save/ in the working folder.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The scene is loaded at the end of the current frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name);
		}

		public static void Quit()
		{
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("url: " + url);
		}
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static readonly float unscaledDeltaTime = 1f / 60f;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	/// <summary>The mouse (origin bottom-left) and the back key, as the host sets them for a frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool down, up, escape;

		public static void SetFrame(Vector3 position, bool buttonDown, bool buttonUp, bool escapeDown)
		{
			mousePosition = position;
			down = buttonDown;
			up = buttonUp;
			escape = escapeDown;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
	}

	/// <summary>The log goes to standard error, so that standard output holds what the game shows.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}
}
