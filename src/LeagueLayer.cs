/*
 * Builds the league screen and keeps its countdown current. Init creates the text styles, then the
 * match panel, the standings list and a back button, and finally a hidden OK dialog. The match
 * panel shows either the next pairing with a play button and countdown, or the final rank with a
 * restart button. The standings list sits just below the action button, so the match panel has to
 * be built before the list. After that, Update runs the countdown while a league is in progress:
 * it fades the clock sprites and time text in or out and rewrites the remaining time.
 */
using System;
using UnityEngine;

public class LeagueLayer : LayerBase {
	public event LayerBase.OnClickAction onBack;
	
	/// <summary>
	/// Sprite and font atlases passed to Init; every sprite and text style on this screen is drawn
	/// from them.
	/// </summary>
	private UIToolkit sprites, sprites2, fonts;
	
	/// <summary>
	/// One shared text style for name labels, table cells and the countdown. Its wrap settings are
	/// changed in several places, so each caller sets the wrap mode it needs before adding text.
	/// </summary>
	private UIText futura19;
	private UIText futura14;
	
	private UISprite clockOnButton;
	private UISprite clockWithTime;
	
	private UITextInstance time;
	
	DialogLayer dialogLayer;
	
	UIZoomButton actionButton;
	
	public override void onEnter()
	{
		base.onEnter();
		Ads.instance.hideBanner( true );
	}
	
	public override void onExit()
	{
		base.onExit();
		Ads.instance.hideBanner( false );
	}
	
	/// <summary>
	/// Sets up the whole screen. Creation sits between beginUpdates and endUpdates, and the dialog
	/// is built after that bracket on its own layer.
	/// </summary>
	public void Init(UIToolkit sprites, UIToolkit sprites2, UIToolkit fonts) {
		this.sprites = sprites;
		this.sprites2 = sprites2;
		this.fonts = fonts;
		
		futura19 = new UIText(fonts, "futura-19", "futura-19.png");
		futura14 = new UIText(fonts, "futura-14", "futura-14.png");
		
		beginUpdates();
		
		CreateMatchDisplay();
		CreateLeagueList();
		
		float margin = 10;
		
		var back = UIZoomButton.create(sprites2, "back-arrow.png", "back-arrow.png", 0, 0);
		// pixelsFromTopLeft takes scale-independent points, so pixel sizes are divided by
		// UI.scaleFactor. Subtracting the button's height and a margin from the screen height puts
		// it in the bottom-left corner.
		back.pixelsFromTopLeft((int)((Screen.height - back.height - margin) / UI.scaleFactor), (int)((margin) / UI.scaleFactor));
		
		back.onTouchUpInside += delegate(UIButton a) {
			// Raises onBack directly, so a listener must be attached before the button is tapped.
			onBack();
		};
		
		addChild(back);
		
		endUpdates();
		
		dialogLayer = new DialogLayer();
		// The dialog starts hidden and is only shown when play is tapped before the next match is
		// available.
		dialogLayer.Init(fonts, sprites, futura19, DialogLayer.Style.Ok);
		dialogLayer.hidden = true;
	}
	
