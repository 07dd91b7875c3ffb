/*
 * Builds the whole tournament screen once in Start from TournamentController's saved state. Rows
 * stack downwards through rowTop: the token, the title, the flags while the tournament is still
 * running, and then one action button. That button starts the match through MatchController, or
 * returns to MenuScene once the tournament is over.
 */
using UnityEngine;

/// <summary>
/// TournamentScene's screen: the tournament's token and round, the player's flag against the
/// opponent's with the play button, or the medal once the tournament is over. The back arrow,
/// the back key and the menu button lead to the menu.
/// </summary>
public class TournamentMenu : MonoBehaviour
{
	/// <summary>
	/// Indexed by CurrentRound, which stays between 0 and 2 here because the third win ends the
	/// tournament.
	/// </summary>
	private static readonly string[] roundNames = new string[] { "Quarter-final", "Semi-final", "Final" };
	/// <summary>
	/// Indexed by the Medal value, so this order must follow the enum: None, Gold, Silver, Bronze.
	/// </summary>
	private static readonly string[] medalTexts = new string[] { "Knocked out", "Gold medal!", "Silver medal!", "Bronze medal!" };

	private UIToolkit sprites, sprites2, fonts;

	void Start()
	{
		sprites = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		sprites2 = GameObject.Find("UIToolkit-Sprites2").GetComponent<UIToolkit>();
		fonts = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();

		TournamentController tournament = TournamentController.instance;
		UIText futura19 = new UIText(fonts, "futura-19", "futura-19.png");
		float margin = 10 * UI.scaleFactor;

		UISprite token = fonts.addSprite(tournament.TokenFilenameForCurrentTournament(), 0, 0);
		// Every position is divided by UI.scaleFactor before it is passed on. The left offset
		// centres the sprite: a 480-pixel screen and a 100-pixel token give 190.
		token.pixelsFromTopLeft((int)(40 * UI.scaleFactor / UI.scaleFactor), (int)((Screen.width - token.width) * 0.5f / UI.scaleFactor));

		// localPosition.y is negated to give the distance from the top. rowTop then lies below the
		// token plus a gap of 2·margin, and each later row adds its own height and gap.
		float rowTop = -token.localPosition.y + token.height + 2 * margin;
		string title = tournament.isTournamentOver() ? medalTexts[(int)tournament.MedalWon()] : roundNames[tournament.CurrentRound()];
		UITextInstance titleText = futura19.addTextInstance(title, 0, 0);
		titleText.pixelsFromTopLeft((int)(rowTop / UI.scaleFactor), (int)((Screen.width - titleText.width) * 0.5f / UI.scaleFactor));
		rowTop += titleText.height + 2 * margin;

		string buttonFile = "menu-button.png";
		if (!tournament.isTournamentOver())
		{
			UISprite vs = sprites.addSprite("vs-string.png", 0, 0);
			UISprite playerFlag = sprites.addSprite(GameConstants.Instance.FlagFilename(tournament.PlayerFlag()), 0, 0);
			UISprite opponentFlag = sprites.addSprite(GameConstants.Instance.FlagFilename(tournament.OpponentFlag()), 0, 0);
			// The vs sprite is placed first because both flags' left edges are measured from its
			// x. It is centred vertically on the flag row: its top is rowTop plus half the height
			// difference.
			vs.pixelsFromTopLeft((int)((rowTop + (playerFlag.height - vs.height) * 0.5f) / UI.scaleFactor), (int)((Screen.width - vs.width) * 0.5f / UI.scaleFactor));
			playerFlag.pixelsFromTopLeft((int)(rowTop / UI.scaleFactor), (int)((vs.localPosition.x - playerFlag.width - 2 * margin) / UI.scaleFactor));
			opponentFlag.pixelsFromTopLeft((int)(rowTop / UI.scaleFactor), (int)((vs.localPosition.x + vs.width + 2 * margin) / UI.scaleFactor));
			rowTop += playerFlag.height + 2 * margin;
			buttonFile = "play-button.png";
		}

		UIButton action = UIZoomButton.create(sprites2, buttonFile, buttonFile, 0, 0);
		action.pixelsFromTopLeft((int)(rowTop / UI.scaleFactor), (int)((Screen.width - action.width) * 0.5f / UI.scaleFactor));
		// The tournament state is read again at touch time rather than taken from buttonFile.
		action.onTouchUpInside += delegate(UIButton sender) {
			if (tournament.isTournamentOver())
			{
				Application.LoadLevel("MenuScene");
			}
			else
			{
				Play(tournament);
			}
		};

		UIButton back = UIZoomButton.create(sprites2, "back-arrow.png", "back-arrow.png", 0, 0);
		back.pixelsFromTopLeft((int)((Screen.height - back.height - margin) / UI.scaleFactor), (int)(margin / UI.scaleFactor));
		back.onTouchUpInside += delegate(UIButton sender) { Application.LoadLevel("MenuScene"); };
	}

	private void Play(TournamentController tournament)
	{
		MatchController.MatchParameters matchParams = MatchController.MatchParameters.CreateDefault();
		matchParams.player1Flag = tournament.PlayerFlag();
		matchParams.player2Flag = tournament.OpponentFlag();
		matchParams.difficulty = tournament.Difficulty();
		matchParams.gameMode = MatchController.GameMode.GameModeTournament;
		// The parameters go through a static field because loading a level replaces this scene's
		// objects.
		MatchController.InitParameters = matchParams;
		Application.LoadLevel("GameScene");
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("MenuScene");
		}
	}
}
