/*
 * Checks the tournament screen, the rounds of the amateur cup, buying the pro cup and leaving a
 * tournament match, reading each screen as a comma-joined list of element names. Saves.Folder
 * seeds medals, coins and owned cups. TournamentRuleTests calls TournamentController and
 * PlayerInventory in-process and puts the shared player model back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoModels;
using Xunit;

public class TournamentTests
{
	/// <summary>Each element's name or text, joined by commas.</summary>
	static string Names(List<string> screen)
	{
		// The first line names the scene and is skipped. Text lines give their quoted text, and
		// other lines give their second space-separated field, such as "back-arrow.png".
		return string.Join(",", screen.Skip(1).Select(l => l.StartsWith("text") ? l.Split('"')[1] : l.Split(' ')[1]));
	}

	[Fact]
	public void TournamentScreenShowsMedalsPricesAndCoins()
	{
		var medals = new TournamentModel { scores = { new ScoreDAO { silver = 1, gold = 2, bronze = 3 } } };
		// Cup 1 is owned, so the pro cup shows a podium, while the masters cup shows a lock and a
		// price of 10. The trailing 3 is the player's coins.
		var player = new PlayerModel { coins = 3, ownedTournaments = { 1 } };
		using (var game = new Game(Saves.Folder(player, medals))) {
			Assert.Equal("menu-background.png,back-arrow.png,amateur-token.png,podium.png,1,2,3,pro-token.png,podium.png,0,0,0,"
				+ "masters-token.png,podium.png,small-panel.png,lock.png,10,coin.png,0,0,0,3,coin.png",
				Names(game.Do("network off", "wait 1", "tap tournament-button.png")));
		}
	}

	[Fact]
	public void AmateurRoundsEndWithAMedalOnItsPodium()
	{
		using (var game = new Game()) {
			var scene = game.Do("network off", "wait 1", "tap tournament-button.png", "tap amateur-token.png", "tap flag-usa.png");
			Assert.Equal("scene TournamentScene", scene[0]);
			Assert.True(Game.Shows(scene, "Quarter-final"));
			Assert.True(Game.Shows(game.Do("tap play-button.png"), "amateur-token.png"));
			Saves.Match(game, Game.Strike);
			// The quarter-final win leads to the semi-final after five seconds. Losing the
			// semi-final ends the cup with bronze, shown as 0,0,1 on the amateur podium.
			scene = game.Do("wait 5");
			Assert.True(Game.Shows(scene, "Semi-final") && Game.Shows(scene, "amateur-token.png"));
			game.Do("tap play-button.png");
			scene = Saves.Match(game, Game.Gutter);
			Assert.True(Game.Shows(scene, "Bronze medal!"));
			Assert.StartsWith("menu-background.png,back-arrow.png,amateur-token.png,podium.png,0,0,1,",
				Names(game.Do("tap menu-button.png", "tap tournament-button.png")));
		}
	}

	[Fact]
	public void ProCupIsBoughtWithFiveCoins()
	{
		// Four coins are one short of the pro cup's price of five.
		using (var game = new Game(Saves.Folder(new PlayerModel { coins = 4, shownMainMenuTutorial = true }))) {
			Assert.False(Game.Shows(game.Do("network off", "wait 1"), "exclamation-badge.png"));
			var before = Names(game.Do("tap tournament-button.png"));
			// The third name on this screen is the dialog's text.
			Assert.StartsWith("Not enough coins!", Names(game.Do("tap pro-token.png")).Split(',')[2]);
			Assert.Equal(before, Names(game.Do("tap ok-button.png")));
			game.Do("key escape");
			// The novice win adds the fifth coin, after which the menu shows the badge.
			Saves.Arcade(game, "novice", Game.Strike);
			Assert.True(Game.Shows(game.Do("wait 5"), "exclamation-badge.png"));
			before = Names(game.Do("tap tournament-button.png"));
			Assert.True(Game.Shows(game.Do("tap pro-token.png"), "Buy Pro Cup for 5 coins?"));
			Assert.Equal(before, Names(game.Do("tap no-button.png")));
			game.Do("tap pro-token.png");
			// After buying, the lock panel and the price disappear and the coins drop from 5 to 0,
			// with every other element unchanged.
			Assert.Equal(before.Replace(",small-panel.png,lock.png,5,coin.png", "").Replace(",5,coin.png", ",0,coin.png"), Names(game.Do("tap yes-button.png")));
			Assert.True(Game.Shows(game.Do("tap pro-token.png"), "select-country-label.png"));
			Assert.False(Game.Shows(game.Do("key escape", "key escape"), "exclamation-badge.png"));
		}
	}

	[Fact]
	public void LeavingATournamentMatchAsksFirst()
	{
		using (var game = new Game()) {
			game.Do("network off", "wait 1", "tap tournament-button.png", "tap amateur-token.png", "tap flag-usa.png", "tap play-button.png", "tap 480 100");
			var asked = game.Do("tap pause-button.png", "tap menu-button.png");
			// Leaving asks first: the scene stays GameScene behind a yes/no dialog until yes is
			// tapped.
			Assert.Equal("scene GameScene", asked[0]);
			Assert.True(Game.Shows(asked, "no-button.png"));
			Assert.Equal("scene MenuScene", game.Do("tap yes-button.png")[0]);
		}
	}
}

[Collection("InProcess")]
public class TournamentRuleTests
{
	[Fact]
	public void EachRoundsLossGivesItsMedalAndTheThirdWinGold()
	{
		Game.UseNewFolder();
		var tournament = new TournamentController();
		var medals = new[] { TournamentController.Medal.None, TournamentController.Medal.Bronze, TournamentController.Medal.Silver, TournamentController.Medal.Gold };
		for (int wins = 0; wins <= 3; wins++) {
			// CreateTournament starts a new cup on each pass, so each pass reports only its own
			// rounds.
			tournament.CreateTournament(1, 0);
			// A 150-150 tie counts as a human win, since three of them end in gold.
			for (int i = 0; i < wins; i++) tournament.ReportHumanScore(150, 150);
			// The 100-101 loss ends the cup in the round after the wins, giving no medal, bronze
			// or silver.
			if (wins < 3) tournament.ReportHumanScore(100, 101);
			Assert.True(tournament.isTournamentOver());
			Assert.Equal(medals[wins], tournament.MedalWon());
		}
		// Across the four passes, cup 1 collects one gold, one silver and one bronze; the pass
		// with no wins adds nothing.
		ScoreDAO score = tournament.scoreForTournament(1);
		Assert.Equal((1, 1, 1), (score.gold, score.silver, score.bronze));
	}

	[Fact]
	public void TooFewCoinsBuyNothing()
	{
		Game.UseNewFolder();
		PlayerModel model = PlayerSettings.instance.Model;
		// The shared model's coins and cup list are put back in finally, so other InProcess tests
		// see them unchanged.
		var (coins, owned) = (model.coins, model.ownedTournaments);
		try {
			var inventory = PlayerInventory.instance;
			model.ownedTournaments = new List<int>();
			model.coins = 4;
			Assert.False(inventory.canPlayerBuyTournament());
			model.coins = 5;
			Assert.True(inventory.canPlayerBuyTournament());
			inventory.buyTournament(1);
			// Cup 0 counts as owned even though the new list only gained cup 1.
			Assert.True(inventory.isTournamentOwned(1) && inventory.isTournamentOwned(0) && !inventory.isTournamentOwned(2));
			model.coins = 9;
			// With cup 1 owned, nine coins are not enough for another purchase.
			Assert.False(inventory.canPlayerBuyTournament());
		} finally {
			(model.coins, model.ownedTournaments) = (coins, owned);
		}
	}
}
