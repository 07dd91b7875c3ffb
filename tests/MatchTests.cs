using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MatchTests
{
	const string Strike = Game.Strike, Nine = "drag 480 390 480 200";

	static List<string> Arcade(Game g)
	{
		return g.Do("network off", "wait 1", "tap arcade-button.png", "tap novice-difficulty.png", "tap flag-usa.png", "tap flag-japan.png");
	}

	/// <summary>The totals written beside the flags on the round screen.</summary>
	static List<string> Totals(List<string> s)
	{
		return s.Where(l => Regex.IsMatch(l, "^text \"\\d+\" 40 ")).Select(l => l.Split('"')[1]).ToList();
	}

	static List<string> Lane(List<string> s)
	{
		return s.Where(l => l.StartsWith("ball ") || l.StartsWith("pins ")).ToList();
	}

	[Fact]
	public void AThrowKnocksPinsOffTheLaneIsScoredAndTheComputerPlaysItsTurn()
	{
		using (var g = new Game()) {
			var s = Arcade(g);
			Assert.True(Game.Shows(s, "Round 1") && Game.Shows(s, "Touch To Start"));
			string highlight = Game.Line(g.Do("tap 480 100"), "sprite frame-highlight.png");
			// A press beside the ball, and a drag let go before the line, throw nothing.
			s = g.Do("drag 520 390 520 200", "drag 480 390 480 360", "wait 6");
			Assert.Contains("ball 480 390", s);
			Assert.Contains("pins standing 10", s);
			Assert.False(Game.Shows(s, "-"));
			s = g.Do(Nine, "wait 5");
			Assert.Contains("pins standing 1", s);
			Assert.Equal(highlight, Game.Line(s, "sprite frame-highlight.png"));   // the second ball is still frame 1
			s = g.Do("drag 480 390 560 300", "wait 0.5");   // to the right, into the gutter
			Assert.True(Game.Shows(s, "-") && Game.Shows(s, "dialog.png"));
			// The frame's score over the lane, above the sheet.
			Assert.Contains(s, l => l.StartsWith("text \"9\" ") && int.Parse(l.Split(' ')[3]) < 500);
			s = g.Until("Round: 2", 20, "wait 1");
			Assert.Equal(2, Totals(s).Count);
			Assert.Equal("9", Totals(s)[0]);
			g.Do("tap 480 100", Strike);
			s = g.Until("strike-message.png", 10, "wait 0.5");
			Assert.True(Game.Shows(s, "X"));
		}
	}

	[Fact]
	public void AWholeMatchOfStrikesWinsAndEndsWithTheReward()
	{
		using (var g = new Game()) {
			Arcade(g);
			var s = g.PlayMatch(Strike);
			Assert.True(Game.Shows(s, "You Win"));
			Assert.Equal("300", Totals(s)[0]);
			s = g.Do("tap 480 100");
			Assert.True(Game.Shows(s, "You Won!") && Game.Shows(s, "Score: +50") && Game.Shows(s, "Coins: +1"));
			Assert.NotEqual(Game.Line(s, "sprite progress-fill.png"), Game.Line(g.Do("wait 2"), "sprite progress-fill.png"));
			Assert.Equal("scene MenuScene", g.Do("wait 3")[0]);
		}
	}

	[Fact]
	public void PassToPlayLetsTwoPlayersThrowInTurn()
	{
		using (var g = new Game()) {
			g.Do("network off", "wait 1", "tap multiplayer-button.png", "tap flag-usa.png", "tap flag-japan.png", "tap 480 100", Strike);
			// The second player's ball waits at the line for a drag.
			var s = g.Do("wait 5");
			Assert.True(Game.Shows(s, "flag-japan.png") && !Game.Shows(s, "flag-usa.png"));
			Assert.Contains("ball 480 390", s);
			Assert.Contains("pins standing 10", s);
			s = g.PlayMatch(Strike);
			// A tie goes to the first player, on the sheets and in the dialog.
			Assert.Equal(new[] { "300", "300" }, Totals(s));
			Assert.True(Game.Shows(s, "Player1 wins!"));
			s = g.Do("tap 480 100");
			Assert.True(Game.Shows(s, "Player1 wins!") && Game.Shows(s, "ok-button.png"));
			Assert.Equal("scene MenuScene", g.Do("tap ok-button.png")[0]);
		}
	}

	[Fact]
	public void PauseStopsTheGameAndItsMenuResumesRestartsOrLeaves()
	{
		using (var g = new Game()) {
			Arcade(g);
			var s = g.Do("tap 480 100", Nine, "wait 0.5", "tap pause-button.png");
			Assert.True(Game.Shows(s, "play-button.png") && Game.Shows(s, "restart-button.png") && Game.Shows(s, "menu-button.png"));
			Assert.Equal(Lane(s), Lane(g.Do("wait 5")));
			s = g.Do("tap play-button.png", "wait 5");
			Assert.False(Game.Shows(s, "play-button.png"));
			Assert.Contains("pins standing 1", s);
			s = g.Do("tap pause-button.png", "tap restart-button.png");
			Assert.True(Game.Shows(s, "Round 1"));
			Assert.Contains("pins standing 10", s);
			Assert.Equal("scene MenuScene", g.Do("tap 480 100", "tap pause-button.png", "tap menu-button.png")[0]);

			// In a league match the menu button asks first: no plays on, yes leaves.
			g.Do("tap league-button.png", "tap flag-usa.png", "tap play-button.png", "tap 480 100");
			s = g.Do("tap pause-button.png");
			Assert.False(Game.Shows(s, "restart-button.png"));
			s = g.Do("tap menu-button.png");
			Assert.True(Game.Shows(s, "yes-button.png") && Game.Shows(s, "no-button.png"));
			s = g.Do("tap no-button.png", Nine, "wait 5");
			Assert.Equal("scene GameScene", s[0]);
			Assert.Contains("pins standing 1", s);
			Assert.Equal("scene MenuScene", g.Do("tap pause-button.png", "tap menu-button.png", "tap yes-button.png")[0]);
		}
	}

	static GameScore Play(params int[] pins)
	{
		var score = new GameScore();
		foreach (int p in pins) score.newThrow(p);
		return score;
	}

	[Fact]
	public void ScoringCountsStrikesSparesAndTheTenthFramesBonusThrows()
	{
		GameScore perfect = Play(10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10);
		Assert.True(perfect.isGameDone);
		Assert.Equal(300, perfect.totalScore);

		// Zero then ten is a spare; its total waits for the next ball and is reported once.
		var g = new GameScore();
		g.newThrow(0);
		Throw ten = g.newThrow(10);
		Assert.True(ten.isSpare && !ten.isStrike);
		Assert.Empty(g.FramesWithTotalScoresCalculatedButNotShown());
		g.newThrow(10);
		Frame first = Assert.Single(g.FramesWithTotalScoresCalculatedButNotShown());
		Assert.Equal(20, g.totalScoreToFrame(first));
		first.totalScoreDisplayed = true;
		Assert.Empty(g.FramesWithTotalScoresCalculatedButNotShown());
		g.newThrow(3);
		g.newThrow(4);
		Assert.Equal(2, g.FramesWithTotalScoresCalculatedButNotShown().Count);
		Assert.Equal(44, g.totalScore);

		int[] nineOpen = Enumerable.Repeat(0, 18).ToArray();
		Assert.True(Play(nineOpen.Concat(new[] { 3, 4 }).ToArray()).isGameDone);
		GameScore spare = Play(nineOpen.Concat(new[] { 5, 5 }).ToArray());
		Assert.False(spare.isGameDone);
		spare.newThrow(10);
		Assert.True(spare.isGameDone);
		Assert.Equal(20, spare.totalScore);
		GameScore strike = Play(nineOpen.Concat(new[] { 10, 5 }).ToArray());
		Assert.False(strike.isGameDone);
		Throw last = strike.newThrow(5);
		Assert.True(last.isSpare && strike.isGameDone);
		Assert.Equal(20, strike.totalScore);
	}
}

