/*
 * Checks what the game sends to its analytics, ad, URL and store services by reading the service
 * lines it logs while scripted commands run. It also checks what the saved player file holds
 * afterwards. ServiceRuleTests drives the engine in-process: it builds ad panels directly and
 * loads scenes under every combination of network, rating and finished match, so it shares the
 * InProcess collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoModels;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// These taps start a novice arcade match from the main menu. They are spliced into command
	/// lists that also need network or resume commands.
	/// </summary>
	static readonly string[] Arcade = { "tap arcade-button.png", "tap novice-difficulty.png", "tap flag-usa.png", "tap flag-japan.png" };

	// The service lines (`name: ...`) starting with `prefix` that the commands print, without it.
	static string[] Printed(Game game, string prefix, params string[] commands)
	{
		int n = game.log.Count;
		game.Do(commands);
		// Counting the log first leaves only the lines these commands add. The first-token check
		// keeps service lines such as "ads: showBanner", which the prefix "ads: " turns into
		// "showBanner". An empty prefix keeps every service line.
		return game.log.Skip(n).Where(l => l.StartsWith(prefix) && l.Split(' ')[0].EndsWith(":")).Select(l => l.Substring(prefix.Length)).ToArray();
	}

	static int Coins(string dir)
	{
		// Reads player.dat from disk, so it sees only coins that have already been saved.
		return Game.Load<PlayerModel>(dir, "player.dat").coins;
	}

	[Fact]
	public void AnalyticsReportsTheSessionScreensAndPassAndPlay()
	{
		using (var game = new Game()) {
			// Pause ends the first analytics session and resume starts a second one, so the
			// expected list has two start/end pairs.
			game.Do("network off", "wait 1", "pause", "resume", "tap multiplayer-button.png", "tap flag-usa.png", "tap flag-japan.png");
			game.PlayMatch(Game.Gutter);
			game.Do("tap 480 100");
			game.Quit();
			// Substring(8) drops the eight-character analytics prefix.
			Assert.Equal(new[] { "onStartSession YOUR_FLURRY_API_KEY", "setContinueSessionMillis 30000", "logEvent Screen.Main", "onEndSession",
				"onStartSession YOUR_FLURRY_API_KEY", "logEvent PassAndPlay.Start", "logEvent Screen.Game difficulty=EasyModeItem", "logEvent PassAndPlay.Finished", "onEndSession" },
				game.log.Where(l => l.StartsWith("flurry: ")).Select(l => l.Substring(8)));
		}
	}

	[Fact]
	public void BannerIsHiddenOnlyOnTheLeagueScreen()
	{
		using (var game = new Game()) {
			// Each Printed call sees only its own commands, so each banner change is checked on
			// its own: hidden on entering the league screen, and shown again on leaving it by
			// escape or by play.
			Assert.Equal(new[] { "createBanner YOUR_MOPUB_AD_UNIT_ID TopCenter", "showBanner" }, Printed(game, "ads: ", "network off", "wait 1"));
			Assert.Equal(new[] { "hideBanner" }, Printed(game, "ads: ", "tap league-button.png", "tap flag-usa.png"));
			Assert.Equal(new[] { "showBanner" }, Printed(game, "ads: ", "key escape"));
			Assert.Equal(new[] { "hideBanner" }, Printed(game, "ads: ", "tap league-button.png"));
			Assert.Equal(new[] { "showBanner" }, Printed(game, "ads: ", "tap play-button.png"));
		}
	}

	[Fact]
	public void OnlineMenuShowsThreeAdsAndOpensTheTappedOne()
	{
		using (var game = new Game()) {
			// There is no network off here, so the menu starts online and loads the ad panel.
			var s = game.Do("wait 1");
			var icons = s.Where(l => l.StartsWith("button ") && l.Contains("-icon.png")).Select(l => l.Split(' ')[1]).ToList();
			Assert.Equal(3, icons.Distinct().Count());
			Assert.Equal(icons.Count(i => i == "darts-icon.png" || i == "golf-icon.png"), s.Count(l => l.Contains("-badge.png")));
			string shown = game.log.First(l => l.Contains("-show ad="));
			// The link is the text after '=' in the logged show line. It ends with the first
			// icon's name, so the log and the screen refer to the same ad.
			string link = shown.Split('=')[1];
			Assert.EndsWith(icons[0].Replace("-icon.png", ""), link);
			var opened = Printed(game, "", "tap " + icons[0]);
			Assert.Equal(new[] { "url: " + link, shown.Replace("-show", "-click") }, opened);
		}
		// Offline, the menu shows no ad icons.
		using (var game = new Game())
			Assert.DoesNotContain(game.Do("network off", "wait 1"), l => l.Contains("-icon.png"));
	}

	[Fact]
	public void RatePromptFollowsAFinishedMatchUntilRated()
	{
		string dir;
		using (var game = new Game()) {
			dir = game.dataPath;
			game.Do(new[] { "network off", "wait 1" }.Concat(Arcade).ToArray());
			game.PlayMatch(Game.Gutter);
			// The network is turned on before the continue tap, and six seconds later the game
			// scene holds the rate prompt.
			var s = game.Do("network on", "tap 480 100", "wait 6");
			Assert.Equal("scene GameScene", s[0]);
			Assert.True(Game.Shows(s, "yes-button.png"));
			Assert.Equal("scene MenuScene", game.Do("tap no-button.png")[0]);
			// Declining only postpones the prompt: the next match brings it back once resume is
			// sent.
			Assert.True(Game.Shows(game.Do(Arcade.Concat(new[] { "resume" }).ToArray()), "yes-button.png"));
			game.Do("tap no-button.png", "tap pause-button.png", "tap menu-button.png");
			s = game.Do("resume", "wait 1");
			Assert.True(Game.Shows(s, "yes-button.png"));
			Assert.Contains(s, l => l.StartsWith("text ") && l.Contains("ate "));
			Assert.Equal(new[] { "url: YOUR_STORE_RATE_URL", "flurry: logEvent Rate.Success", "flurry: logEvent Rate.DialogClosed success=True" }, Printed(game, "", "tap yes-button.png"));
			// Each of the two declines logged a closed dialog with success=False.
			Assert.Equal(2, game.log.Count(l => l == "flurry: logEvent Rate.DialogClosed success=False"));
			Assert.False(Game.Shows(game.Do("resume", "wait 1"), "yes-button.png"));
		}
		// A new Game on the same folder shows no prompt after resume, so the rating was saved.
		using (var game = new Game(dir))
			Assert.False(Game.Shows(game.Do("wait 1", "resume", "wait 1"), "yes-button.png"));
	}

	[Fact]
	public void LikeGivesTwoCoinsOnceOnline()
	{
		string dir;
		using (var game = new Game()) {
			dir = game.dataPath;
			// Offline, tapping yes opens the page but pays nothing, and the offer stays.
			var s = game.Do("network off", "wait 1", "tap like-button.png");
			Assert.StartsWith("text \"Like Our Facebook page and win Free coins", Game.Line(s, "text \"Like"));
			Assert.True(Game.Shows(game.Do("tap yes-button.png"), "free-coins.png"));
			Assert.Equal(0, Coins(dir));
			s = game.Do("network on", "tap like-button.png", "tap no-button.png");
			Assert.True(Game.Shows(s, "free-coins.png") && Game.Shows(s, "arcade-button.png"));
			// Accepting online removes the offer. A further yes still opens the page, making three
			// opens, but the paid total stays at two coins.
			Assert.False(Game.Shows(game.Do("tap like-button.png", "tap yes-button.png"), "free-coins.png"));
			game.Do("tap like-button.png", "tap yes-button.png");
			Assert.Equal(3, game.log.Count(l => l == "url: YOUR_FACEBOOK_PAGE_URL"));
		}
		// This is read after the game is disposed, so the saved file holds the two coins from the
		// single paid like.
		Assert.Equal(2, Coins(dir));
		using (var game = new Game(dir))
			Assert.False(Game.Shows(game.Do("network off", "wait 1"), "free-coins.png"));
	}
}

[Collection("InProcess")]
public class ServiceRuleTests
{
	class Listener : AdBundle.AdBundleLoadingListener
	{
		public void OnBundleLoadingComplete() { }
		public void OnRequestStarted(WWW request) { }
	}

	static void Fresh()
	{
		Game.UseNewFolder();
	}

	/// <summary>
	/// Each frame runs the engine update, then a UIToolkit step, then the end of frame, in that
	/// order.
	/// </summary>
	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			Engine.Frame();
			UIToolkit.Step();
			Engine.EndFrame();
		}
	}

	// The icons AdPanel puts up for that many columns and rows, in the order it makes them.
	static List<UIButton> Icons(int columns, int rows)
	{
		var go = new GameObject("ads");
		var toolkit = go.AddComponent<UIToolkit>();
		toolkit.texturePackerConfigName = "ads";
		Singleton<AdPanel>.Instance.CreateAdPanel(toolkit, null, new Rect(0, 0, 900, 100), columns, rows, 0);
		var icons = UIToolkit.VisibleElements().OfType<UIButton>().Where(b => b.manager == toolkit).ToList();
		// The buttons are collected before the GameObject is destroyed, so the returned list
		// outlives the toolkit.
		UnityEngine.Object.Destroy(go);
		return icons;
	}

	[Fact]
	public void AdPanelShowsEachAdOnceByGroupThenWeight()
	{
		Fresh();
		AdBundle bundle = BehaviourSingleton<AdBundle>.instance;
		bundle.TryToRefreshBundle(true, new Listener());
		Frames(1);
		// This ad names an icon with no image, and the expected order leaves it out, so an ad
		// without its icon is not shown.
		bundle.GetBundle().model.adConfig.Add(new AdConfigModel { campaign = "x", iconImage = "missing-icon.png", groupIndex = 3, weight = 1, appLink = "x" });
		var order = new[] { "pool", "darts", "golf", "tennis", "chess" };
		Func<UIButton, string> name = b => b.name.Replace("-icon.png", "");
		var all = Icons(3, 3);
		Assert.Equal(order, all.Select(name));
		// Five icons in three columns take two rows, both inside the 100 pixels high area.
		Assert.True(all.Max(b => b.screenRect.yMax) <= 100);
		// One row of three holds two or three icons. Over 50 runs, each shown set must keep the
		// relative order of the full list.
		for (int i = 0; i < 50; i++) {
			var icons = Icons(3, 1).Select(name).ToList();
			Assert.InRange(icons.Count, 2, 3);
			Assert.Equal(order.Where(icons.Contains), icons);
		}
		UnityEngine.Object.Destroy(bundle.gameObject);
	}

	[Fact]
	public void RatePromptNeedsNetworkAFinishedMatchAndNoRating()
	{
		Fresh();
		Engine.sceneBuilder = Scenes.Build;
		PlayerModel model = PlayerSettings.instance.Model;
		foreach (string scene in new[] { "MenuScene", "GameScene" }) {
			for (int c = 0; c < 8; c++) {
				// The three bits of c give all eight combinations. Only c = 5 (online, not rated,
				// shownTutorial set) should show the prompt.
				bool online = (c & 1) > 0, rated = (c & 2) > 0, finished = (c & 4) > 0;
				Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				model.playerRatedApp = rated;
				model.shownTutorial = finished;
				Engine.LoadScene(scene);
				Frames(2);
				// The prompt check runs on resume, so the message is sent only after the scene has
				// had two frames.
				Engine.SendToAll("OnApplicationPause", false);
				Frames(2);
				Assert.Equal(online && !rated && finished, UIToolkit.VisibleElements().OfType<UIButton>().Any(b => b.name == "yes-button.png"));
			}
		}
		// The flags, the scene builder and the loaded scene are reset, so later InProcess tests
		// start without them.
		model.playerRatedApp = model.shownTutorial = false;
		Engine.sceneBuilder = name => { };
		Engine.LoadScene("none");
	}
}
