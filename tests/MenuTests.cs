using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoModels;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static void Has(List<string> screen, params string[] names)
	{
		foreach (string n in names) Assert.True(Game.Shows(screen, n), n + " not on:\n" + string.Join("\n", screen));
	}

	static string[] Flags(List<string> screen)
	{
		return screen.Where(l => l.StartsWith("sprite flag-")).Select(l => l.Split(' ')[1]).ToArray();
	}

	static List<string> NoHand(List<string> screen)
	{
		return screen.Where(l => !l.Contains("hand.png")).ToList();
	}

	[Fact]
	public void MainMenuShowsModesAndProgressAndTheHandOnlyUntilTheFirstLaunchPicksAMode()
	{
		string path;
		using (var game = new Game()) {
			path = game.dataPath;
			var menu = game.Do("network off", "wait 1");
			Has(menu, "arcade-button.png", "league-button.png", "tournament-button.png", "multiplayer-button.png",
				"like-button.png", "free-coins.png", "Score: 0", "Level 1 Rookie", "progress-back.png", "hand.png");
			Assert.EndsWith(" 0 18", Game.Line(menu, "sprite progress-fill.png"));
			Assert.False(Game.Shows(menu, "small-star.png"));
			string[] hand = Game.Line(menu, "sprite hand.png").Split(' ');
			string[] league = Game.Line(menu, "button league-button.png").Split(' ');
			Assert.InRange(int.Parse(hand[2]), int.Parse(league[2]), int.Parse(league[2]) + int.Parse(league[4]));
			Assert.InRange(int.Parse(hand[3]), int.Parse(league[3]), int.Parse(league[3]) + int.Parse(league[5]));
			Assert.NotEqual(Game.Line(menu, "sprite hand.png"), Game.Line(game.Do("wait 0.25"), "sprite hand.png"));
			game.Do("tap tournament-button.png");
			Assert.False(Game.Shows(game.Do("tap back-arrow.png", "wait 1"), "hand.png"));
			game.Quit();
		}
		var model = Game.Load<PlayerModel>(path, "player.dat");
		model.score = 1000;
		Game.Save(path, "player.dat", model);
		using (var game = new Game(path)) {
			var menu = game.Do("network off", "wait 1");
			Has(menu, "Score: 1000", "Level 3 Club Player");
			Assert.False(Game.Shows(menu, "hand.png"));
			Assert.Equal(2, menu.Count(l => l.StartsWith("sprite small-star.png ")));
			Assert.EndsWith(" 66 18", Game.Line(menu, "sprite progress-fill.png"));
		}
	}

	[Fact]
	public void ArcadeTakesDifficultyCountryAndOpponentIntoTheMatch()
	{
		using (var game = new Game()) {
			Has(game.Do("network off", "wait 1", "tap arcade-button.png"), "novice-difficulty.png", "intermediate-difficulty.png", "expert-difficulty.png");
			var country = game.Do("tap expert-difficulty.png");
			Has(country, "select-country-label.png");
			Assert.Equal(12, country.Count(l => l.StartsWith("button flag-")));
			var opponent = game.Do("tap flag-germany.png");
			Has(opponent, "select-opponent-label.png");
			Assert.Equal(12, opponent.Count(l => l.StartsWith("button flag-")));
			var match = game.Do("tap flag-japan.png");
			Assert.Equal("scene GameScene", match[0]);
			Has(match, "arcade-button.png");
			Assert.Equal(new[] { "flag-germany.png", "flag-japan.png" }, Flags(match));
			Assert.Contains("flurry: logEvent Screen.Game difficulty=HardModeItem", game.log);
		}
	}

	[Fact]
	public void MultiplayerTakesCountryAndOpponentIntoPassToPlay()
	{
		using (var game = new Game()) {
			Has(game.Do("network off", "wait 1", "tap multiplayer-button.png"), "select-country-label.png");
			Has(game.Do("tap flag-usa.png"), "select-opponent-label.png");
			var match = game.Do("tap flag-uk.png");
			Assert.Equal("scene GameScene", match[0]);
			Has(match, "multiplayer-button.png");
			Assert.Equal(new[] { "flag-usa.png", "flag-uk.png" }, Flags(match));
			// A computer would have thrown during the wait; the second player's ball waits for a drag.
			var second = game.Do("tap 480 100", "drag 478 390 478 200", "wait 10");
			Assert.Equal(new[] { "flag-uk.png" }, Flags(second));
			Assert.Contains("ball 480 390", second);
		}
	}

	[Fact]
	public void BackArrowAndBackKeyReturnToTheScreenBeforeAndExitAsksFirst()
	{
		using (var game = new Game()) {
			var main = NoHand(game.Do("network off", "wait 1"));
			var difficulty = game.Do("tap arcade-button.png");
			var country = game.Do("tap novice-difficulty.png");
			var opponent = game.Do("tap flag-usa.png");
			Assert.Equal(country, game.Do("tap back-arrow.png"));
			Assert.Equal(difficulty, game.Do("key escape"));
			Assert.Equal(main, game.Do("tap back-arrow.png"));
			game.Do("tap arcade-button.png", "tap novice-difficulty.png");
			Assert.Equal(opponent, game.Do("tap flag-usa.png"));
			Assert.Equal(country, game.Do("key escape"));
			Assert.Equal(difficulty, game.Do("tap back-arrow.png"));
			Assert.Equal(main, game.Do("key escape"));
			var exit = game.Do("key escape");
			Has(exit, "Exit App?", "yes-button.png", "no-button.png");
			Assert.False(Game.Shows(exit, "arcade-button.png"));
			Assert.Equal(main, game.Do("tap no-button.png"));
			Has(game.Do("key escape"), "Exit App?");
			Assert.ThrowsAny<Exception>(() => game.Do("tap yes-button.png"));
			Assert.Contains("flurry: onEndSession", game.log);
		}
	}
}