[Collection("InProcess")]
public class MatchRuleTests
{
	[Fact]
	public void ComputerMovesGoStraightFromStartToEnd()
	{
		var ball = new GameObject("Ball");
		var move = new MoveFromTo();
		bool done = false;
		move.onMoveDone += () => done = true;
		move.Move(ball.transform, new Vector3(2, 0, 0), new Vector3(0, 0, 2), 2);
		for (int i = 0; i < 200 && !done; i++) {
			Engine.Frame();
			move.Update();
			Vector3 at = ball.transform.position;
			Assert.True(Mathf.Abs(at.x + at.z - 2) < 1e-4f, at.ToString());
		}
		Assert.True(done);
		Assert.Equal(new Vector3(0, 0, 2), ball.transform.position);
		GameObject.Destroy(ball);
	}

	[Fact]
	public void FallenPinsAreCountedOnceUntilThePinsAreReactivated()
	{
		var pin = new GameObject("Pin");
		pin.AddComponent<Rigidbody>();
		var lane = new GameObject("Lane");
		lane.transform.localScale = new Vector3(1.07f, 0.2f, 19.4f);
		// A prefab of the positioner, so that its fields are set before Awake racks ten pins.
		GameObject asset = Engine.CreateAsset("PinPositioner");
		asset.AddComponent<PinPositioning>().pinPrefab = pin;
		asset.GetComponent<PinPositioning>().lane = lane.transform;
		var made = (GameObject)GameObject.Instantiate(asset);
		PinPositioning pins = made.GetComponent<PinPositioning>();
		List<GameObject> rack = pins.ActivePinsList();
		try {
			Assert.Equal(10, rack.Count);
			Assert.Equal(0, pins.deactivateAndCountFallenPins());
			Knock(rack[0], rack[4]);
			Assert.Equal(2, pins.deactivateAndCountFallenPins());
			Knock(rack[9]);
			Assert.Equal(1, pins.deactivateAndCountFallenPins());
			Assert.Equal(7, pins.ActivePinsList().Count);
			Knock(rack.ToArray());
			Assert.Equal(7, pins.deactivateAndCountFallenPins());
			Assert.True(pins.isAllPinsDown);
			pins.reactivatePins();
			Assert.Equal(10, pins.ActivePinsList().Count);
			Assert.False(pins.isAllPinsDown);
		} finally {
			foreach (GameObject o in rack.Concat(new[] { pin, lane, made })) GameObject.Destroy(o);
		}
	}

	static void Knock(params GameObject[] pins)
	{
		foreach (GameObject p in pins) p.transform.position = new Vector3(p.transform.position.x, -1, p.transform.position.z);
	}
}
