// The console host's scenes: what the engine's scene files would hold, as objects named as the
// scripts look them up, with their components and prefabs.
using System;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Engine calls this through sceneBuilder on each LoadScene; an unknown scene name throws.
	/// </summary>
	public static void Build(string name)
	{
		switch (name) {
		case "SplashScene":
			var splash = Toolkit("UIToolkit-Splash", "splash");
			// The splash toolkit is given straight to SplashScreen rather than looked up.
			new GameObject("SplashScreen").AddComponent<SplashScreen>().sprites = splash;
			break;
		case "MenuScene":
			Toolkits();
			var ads = Toolkit("UIToolkit-Ads", "ads");
			new GameObject("Menu").AddComponent<Menu>().adsToolkit = ads;
			break;
		case "GameScene":
			BuildGame();
			break;
		case "TournamentScene":
			Toolkits();
			new GameObject("TournamentMenu").AddComponent<TournamentMenu>();
			break;
		default:
			throw new ArgumentException("no scene " + name);
		}
	}

	static UIToolkit Toolkit(string name, string atlas)
	{
		// texturePackerConfigName selects which atlas the toolkit draws from.
		UIToolkit toolkit = new GameObject(name).AddComponent<UIToolkit>();
		toolkit.texturePackerConfigName = atlas;
		return toolkit;
	}

	static void Toolkits()
	{
		Toolkit("UIToolkit-Sprites", "sprites");
		Toolkit("UIToolkit-Sprites2", "sprites2");
		Toolkit("UIToolkit-Fonts", "fonts");
	}

	static void BuildGame()
	{
		Toolkits();

		var camera = new GameObject("Main Camera");
		// Camera sits 5 up and 12.25 back along z.
		camera.transform.position = new Vector3(0, 5, 12.25f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraBehaviour>();

		new GameObject("Sparks").AddComponent<ParticleSystem>();

		var lane = new GameObject("Lane");
		lane.transform.position = new Vector3(0, -0.03f, 0.2f);
		lane.transform.localScale = new Vector3(1.07f, 0.2f, 19.4f);
		lane.AddComponent<BoxCollider>();

		PinPositioning pins = new GameObject("PinPositioner").AddComponent<PinPositioning>();
		// PinPositioning gets the pin prefab and the lane's transform.
		pins.pinPrefab = Pin();
		pins.lane = lane.transform;

		var match = new GameObject("MatchController");
		MatchController controller = match.AddComponent<MatchController>();
		// Both balls come from one builder and differ only in their PlayerBase script.
		controller.humanPrefab = Ball<BallMove>("HumanBall");
		controller.aiPrefab = Ball<AIPlayer>("ComputerBall");
		// An audio source on the match object itself, for the controller's one-shot sounds.
		controller.singleShotSource = match.AddComponent<AudioSource>();
		controller.cheerBig = new AudioClip("cheer-big");
		controller.cheerMedium = new AudioClip("cheer-medium");
		controller.clapping = new AudioClip("clapping");
	}

	/// <summary>
	/// The constraint lets AddComponent&lt;T&gt; build the script and lets the audio fields on
	/// PlayerBase be set.
	/// </summary>
	static GameObject Ball<T>(string name) where T : PlayerBase, new()
	{
		GameObject ball = Engine.CreateAsset(name);
		ball.transform.localScale = new Vector3(0.22f, 0.22f, 0.22f);
		// Under the 0.22 scale, this 0.5 radius is a sphere of radius 0.11 in world units.
		ball.AddComponent<SphereCollider>().radius = 0.5f;
		ball.AddComponent<Rigidbody>().mass = 7;
		ball.AddComponent<Renderer>();
		T player = ball.AddComponent<T>();
		player.myAudio = ball.AddComponent<AudioSource>();
		player.singleShotAudio = ball.AddComponent<AudioSource>();
		player.ballRollingSound = new AudioClip("ball-rolling");
		player.ballFallClip = new AudioClip("ball-fall");
		return ball;
	}

	static GameObject Pin()
	{
		GameObject pin = Engine.CreateAsset("Pin");
		// The tag is set on the prefab, so every pin made from it carries the tag.
		pin.tag = "Bowling Pin";
		pin.AddComponent<SphereCollider>().radius = 0.1f;
		pin.AddComponent<Rigidbody>().mass = 1.5f;
		pin.AddComponent<AudioSource>();
		PinBehaviour behaviour = pin.AddComponent<PinBehaviour>();
		behaviour.hitSound = new AudioClip("pin-hit");
		behaviour.allTogetherSound = new AudioClip("pins-all-together");
		return pin;
	}
}