	/// <summary>
	/// Lays out the upper panel: two faint mirrored bars, an action button and, depending on league
	/// state, either the upcoming pairing with countdown sprites or the player's final rank. A
	/// status line goes underneath.
	/// </summary>
	private void CreateMatchDisplay() {
		float margin = 10.0f;
		var centerHeight = Screen.height * 0.3390625f;
		var centerWidth = 280.0f * UI.scaleFactor;
		var centerX = Screen.width * 0.5f;
		
		var league = LeagueController.instance;
		
		
		var centerLine = sprites2.addSprite("panel-center.png", 0, 0);
		// The bar is half of the 280-point panel width and starts at the screen centre. The second
		// bar gets a negative width so it mirrors this one to the left.
		centerLine.setSize(centerWidth * 0.5f, centerLine.height);
		
	
		var h = 60 * UI.scaleFactor;
		centerLine.pixelsFromTopLeft((int)(h / UI.scaleFactor), (int)(centerX / UI.scaleFactor));
		
		var color = centerLine.color;
		color.a = 0.25f;
		centerLine.color = color;
		
		addChild(centerLine);
		
		var centerLine2 = sprites2.addSprite("panel-center.png", 0, 0);
		centerLine2.setSize(-centerWidth * 0.5f, centerLine.height);
		// localPosition.y is negative below the top edge, so negating it gives a top offset in
		// pixels. Here it lines the second bar up with the first.
		centerLine2.pixelsFromTopLeft((int)(-centerLine.localPosition.y / UI.scaleFactor), (int)(centerX / UI.scaleFactor));
		centerLine2.color = color;
		
		addChild(centerLine2);
		
		// The button sprite is picked once, when the screen is built. The tap handler below asks
		// the league again, so its action always follows the current state.
		var buttontag = league.isLeagueOver() ? "restart-button.png" : "play-button.png";
		actionButton = UIZoomButton.create(sprites2, buttontag, buttontag, 0, 0);
		// Vertically centred on the bar: bar top plus half the bar height minus half the button
		// height.
		actionButton.pixelsFromTopLeft((int)((-centerLine.localPosition.y + centerLine.height * 0.5f - actionButton.height * 0.5f) / UI.scaleFactor), (int)((centerLine.localPosition.x - centerLine.width - actionButton.width * 0.35f) / UI.scaleFactor));
		
		addChild(actionButton);
		
		actionButton.onTouchUpInside += delegate(UIButton a) {
			// Three outcomes. A finished league is reset and returns to the menu. A match that is
			// available is configured and launched. Otherwise a dialog reports how long until the
			// next match.
			if (league.isLeagueOver()) {
				
				league.ResetLeague();
				
				Application.LoadLevel("MenuScene");
			} else if (league.isNextMatchActive()) {
				
				var matchParams = MatchController.MatchParameters.CreateDefault();
				var player = league.HumanPlayer();
				var opponent = league.NextOpponent();
				
				// The opponent's integer difficulty is cast straight to a PlayerInventory.Item
				// value.
				matchParams.difficulty = (PlayerInventory.Item)opponent.difficulty;
				matchParams.player1Flag = player.flag;
				matchParams.player2Flag = opponent.flag;
				matchParams.gameMode = MatchController.GameMode.GameModeLeague;
				
				Debug.Log("p1f, p2f, dif " + matchParams.player1Flag + "," + matchParams.player2Flag + "," + matchParams.difficulty.ToString());
				
				// The parameters are stored statically before the scene loads so the match scene
				// can read them. The round is advanced before loading as well.
				MatchController.InitParameters = matchParams;
				
				league.AdvanceToNextRound();
				Analytics.instance.LeagueGameStart(league);
				Application.LoadLevel("GameScene");
			} else {						
				dialogLayer.ShowOkWithText("Next Match will be active in " + formatTimeSpanHuman(league.TimeTillNextMatchActive()) + "! (Arcade mode is always active)");				
			}
		};
		
		// Horizontal centre of the pairing column, shifted right of the screen centre by a quarter
		// of the action button's width.
		var controlPointForUpcomingMatchColumn = centerX + actionButton.width * 0.25f;
		
		var humanMember = league.HumanPlayer();
		
		if (!league.isLeagueOver()) {
			//vs string
			var vs = sprites.addSprite("vs-string.png", 0, 0);
			vs.pixelsFromTopLeft((int)((-centerLine.localPosition.y + (centerLine.height - vs.height) * 0.5f) / UI.scaleFactor), (int)((controlPointForUpcomingMatchColumn - vs.width * 0.5f) / UI.scaleFactor));
			
			addChild(vs);
			// Width left for each name: the bar width minus the button overlap and the vs sprite.
			var availableTextWidth = centerLine.width - actionButton.width * 0.25f - vs.width;
			
			//next match values
			CreateFlagAndName(humanMember.flag, humanMember.name, -centerLine.localPosition.y + centerLine.height * 0.5f, controlPointForUpcomingMatchColumn - availableTextWidth * 0.35f * 2, availableTextWidth);
			
			var opponent = league.NextOpponent();
			
			CreateFlagAndName(opponent.flag, opponent.name, -centerLine.localPosition.y + centerLine.height * 0.5f, controlPointForUpcomingMatchColumn + availableTextWidth * 0.35f * 2, availableTextWidth);
			
			//clock display
			
			clockOnButton = sprites.addSprite("clock-icon.png", 0, 0);
			clockOnButton.pixelsFromTopLeft((int)((-actionButton.localPosition.y - actionButton.height * 0.3f - clockOnButton.height * 0.25f) / UI.scaleFactor), (int)((actionButton.localPosition.x + actionButton.width * 0.3 - clockOnButton.width * 0.5f) / UI.scaleFactor));
			
			addChild(clockOnButton);
			
			// The clock on the button, the time text and the second clock all start fully
			// transparent. Update later decides which of them to show.
			var invis = clockOnButton.color;
			invis.a = 0.0f;
			clockOnButton.color = invis;
			
			// Turned off so the countdown stays on one line. CreateFlagAndName, called just above,
			// had switched wrapping on.
			futura14.wrapMode = UITextLineWrapMode.None;
			
			time = futura14.addTextInstance("00:00:00", 0, 0);
			time.pixelsFromTopLeft((int)((-vs.localPosition.y + vs.height + (clockOnButton.height - time.height) * 0.5f) / UI.scaleFactor), (int)((vs.localPosition.x + (vs.width - time.width) * 0.5f) / UI.scaleFactor));
			
			addChild(time);
			
			time.color = invis;

			
			clockWithTime = sprites.addSprite("clock-icon.png", 0, 0);
			clockWithTime.pixelsFromTopLeft((int)((-vs.localPosition.y + vs.height) / UI.scaleFactor), (int)((time.localPosition.x - clockWithTime.width) / UI.scaleFactor));
			addChild(clockWithTime);
			
			clockWithTime.color = invis;
			
	
		} else {
			//league over
			//display user placement
			var availableTextWidth = centerLine.width - actionButton.width * 0.25f;
			
			var humanMemberY = -centerLine.localPosition.y + centerLine.height * 0.5f;
			var humanXOffset = controlPointForUpcomingMatchColumn - availableTextWidth * 0.35f * 2;
			CreateFlagAndName(humanMember.flag, humanMember.name, humanMemberY, humanXOffset, availableTextWidth * 0.4f);
			
			// RankForMember is zero-based, so a returned 0 reads "Rank: 1 place".
			var rankInfo = futura19.addTextInstance("Rank: " + (league.RankForMember(humanMember) + 1) + " place", 0, 0);
			
			rankInfo.pixelsFromTopLeft((int)((humanMemberY - rankInfo.height * 0.5f) / UI.scaleFactor), (int)((humanXOffset + availableTextWidth * 0.3f) / UI.scaleFactor));	
			
			addChild(rankInfo);
		}
		
		// Reset again because CreateFlagAndName may have left wrapping enabled.
		futura14.wrapMode = UITextLineWrapMode.None;
		
		var text = "League complete";
		
		if (!league.isLeagueOver()) {
			text = "Matches Remaining: " + league.MatchesRemaining();			
		} 
		
		var matchesRemaining = futura14.addTextInstance(text, 0, 0);
		
		// Centred on the pairing column, directly below the centre bar.
		matchesRemaining.pixelsFromTopLeft((int)((-centerLine.localPosition.y + centerLine.height) / UI.scaleFactor), (int)((controlPointForUpcomingMatchColumn - matchesRemaining.width * 0.5f) / UI.scaleFactor));
		
		addChild(matchesRemaining);
	}
	