[Collection("InProcess")]
public class MenuRuleTests : IDisposable
{
	readonly UIToolkit sprites, fonts;
	readonly string dataPath = Game.UseNewFolder();

	public MenuRuleTests()
	{
		sprites = new GameObject("UIToolkit-Sprites").AddComponent<UIToolkit>();
		sprites.texturePackerConfigName = "sprites";
		fonts = new GameObject("UIToolkit-Fonts").AddComponent<UIToolkit>();
		fonts.texturePackerConfigName = "fonts";
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(sprites.gameObject);
		UnityEngine.Object.Destroy(fonts.gameObject);
		Input.SetFrame(Vector3.zero, false, false, false);
		Directory.Delete(dataPath, true);
	}

	static void Tap(UIObject at)
	{
		Rect r = at.screenRect;
		var p = new Vector3(r.x + r.width / 2, Screen.height - r.y - r.height / 2, 0);
		Input.SetFrame(p, true, false, false);
		UIToolkit.Step();
		Input.SetFrame(p, false, true, false);
		UIToolkit.Step();
	}

	static IEnumerable<string> Buttons()
	{
		return UIToolkit.VisibleElements().OfType<UIButton>().Select(b => b.name);
	}

	static UIButton Button(string name)
	{
		return UIToolkit.VisibleElements().OfType<UIButton>().Single(b => b.name == name);
	}

	[Fact]
	public void ChildrenFollowTheLayerExceptOnesHiddenAtAddOrBySetHidden()
	{
		var layer = new LayerBase();
		UISprite shown = sprites.addSprite("hand.png", 10, 20), hiddenAtAdd = sprites.addSprite("small-star.png", 0, 0);
		UITextInstance text = new UIText(fonts, "futura-19", "futura-19.png").addTextInstance("Hi", 0, 0);
		hiddenAtAdd.hidden = true;
		layer.addChild(shown, hiddenAtAdd);
		layer.addChild(text);
		layer.localPosition = new Vector3(100, -50, 0);
		Assert.Equal(new Rect(110, 70, 80, 80), shown.screenRect);
		layer.hidden = true;
		Assert.False(shown.visible || text.visible || hiddenAtAdd.visible);
		layer.hidden = false;
		Assert.True(shown.visible && text.visible);
		Assert.False(hiddenAtAdd.visible);
		layer.SetHidden(text, true);
		layer.hidden = true;
		layer.SetHidden(hiddenAtAdd, false);
		Assert.False(hiddenAtAdd.visible);
		layer.hidden = false;
		Assert.True(hiddenAtAdd.visible);
		Assert.False(text.visible);

		var dialog = new DialogLayer();
		dialog.Init(fonts, sprites, null, DialogLayer.Style.YesNo);
		dialog.hidden = true;
		dialog.hidden = false;
		Assert.Equal(new[] { "yes-button.png", "no-button.png" }, Buttons());
		dialog.SetStyle(DialogLayer.Style.Ok);
		Assert.Equal(new[] { "ok-button.png" }, Buttons());
	}

	[Fact]
	public void ATapGoesToTheLowestDepthThenTheLastMadeOfOverlappingButtons()
	{
		var dialog = new DialogLayer();
		dialog.Init(fonts, sprites, null, DialogLayer.Style.YesNo);
		var answers = new List<bool>();
		dialog.onDialogDone += answers.Add;
		UIButton yes = Button("yes-button.png"), no = Button("no-button.png");
		var touched = new List<string>();
		UIButton under = UIButton.create(sprites, "score-panel-small.png", "score-panel-small.png", 30, 380, 4);
		under.onTouchUpInside += b => touched.Add("under");
		Tap(yes);
		Assert.Equal(new[] { true }, answers);
		Assert.Empty(touched);
		Tap(yes);
		Assert.Equal(new[] { "under" }, touched);
		dialog.hidden = false;
		GGZoomButton over = GGZoomButton.create(sprites, "ok-button.png", "ok-button.png", no.screenRect.x, no.screenRect.y, 0);
		over.onTouchUpInside += b => touched.Add("over");
		Tap(no);
		Assert.Equal(new[] { "under", "over" }, touched);
		Assert.Equal(new[] { true }, answers);
	}
}
