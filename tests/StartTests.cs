using Xunit;

public class StartTests
{
	[Fact]
	public void OfflineStartLeavesTheSplashForTheMainMenu()
	{
		var screen = Game.LastScreen(new Game().Run("network off", "wait 1", "screen", "quit"));
		Assert.Equal("scene MenuScene", screen[0]);
		Assert.True(Game.Shows(screen, "arcade-button.png"));
	}

	[Fact]
	public void OnlineStartWaitsOnTheSplashForTheAdBundle()
	{
		string output = new Game().Run("screen", "wait 1", "screen", "quit");
		var screens = Game.Screens(output);
		Assert.Equal("scene SplashScene", screens[0][0]);
		Assert.True(Game.Shows(screens[0], "giraffe-games.png") || screens[0].Count == 1);
		Assert.Equal("scene MenuScene", screens[1][0]);
	}
}
