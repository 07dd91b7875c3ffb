/*
 * Drives the game with scripted commands and checks score, coin rewards, rank names and the
 * progress bar, both on screen and after a restart. Saves prepares save folders and plays arcade
 * matches for the end-to-end tests. RankRuleTests calls PlayerSettings directly, so it sits in the
 * InProcess collection with the other tests that share in-process state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoModels;
using Xunit;

/// <summary>Save folders prepared as the game writes them, and an arcade match played by drags.</summary>
static class Saves
{
	/// <summary>
	/// Writes player.dat, and tournament.dat when a tournament is given, into a new folder, so a
	/// Game started on that folder begins from this state.
	/// </summary>
	public static string Folder(PlayerModel player, TournamentModel tournament = null)
	{
		string dir = Game.NewFolder();
		Game.Save(dir, "player.dat", player);
		if (tournament != null) Game.Save(dir, "tournament.dat", tournament);
		return dir;
	}

	/// <summary>Plays until "Touch To Continue", then taps: the reward dialog or the next scene.</summary>
	public static List<string> Match(Game game, string drag)
	{
		game.PlayMatch(drag);
		return game.Do("tap 480 100");
	}

	/// <summary>
	/// The difficulty is spliced into the image name, so "novice" taps novice-difficulty.png.
	/// </summary>
	public static List<string> Arcade(Game game, string difficulty, string drag)
	{
		game.Do("network off", "wait 1", "tap arcade-button.png", "tap " + difficulty + "-difficulty.png", "tap flag-usa.png", "tap flag-japan.png");
		return Match(game, drag);
	}

	public static int Fill(List<string> screen)
	{
		// The bar's value is the fifth space-separated field of the progress-fill sprite line. A
		// line with fewer fields fails on the index, and a non-number fails in int.Parse.
		return int.Parse(Game.Line(screen, "sprite progress-fill.png").Split(' ')[4]);
	}
}

public class ProgressTests
{
	[Fact]
	public void NewPlayersMenuShowsNoProgress()
	{
		using (var game = new Game()) {
			var menu = game.Do("network off", "wait 1");
			Assert.True(Game.Shows(menu, "Score: 0") && Game.Shows(menu, "Level 1 Rookie"));
			Assert.Equal(0, Saves.Fill(menu));
			Assert.False(Game.Shows(menu, "small-star.png"));
		}
	}

	[Fact]
	public void WonEasyMatchPaysFiftyAndACoinAndMovesTheBar()
	{
		using (var game = new Game()) {
			var dialog = Saves.Arcade(game, "novice", Game.Strike);
			Assert.True(Game.Shows(dialog, "You Won!") && Game.Shows(dialog, "Score: +50") && Game.Shows(dialog, "Coins: +1"));
			// The dialog first shows the old fill of 0. Two seconds later the bar has grown to 40,
			// and the menu then keeps that value.
			Assert.Equal(0, Saves.Fill(dialog));
			Assert.Equal(40, Saves.Fill(game.Do("wait 2")));
			var menu = game.Do("wait 3");
			Assert.Equal("scene MenuScene", menu[0]);
			Assert.True(Game.Shows(menu, "Score: 50") && Game.Shows(menu, "Level 1 Rookie"));
			Assert.Equal(40, Saves.Fill(menu));
		}
	}

	[Fact]
	public void OnlyTheFirstLostArcadeGamePays()
	{
		using (var game = new Game()) {
			var dialog = Saves.Arcade(game, "novice", Game.Gutter);
			Assert.True(Game.Shows(dialog, "First Arcade Game Complete!") && Game.Shows(dialog, "Score: +50") && Game.Shows(dialog, "Coins: +1"));
			Assert.True(Game.Shows(game.Do("wait 5"), "Score: 50"));
			// A second lost match brings no dialog. The tap lands straight on the menu and the
			// score stays at 50.
			var after = Saves.Arcade(game, "novice", Game.Gutter);
			Assert.Equal("scene MenuScene", after[0]);
			Assert.True(Game.Shows(after, "Score: 50"));
		}
	}

	[Fact]
	public void NewRankFillsTheBarLogsItAndAddsAStar()
	{
		// 230 points are 20 short of rank 1's 250, and the +75 win brings them to 305.
		using (var game = new Game(Saves.Folder(new PlayerModel { score = 230, shownMainMenuTutorial = true }))) {
			var dialog = Saves.Arcade(game, "intermediate", Game.Strike);
			Assert.True(Game.Shows(dialog, "Score: +75"));
			// The bar keeps moving after the dialog opens, from 182 to 198. The menu then redraws
			// it at 22 for the new rank.
			Assert.Equal(182, Saves.Fill(dialog));
			Assert.Equal(198, Saves.Fill(game.Do("wait 2")));
			Assert.Contains(game.log, l => l.StartsWith("flurry: logEvent Player.NewRankReached rank=1"));
			var menu = game.Do("wait 3");
			Assert.True(Game.Shows(menu, "Score: 305") && Game.Shows(menu, "Level 2 Amateur"));
			Assert.Single(menu, l => l.StartsWith("sprite small-star.png"));
			Assert.Equal(22, Saves.Fill(menu));
		}
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string folder;
		using (var game = new Game()) {
			Assert.True(Game.Shows(Saves.Arcade(game, "expert", Game.Strike), "Score: +100"));
			game.Do("wait 5");
			game.Quit();
			// The folder outlives the first Game, so the second Game loads what the first one
			// saved on Quit.
			folder = game.dataPath;
		}
		using (var game = new Game(folder)) {
			var menu = game.Do("network off", "wait 1");
			Assert.True(Game.Shows(menu, "Score: 100") && Game.Shows(menu, "Level 1 Rookie"));
			Assert.Equal(79, Saves.Fill(menu));
			Assert.True(Game.Shows(game.Do("tap tournament-button.png"), "1"));
			game.Do("key escape");
			// The expert win already counted as the first arcade game, so this lost match pays
			// nothing and returns to the menu.
			var lost = Saves.Arcade(game, "novice", Game.Gutter);
			Assert.Equal("scene MenuScene", lost[0]);
		}
	}
}

[Collection("InProcess")]
public class RankRuleTests
{
	[Fact]
	public void RanksFollowTheThresholds()
	{
		Game.UseNewFolder();
		var player = new PlayerSettings();
		// 249 of 250 points gives 0.996, and 500 points is halfway through rank 1. From 9000
		// points on, the rank stays at 7 with a full bar.
		var cases = new (int score, int rank, float progress)[] {
			(0, 0, 0), (249, 0, 0.996f), (250, 1, 0), (500, 1, 0.5f), (8999, 6, 0.99967f), (9000, 7, 1), (20000, 7, 1) };
		foreach (var c in cases) {
			player.Model.score = c.score;
			Assert.Equal(c.rank, player.Rank());
			Assert.Equal(c.progress, player.RankProgress(), 3);
			Assert.Equal(c.rank == 7, player.isMaxRankReached());
		}
		Assert.Equal("Rookie Club Player Legend", player.NameForRank(0) + " " + player.NameForRank(2) + " " + player.NameForRank(7));
	}
}
