/*
 * Builds the main menu and lets callers toggle its overlays. Init lays out four game buttons
 * scaled to fit the screen width, a like button with a reward sprite, a tutorial hand, two badges,
 * an ad panel and the player's score, level and progress. The public show/hide methods only change
 * alpha, and they leave the colour alone when it would not change. showTutorial and hideLikeReward
 * read sprites that Init creates, so Init must run before them. Each button raises one of the
 * public events, and each event needs a listener when its button is tapped.
 */
using UnityEngine;
using System;
public class MainMenuLayer : LayerBase {
	
	public event LayerBase.OnClickAction onArcade;
	public event LayerBase.OnClickAction onLeague;
	public event LayerBase.OnClickAction onRate;
	public event LayerBase.OnClickAction onTournament;
	
	public event LayerBase.OnClickAction onLike;
	
	public event LayerBase.OnClickAction onPassToPlay;
	
	public UISprite tutorialHand = null;
	
	/// <summary>
	/// Shows or hides the badge on the league button by setting alpha to 1 or 0. It does nothing
	/// before Init has created the badge, or when the alpha already matches.
	/// </summary>
	public void showLeagueExclamationBadge(bool show) {
		if (exclamationBadge == null) return;
		
		var alphaColor = exclamationBadge.color;
		alphaColor.a = (show ? 1 : 0);
		
		if (exclamationBadge.color.a == alphaColor.a) return;
		
		exclamationBadge.color = alphaColor;
	}
	
	public void showTournamentExclamationBadge(bool show) {
		var badge = tournamentExclamationBadge;
		
		if (badge == null) return;
		
		var alphaColor = badge.color;
		alphaColor.a = (show ? 1 : 0);
		if (badge.color.a == alphaColor.a) return;
		
		badge.color = alphaColor;
	}
	
	/// <summary>
	/// Unlike the badge methods, this has no null check, so tutorialHand must already exist.
	/// </summary>
	public void showTutorial(bool show) {
		var alphaColor = tutorialHand.color;
		alphaColor.a = (show ? 1 : 0);
		
		if (tutorialHand.color.a == alphaColor.a) return;
		
		tutorialHand.color = alphaColor;
	}
	
	/// <summary>
	/// Full white when shown, transparent when hidden. The colour is assigned only when it differs.
	/// </summary>
	public void hideLikeReward(bool hide)
	{
		var alphaColor = Color.white;
		alphaColor.a = (hide ? 0 : 1);
		
		if (likeReward.color != alphaColor)
			likeReward.color = alphaColor;
	}
	
	/// <summary>
	/// Passed to every GGZoomButton.create call.
	/// </summary>
	int buttonz = 4;
	private UISprite likeReward = null;
	private UIToolkit sprites2 = null;
	private UISprite exclamationBadge = null;
	private UIButton arcade = null;
	private UISprite tournamentExclamationBadge = null;
	