	/// <summary>
	/// Pads to two digits: 7 becomes "07", while 12 stays "12".
	/// </summary>
	private string formatTime(int time) {
		if (time < 10) {
			return "0" + time;
		} else {
			return time.ToString();
		}
	}
	
	/// <summary>
	/// Clock-style text. A span of 1 h 5 min 9 s gives "01:05:09". Under an hour the hours are
	/// dropped, so 5 min 9 s gives "05:09".
	/// </summary>
	private string formatTimeSpan(TimeSpan span) {
		var text = string.Empty;
		
		if (span.TotalHours >= 1) {
			text += formatTime(span.Hours) + ":";
		}
			
		text += formatTime(span.Minutes) + ":" + formatTime(span.Seconds);
			
		return text;
	}
	
	/// <summary>
	/// Text for the dialog. For example, 1 h 0 min 30 s gives "1 hours and 30 seconds", and zero
	/// parts are left out. "and " is only inserted when something already precedes the seconds.
	/// </summary>
	private string formatTimeSpanHuman(TimeSpan span) {
		var text = string.Empty;
		
		if (span.TotalHours >= 1) {
			text += span.Hours + " hours ";
		}
		
		if (span.Minutes > 0) {
			text += span.Minutes + " minutes ";
		}
		
		if (span.Seconds > 0) {
			if (text != string.Empty) text += "and ";
			
			text += span.Seconds + " seconds";
		}
			
		return text;
		
	}
	
