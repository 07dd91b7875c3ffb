// The console host: it does the engine's part. It builds the scenes, runs frames of 1/60 s, turns
// typed commands into taps, drags and key presses, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Idle turns seconds into frames at this rate: wait 0.5 runs 30 frames.
	/// </summary>
	const int FramesPerSecond = 60;
	/// <summary>
	/// The last pointer position in engine coordinates, with y counted up from the bottom. Idle and
	/// key frames reuse it, flipping y back because Frame flips it again.
	/// </summary>
	static Vector3 mouse;

	public static int Main()
	{
		// Invariant culture, so float.Parse reads "1.5" with a dot and numbers print the same way
		// under any system locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Must be set before the first LoadScene so the splash scene can be built.
		Engine.sceneBuilder = Scenes.Build;
		Engine.LoadScene("SplashScene");
		string line;
		// Stops at end of input, or as soon as the engine records a quit request.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") Application.Quit();
			else if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) Console.WriteLine("host: unknown command: " + line);
		}
		// Sent only on a requested quit, not when input simply runs out.
		if (Engine.quitRequested) Engine.SendToAll("OnApplicationQuit");
		return 0;
	}

	static bool Run(string[] w)
	{
		float x, y;
		switch (w[0]) {
		case "tap":
			if (w.Length == 3 && float.TryParse(w[1], out x) && float.TryParse(w[2], out y)) {
				Tap(x, y);
			} else if (w.Length == 2) {
				UISprite target = Named(w[1]);
				if (target == null) {
					Console.WriteLine("host: nothing visible drawn from " + w[1]);
					return true;
				}
				Rect r = target.screenRect;
				// Taps the centre of the sprite's rectangle: x 100, y 40, width 60, height 20
				// gives 130, 50.
				Tap(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
			} else {
				return false;
			}
			return true;
		case "drag":
			if (w.Length != 5) return false;
			float[] p = w.Skip(1).Select(float.Parse).ToArray();
			// Press at the start, ten moves of a tenth each, with the last landing on the end
			// point, then release there: 0,0 to 100,50 moves through 10,5 then 20,10 and on.
			Frame(p[0], p[1], true, false, false);
			for (int i = 1; i <= 10; i++) Frame(p[0] + (p[2] - p[0]) * i / 10, p[1] + (p[3] - p[1]) * i / 10, false, false, false);
			Frame(p[2], p[3], false, true, false);
			Idle(1);
			return true;
		case "key":
			if (w.Length != 2 || w[1] != "escape") return false;
			// Escape is pressed at the current pointer position, with no press or release.
			Frame(mouse.x, Screen.height - mouse.y, false, false, true);
			Idle(1);
			return true;
		case "wait":
			if (w.Length != 2) return false;
			Idle(float.Parse(w[1]));
			return true;
		case "pause":
		case "resume":
			// pause sends true and resume sends false.
			Engine.SendToAll("OnApplicationPause", w[0] == "pause");
			return true;
		case "network":
			if (w.Length != 2 || (w[1] != "on" && w[1] != "off")) return false;
			// "on" gives LAN reachability, which GGSupportMenu.isNetworkConnected counts as
			// connected.
			Application.internetReachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			return true;
		case "screen":
			PrintScreen();
			return true;
		}
		// An unknown first word returns false, and Main then prints the line as an unknown
		// command.
		return false;
	}

	/// <summary>The topmost visible button or sprite drawn from the name: the lowest depth, then the one made last.</summary>
	static UISprite Named(string name)
	{
		UISprite best = null;
		foreach (UISprite s in UIToolkit.VisibleElements().OfType<UISprite>()) {
			// With <=, a later sprite of equal depth replaces an earlier one.
			if (s.name == name && (best == null || s.depth <= best.depth)) best = s;
		}
		return best;
	}

	static void Tap(float x, float y)
	{
		// Press and release come on two frames at the same point, then 60 idle frames let the
		// result play out.
		Frame(x, y, true, false, false);
		Frame(x, y, false, true, false);
		Idle(1);
	}

	static void Idle(float seconds)
	{
		// The loop ends early once a quit is requested.
		for (int i = 0; i < Math.Round(seconds * FramesPerSecond) && !Engine.quitRequested; i++) {
			Frame(mouse.x, Screen.height - mouse.y, false, false, false);
		}
	}

	/// <summary>One frame with the mouse at x, y from the top-left: the engine's part, the UI toolkit's, then a scene load.</summary>
	static void Frame(float x, float y, bool down, bool up, bool escape)
	{
		if (Engine.quitRequested) return;
		// Flips y: on a 480-high screen, y 0 from the top becomes engine y 480.
		mouse = new Vector3(x, Screen.height - y, 0);
		Input.SetFrame(mouse, down, up, escape);
		Engine.Frame();
		UIToolkit.Step();
		Engine.EndFrame();
	}

	static int Round(float f)
	{
		// Halves round away from zero: 2.5 gives 3 and -2.5 gives -3, where the default would give
		// 2.
		return (int)Math.Round(f, MidpointRounding.AwayFromZero);
	}

	static void PrintScreen()
	{
		Console.WriteLine("scene " + Engine.sceneName);
		foreach (UIObject e in UIToolkit.VisibleElements()) {
			Rect r = e.screenRect;
			var sprite = e as UISprite;
			if (sprite != null) {
				Console.WriteLine((sprite is UIButton ? "button " : "sprite ") + sprite.name + " " + Round(r.x) + " " + Round(r.y) + " " + Round(r.width) + " " + Round(r.height));
			} else {
				// Anything that is not a sprite is read as a text instance, and empty texts are
				// not printed.
				string text = ((UITextInstance)e).text;
				if (text.Length > 0) Console.WriteLine("text \"" + text + "\" " + Round(r.x) + " " + Round(r.y));
			}
		}
		// The lane is printed only in a scene that holds a PinPositioning.
		PinPositioning pins = Engine.FindAll<PinPositioning>().FirstOrDefault();
		if (pins != null) PrintLane(pins);
		Console.WriteLine();
	}

	static void PrintLane(PinPositioning pins)
	{
		foreach (PlayerBase ball in Engine.FindAll<PlayerBase>()) {
			Vector3 s = Camera.main.WorldToScreenPoint(ball.transform.position);
			float top = Screen.height - s.y;
			// Balls below world y 0 or outside the screen are left out.
			if (ball.transform.position.y >= 0 && s.x >= 0 && s.x <= Screen.width && top >= 0 && top <= Screen.height) {
				Console.WriteLine("ball " + Round(s.x) + " " + Round(top));
			}
		}
		// Counts only the pins in the active list that ShouldPinBeActive keeps standing.
		Console.WriteLine("pins standing " + pins.ActivePinsList().Count(pin => pins.ShouldPinBeActive(pin)));
	}
}
