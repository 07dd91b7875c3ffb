/*
 * Starts the game with and without network and checks the first scenes: offline goes straight to
 * the main menu, while online holds the splash with its loading text before the menu.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void OfflineStartLeavesTheSplashForTheMainMenu()
	{
		using (var game = new Game()) {
			var screen = game.Do("network off", "wait 1");
			Assert.Equal("scene MenuScene", screen[0]);
			Assert.True(Game.Shows(screen, "arcade-button.png"));
		}
	}

	[Fact]
	public void OnlineStartShowsTheSplashUntilTheAdBundleIsRead()
	{
		using (var game = new Game()) {
			var splash = game.Do("wait 0.02");
			Assert.Equal("scene SplashScene", splash[0]);
			Assert.True(Game.Shows(splash, "giraffe-games.png"));
			Assert.True(Game.Shows(splash, "Loading..."));
			Assert.Equal("scene MenuScene", game.Do("wait 1")[0]);
		}
	}
}