	/// <summary>
	/// Runs the countdown. If the next match is available, the time, the clock beside it and the
	/// clock on the button are all made invisible. Otherwise the time text is refreshed, the time
	/// and its clock are fully opaque, and the button clock is at half alpha.
	/// </summary>
	public void Update() {
		var league = LeagueController.instance;
		
		if (!league.isLeagueInProgress()) return; //league is over, no displays
		
		var active = Color.white;
		var inactive = Color.white;
		inactive.a = 0.5f;
		
		var invis = Color.white;
		invis.a = 0;
		
		
		var timeColor = active;
		var buttonColor = inactive;
		
		// These sprites are only created when the league was not over at build time, so without
		// them there is nothing to update.
		if (time == null || clockWithTime == null) return;
		
		if (league.isNextMatchActive()) {
			buttonColor = timeColor = invis;
		} else {
			var span = league.TimeTillNextMatchActive();

			time.text = formatTimeSpan(span);
		}
		
		// Each colour is assigned only when it differs, which avoids rewriting unchanged sprites
		// on repeated calls.
		if (time.color != timeColor)
			time.color = timeColor;
		
		if (clockOnButton.color != buttonColor)
			clockOnButton.color = buttonColor;
		
		if (clockWithTime.color != timeColor) {
			clockWithTime.color = timeColor;
		}
	}
	
	/// <summary>
	/// Adds a half-scale flag centred on x with its lower part around y, then a name label beneath
	/// it. The name wraps to width and is aligned to the top. These settings stay on futura14
	/// afterwards.
	/// </summary>
	private void CreateFlagAndName(int flagNum, string nameString, float y, float x, float width) {
		
		// flagNum indexes GameConstants.Instance.FlagsFilenames directly, so it has to be a valid
		// index into that list.
		var flag = sprites.addSprite(GameConstants.Instance.FlagsFilenames[flagNum], 0, 0);
		
		var scale = flag.scale;
		scale.x = scale.y = 0.5f;
		flag.scale = scale;
		
		flag.pixelsFromTopLeft((int)((y - flag.height * 0.85f) / UI.scaleFactor), (int)((x - flag.width * 0.5f) / UI.scaleFactor));
		
		addChild(flag);
		
		var nameAddOn = 5.0f;
		
		futura14.lineWrapWidth = width;
		futura14.wrapMode = UITextLineWrapMode.MinimumLength;
		futura14.verticalAlignMode = UITextVerticalAlignMode.Top;
		
		var name = futura14.addTextInstance(nameString, 0, 0);
		name.pixelsFromTopLeft((int)((-flag.localPosition.y + flag.height - name.height * 0.15f + nameAddOn) / UI.scaleFactor), (int)((x - name.width * 0.5f) / UI.scaleFactor));
		addChild(name);
	}
	