	public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts, UIToolkit adsToolkit) {
		this.sprites2 = sprites2;
		var margin = 10.0f;
		
		beginUpdates();
		
		arcade = GGZoomButton.create(sprites2, "arcade-button.png", "arcade-button.png", 0, 0, buttonz);
		
		// Shrinks the buttons so three widths plus three margins fit the screen, and never
		// enlarges them. Example: a 480 px screen with 200 px buttons gives (480 − 30) / 600 =
		// 0.75.
		var scale = Mathf.Min(1.0f, (Screen.width - 3 * margin) / (3 * arcade.width));
		var scaleVector = new Vector3(scale, scale, arcade.localScale.z);
		
		arcade.localScale = scaleVector;
		
		// The arcade button is vertically centred, and its right side sits at the right edge of a
		// three-button-wide block centred on the screen.
		arcade.pixelsFromTopLeft((int)((Screen.height * 0.5f - arcade.height * 0.5f) / UI.scaleFactor), (int)((Screen.width * 0.5f + (arcade.width + margin) * 3 * 0.5f - arcade.width) / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		arcade.onTouchUpInside += delegate(UIButton a) {
			onArcade();
		};
		
		var league = GGZoomButton.create(sprites2, "league-button.png", "league-button.png", 0, 0, buttonz);
		
		league.localScale = scaleVector;
		
		// The league button sits one and a half widths plus a margin left of the arcade button,
		// top-aligned with it. The tournament button repeats that step further left. The
		// multiplayer button shares the league button's horizontal offset but starts at the arcade
		// button's vertical middle.
		league.pixelsFromTopLeft((int)((-arcade.localPosition.y - arcade.height * 0.5f) / UI.scaleFactor), (int)((arcade.localPosition.x - 1.5 * league.width - margin) / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		league.onTouchUpInside += delegate(UIButton a) {
			onLeague();
		};
		
		var tournament = GGZoomButton.create(fonts, "tournament-button.png", "tournament-button.png", 0, 0, buttonz);
		
		tournament.localScale = scaleVector;
		
		tournament.pixelsFromTopLeft((int)((-arcade.localPosition.y - arcade.height * 0.5f) / UI.scaleFactor), (int)((league.localPosition.x - 1.5 * tournament.width - margin) / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		tournament.onTouchUpInside += delegate {
			onTournament();
		};
		
		var multiPlayer = GGZoomButton.create(sprites2, "multiplayer-button.png", "multiplayer-button.png", 0, 0, buttonz);
		
		multiPlayer.localScale = scaleVector;
		
		multiPlayer.pixelsFromTopLeft((int)((-arcade.localPosition.y + arcade.height * 0.5f) / UI.scaleFactor), (int)((arcade.localPosition.x - 1.5 * league.width - margin) / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		multiPlayer.onTouchUpInside += delegate(UIButton a) {
			onPassToPlay();
		};
		
		var like = UIZoomButton.create(fonts, "like-button.png", "like-button.png", 0, 0);
				
		like.positionFromBottomRight(0.01f, 0.01f, UIyAnchor.Bottom, UIxAnchor.Right);
		
		like.onTouchUpInside += (UIButton a) => onLike();
		
		likeReward = fonts.addSprite("free-coins.png", 0, 0);
		
		likeReward.pixelsFromTopLeft((int)((-like.localPosition.y - like.height * 0.5f) / UI.scaleFactor), (int)((like.localPosition.x - likeReward.width * 0.5f) / UI.scaleFactor));
		
		addChild(likeReward);
		
		// The reward sprite is hidden once the player has liked the page.
		hideLikeReward(PlayerSettings.instance.Model.playerLikedFacebookPage);
		
		tutorialHand = sprites.addSprite("hand.png", 0, 0);
		tutorialHand.pixelsFromTopLeft((int)((-league.position.y + league.height * 0.2f) / UI.scaleFactor), (int)((league.position.x + league.width * 0.2f) / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		showTutorial(false);
		
		// The badges are created after their buttons are positioned, because their placement reads
		// those buttons' positions.
		exclamationBadge = CreateExclamationBadgeOn(league);
		
		tournamentExclamationBadge = CreateExclamationBadgeOn(tournament);
		
		//score and level
		
		var size = 110 * UI.scaleFactor;
		var centerX = Screen.width - 10 * UI.scaleFactor;
		var top = Math.Max(-arcade.localPosition.y - arcade.height * 0.5f - 60 * UI.scaleFactor, 30 * UI.scaleFactor);
		
		
		//ad area
		
		var padArea = new Rect();
		padArea.yMin = 60 * UI.scaleFactor;
		padArea.yMax = -arcade.localPosition.y - arcade.height / 2.0f - margin;
		padArea.xMin = margin;
		padArea.xMax = Screen.width - margin;
		
		// In Unity, setting Rect.height keeps yMin and moves yMax. This caps the ad area at 90% of
		// the arcade button height, keeping its top 60 points down.
		padArea.height = Mathf.Min(padArea.height, arcade.height * 0.9f);
		
		Singleton<AdPanel>.Instance.CreateAdPanel(adsToolkit, this, padArea, 3, 1, 0);

		var futura = new UIText(fonts, "futura-19", "futura-19.png");
		
		var player = PlayerSettings.instance;
		
		var rank = player.Rank();
		
		// Rank is zero-based, so rank 0 is labelled "Level 1" followed by that rank's name.
		var rankLabel = "Level " + (rank + 1) + " " + player.NameForRank(rank);
		//bg
		var back = sprites2.addSprite("progress-back.png", 0, 0);
			
		var playerScoreProgressPosition = -arcade.localPosition.y + arcade.height * 0.5f + 60 * UI.scaleFactor;
		
		back.pixelsFromTopLeft((int)((Screen.height - back.height * 2.5f) / UI.scaleFactor), (int)(Screen.width * 0.1f / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		// The fill is created one pixel inside the background's position.
		var progress = UIProgressBar.create(sprites2, "progress-fill.png", (int)back.localPosition.x + 1, -(int)back.localPosition.y + 1, false, 0);
		progress.resizeTextureOnChange = true;
		progress.value = player.RankProgress();
		
		var invis = back.color;
		invis.a = 0.25f;
		back.color = invis;
		
		Debug.Log(progress);
		var nameLabel = futura.addTextInstance("Score: " + player.Model.score, 0, 0);
		nameLabel.pixelsFromTopLeft((int)((Screen.height - nameLabel.height * 1.5f) / UI.scaleFactor), (int)(Screen.width * 0.1f / UI.scaleFactor));
		
		var lastPosX = (back.localPosition.x) / UI.scaleFactor;
		var lastPosY = (-back.localPosition.y - back.height * 0.5f) / UI.scaleFactor;
		
		UISprite lastStar = null;
		// One small star per rank, laid left to right from the background bar's left edge.
		for (var i = 0; i < rank; i++) {
			var star = sprites.addSprite("small-star.png", 0, 0);
			star.pixelsFromTopLeft((int)((lastPosY - star.height * 0.25f / UI.scaleFactor)), (int)(lastPosX), UIyAnchor.Top, UIxAnchor.Left);
			lastPosX += star.width / UI.scaleFactor;
			addChild(star);
			lastStar = star;
		}
		
		var lastSprite = lastStar ?? back;
		
		lastPosY = (-lastSprite.localPosition.y - lastSprite.height * 0.5f) / UI.scaleFactor;
		lastPosX = (back.localPosition.x) / UI.scaleFactor;
				
		var rankName = futura.addTextInstance(rankLabel, 0, 0);
		
		rankName.pixelsFromTopLeft((int)((Screen.height - back.height * 3.5f) / UI.scaleFactor), (int)(Screen.width * 0.1f / UI.scaleFactor));
		
		// The buttons, badges, hand, bar and texts are attached in a single batch here. The
		// like-reward sprite and the stars were attached when they were created.
		addChild(new UISprite[] {arcade, league, multiPlayer, exclamationBadge, tournamentExclamationBadge, tutorialHand, back, progress, like, tournament});
		addChild(new UITextInstance[] {nameLabel, rankName});
		
		endUpdates();
	}
	
	/// <summary>
	/// Creates a badge offset from the given button's position by half the button size minus part
	/// of its own size. It starts fully transparent, so the show methods control whether it is
	/// visible.
	/// </summary>
	private UISprite CreateExclamationBadgeOn(UISprite button) {
		var res = sprites2.addSprite("exclamation-badge.png", 0, 0, 0);
		
		res.pixelsFromTopLeft((int)((-button.position.y - (button.height * 0.5f + res.height * 0.25f)) / UI.scaleFactor),
		(int)((button.position.x + (button.width * 0.5f - res.width * 0.75f)) / UI.scaleFactor), UIyAnchor.Top, UIxAnchor.Left);
		
		var alphaColor = res.color;
		alphaColor.a = 0;
		res.color = alphaColor;
		
		return res;
	}
}