	/// <summary>
	/// Builds the standings table below the action button, one row per member in rank order. Each
	/// row shows rank, flag, difficulty stars, name, a movement arrow, wins and points. Column
	/// headers are added once, above the first row.
	/// </summary>
	private void CreateLeagueList() {
		var league = LeagueController.instance;
		
		var sortedMemberList = league.CreateListSortedByRank();
		
		var colsPerRow = 1;
		// With one column this equals the member count. The loop below never runs on an empty
		// list, so the count is never used as a divisor when it is zero.
		var rowsPerColumn = sortedMemberList.Count / colsPerRow;
		
		var margin = 5.0f;
		var totalWidth = Screen.width / colsPerRow - 2 * margin;
		
		var rowHeight = 33.0f;
		
		var matchListTop = (-actionButton.localPosition.y + actionButton.height * 0.5f) / UI.scaleFactor + rowHeight;
		
		var startOffsetY = matchListTop;
		
		var spaceXPadding = 15.0f;
		var flagNameXPadding = 45.0f;
		var pointsXPadding = 25.0f;
		
		
		// The width left after the fixed paddings is split 55/25/20 between the name, points and
		// wins columns.
		var nameColWidth = (totalWidth / UI.scaleFactor - spaceXPadding - flagNameXPadding - pointsXPadding) * 0.55f;
		var pointsColWidth = (totalWidth / UI.scaleFactor - spaceXPadding - flagNameXPadding - pointsXPadding) * 0.25f;
		var winColWidth = (totalWidth / UI.scaleFactor - spaceXPadding - flagNameXPadding - pointsXPadding) * 0.20f;
		
		futura14.lineWrapWidth = nameColWidth;
		futura14.wrapMode = UITextLineWrapMode.MinimumLength;
		
		for (var i = 0; i < sortedMemberList.Count; i++) {
			
			// With one column, row is always 0 and col equals i. Each member therefore moves down
			// by rowHeight: ypos = top + i × 33.
			var row = i / rowsPerColumn;
			var col = i % rowsPerColumn;
			
			var ypos = startOffsetY + col * rowHeight;
			
			var xpos = (row * totalWidth + (row + 1) * margin) / UI.scaleFactor;
			
			// Only the first entry triggers the headers, so "Wins" and "Points" appear once, one
			// text height above the first row.
			if (col == 0) 
			{
				var winsHeader = futura14.addTextInstance("Wins", 0, 0);
				
				winsHeader.pixelsFromTopLeft((int)(ypos - winsHeader.height / UI.scaleFactor), (int)(xpos + spaceXPadding + flagNameXPadding + pointsXPadding + nameColWidth));
				
				addChild(winsHeader);
				
				var pointsHeader = futura14.addTextInstance("Points", 0, 0);
				
				pointsHeader.pixelsFromTopLeft((int)(ypos - pointsHeader.height / UI.scaleFactor), (int)(xpos + spaceXPadding + flagNameXPadding + nameColWidth + pointsXPadding + pointsColWidth));
				
				addChild(pointsHeader);				
			}
			
			var member = sortedMemberList[i];
			
			var memberBG = sprites.addSprite("separator-line.png", 0, 0);
			
			memberBG.setSize(totalWidth, memberBG.height);
			
			memberBG.pixelsFromTopLeft((int)ypos, (int)xpos);
				
			addChild(memberBG);
			
			var rank = futura14.addTextInstance((i + 1) + ".", 0, 0);
			
			rank.pixelsFromTopLeft((int)(ypos + rowHeight * 0.5f - rank.height * 0.5f / UI.scaleFactor), (int)(xpos));
			
			addChild(rank);
			
			var flag = sprites.addSprite(GameConstants.Instance.FlagsFilenames[member.flag], 0, 0);
			var scale = flag.scale;
			scale.x = scale.y = 0.5f;
			flag.scale = scale;
			
			flag.pixelsFromTopLeft((int)(ypos + rowHeight * 0.5f - flag.height * 0.5f / UI.scaleFactor), (int)(xpos + spaceXPadding));
			
			addChild(flag);
			
			// Stars for computer members come from their difficulty. For the human they come from
			// the player's rank setting.
			var difficulty = 0;
			if (!member.isHuman){
				difficulty = member.difficulty;
			} else {
				difficulty = PlayerSettings.instance.Rank();
			}
			
			var starFlagPosY = -flag.localPosition.y + flag.height;
			var starFlagPosX = flag.localPosition.x + flag.width;
			
			for (var j = 0; j < difficulty; j++) {
				var star = sprites.addSprite("small-star.png", 0, 0);
				// Stars run rightwards from the flag's right edge, aligned to its bottom, one star
				// width apart.
				star.pixelsFromTopLeft((int)((starFlagPosY - star.height) / UI.scaleFactor), (int)((starFlagPosX + (j) * star.width) / UI.scaleFactor));
				addChild(star);
			}
				
			var name = futura14.addTextInstance(member.name, 0, 0);
			
			name.pixelsFromTopLeft((int)(ypos + rowHeight * 0.5f - name.height * 0.5f / UI.scaleFactor), (int)(xpos + spaceXPadding + flagNameXPadding));
			
			addChild(name);
			
			var memberCurrentRank = league.RankForMember(member);
			var memberPrevRank = member.prevRank;
		
			string arrow = null;
			// A larger rank number means a lower place. For example, prevRank 2 and current rank 4
			// show a down arrow. Equal ranks show no arrow.
			if (memberPrevRank < memberCurrentRank) {
				arrow = "down-arrow.png";
			} else if (memberPrevRank > memberCurrentRank) {
				arrow = "up-arrow.png";
			}
			
			if (arrow != null) {
				var arrowSprite = sprites.addSprite(arrow, 0, 0);
				
				arrowSprite.pixelsFromTopLeft((int)(ypos + rowHeight * 0.5f - arrowSprite.height * 0.5f / UI.scaleFactor), (int)(xpos + spaceXPadding + flagNameXPadding + nameColWidth));
				
				addChild(arrowSprite);
			}
			
			var wins = futura14.addTextInstance(member.wins.ToString(), 0, 0);
			
			wins.pixelsFromTopLeft((int)(ypos + rowHeight * 0.5f - wins.height * 0.5f / UI.scaleFactor), (int)(xpos + spaceXPadding + flagNameXPadding + pointsXPadding + nameColWidth));
			
			addChild(wins);
			
			var points = futura14.addTextInstance(member.points.ToString(), 0, 0);
			
			points.pixelsFromTopLeft((int)(ypos + rowHeight * 0.5f - points.height * 0.5f / UI.scaleFactor), (int)(xpos + spaceXPadding + flagNameXPadding + nameColWidth + pointsXPadding + pointsColWidth));
			
			addChild(points);
			
		}
		
	}
}
