/*
 * Runs the in-match overlay UI. It shows the pause menu, a leave-confirmation dialog, the rate-app
 * dialog, a success dialog with a progress bar, pop-up messages and the round score table. Init
 * finds the three toolkits by object name and builds every layer hidden, so it must run before any
 * Show method. Owners listen to onPause, onResume and onRateComplete to stop and restart play.
 * Update does three jobs: it waits for the tap that closes the score table, opens the pause menu
 * on Escape, and steps the progress bar animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MatchUI : MonoBehaviour
{
	public delegate void OnCompleteDelegate();
	public delegate void OnFinishDelegate();
	
	public event OnCompleteDelegate onPause;
	public event OnCompleteDelegate onResume;
	public event OnCompleteDelegate onRateComplete;
	
	/// <summary>
	/// Set by ShowTotalScoresForPlayers; Update clears it on the next left click, runs
	/// onWaitForMouseDown and hides the round layer.
	/// </summary>
	private bool waitForMouseDown;
	private OnFinishDelegate onWaitForMouseDown;
	
	public UIToolkit spritesToolkit;
	public UIToolkit sprites2Toolkit;
	public UIToolkit fontsToolkit;
	
	public UIText font;		
	private RoundLayer roundLayer;
	public DialogLayer dialog;
	
	private UISprite dialogSprite;
	private UISprite stars;
	
	private UITextInstance scoreText;
	
	private UIText bigFont;
	private UIText futura19;
		
	private LayerBase pauseMenu;
	private RateAppLayer rateLayer;
	
	private SuccessDialog successDialog;
	private UITextInstance newLevelReached;
	
	/// <summary>
	/// Progress animation state; animateProgress fills it in and Update advances it each frame
	/// until progressTime reaches progressDuration.
	/// </summary>
	private float progressTime;
	private float progressDuration;
	private float progressStartVal;
	private float progressEndVal;
	private bool inProgressAnimation;
		
	public UISprite strike
	{ get; private set; }
	public UISprite spare
	{ get; private set; }
	
	#region Progress
	
	/// <summary>
	/// Only records the animation; Update writes the value. For example, duration 1, start 0.2 and
	/// end 0.6 give a value of 0.4 after 0.5 seconds.
	/// </summary>
	void animateProgress(float duration, float start, float end)
	{
		progressTime = 0;
		progressDuration = duration;
		progressStartVal = start;
		progressEndVal = end;
		inProgressAnimation = true;
	}
	
	#endregion
		
	#region Initialization
    public void Init()
	{	
		// These scene objects must exist under exactly these names, or GetComponent is called on a
		// null result.
		fontsToolkit = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();
		spritesToolkit = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		sprites2Toolkit = GameObject.Find("UIToolkit-Sprites2").GetComponent<UIToolkit>();
		futura19 = new UIText(fontsToolkit, "futura-19", "futura-19.png");
					
		dialog = new DialogLayer();
		dialog.Init(fontsToolkit, spritesToolkit, null, DialogLayer.Style.YesNo);
		dialog.hidden = true;
		// A yes or a no both close the dialog and call hidePauseMenu, so onResume fires; only a
		// yes goes back to the menu scene.
		dialog.onDialogDone += delegate(bool success) {
			dialog.hidden = true;
			hidePauseMenu();
		if (success) Application.LoadLevel("MenuScene"); };

		int padding = 10;
		
		pauseMenu = new LayerBase();
		UIButton continueButton = UIZoomButton.create(sprites2Toolkit, "play-button.png", "play-button.png", 0, 0);
		continueButton.positionCenter();
		continueButton.onTouchUpInside += delegate (UIButton a) { hidePauseMenu(); };
		// Only arcade and pass-to-play matches get a restart button.
		if (MatchController.InitParameters.gameMode == MatchController.GameMode.GameModeArcade || MatchController.InitParameters.gameMode == MatchController.GameMode.GameModePassToPlay)
		{
			UIButton restartButton = UIZoomButton.create(sprites2Toolkit, "restart-button.png", "restart-button.png", 0, 0);
			// Shifts restart to the left of the centred continue button by half their combined
			// widths plus padding, converted through UI.scaleFactor.
			restartButton.pixelsFromCenter(0, -(int)((restartButton.width + continueButton.width)/UI.scaleFactor*0.5 + padding), UIyAnchor.Center, UIxAnchor.Center);
			restartButton.onTouchUpInside += delegate (UIButton a) { Application.LoadLevel("GameScene"); };
			pauseMenu.addChild(restartButton);
		}
		UIButton menuButton = UIZoomButton.create(sprites2Toolkit, "menu-button.png", "menu-button.png", 0, 0);
		// Placed on the opposite side of continue by half its width plus padding.
		menuButton.pixelsFromCenter(0, (int)(continueButton.width/UI.scaleFactor*0.5 + padding), UIyAnchor.Center, UIxAnchor.Left);
		menuButton.onTouchUpInside += delegate (UIButton a) {
			// Arcade and pass-to-play matches leave at once; the other modes ask first, because
			// leaving counts as a loss.
			if (MatchController.InitParameters.gameMode == MatchController.GameMode.GameModeArcade || MatchController.InitParameters.gameMode == MatchController.GameMode.GameModePassToPlay)
							Application.LoadLevel("MenuScene");
			else
			{
				// Hiding the menu directly skips onResume, so the match stays paused while the
				// dialog asks; the dialog handler resumes it.
				pauseMenu.hidden = true;
				dialog.ShowYesNoWithText("If you leave now this game will count as a lose and you will lose all points and progress! Leave?");
			}
		};
		pauseMenu.addChild(continueButton, menuButton);
		pauseMenu.hidden = true;
		
		UIButton pauseButton = UIZoomButton.create(sprites2Toolkit, "pause-button.png", "pause-button.png", 0, 0);
		LayerBase pausePanel = new LayerBase();
		pausePanel.addChild(pauseButton);
		
		pauseButton.pixelsFromBottomRight(0, 0, UIyAnchor.Bottom, UIxAnchor.Right);
		pauseButton.onTouchUpInside += delegate (UIButton a) { 
			Debug.Log("On pause");
			// The pause button toggles the menu, raising onPause or onResume to match.
			if (pauseMenu.hidden)
				showPauseMenu();
			else
				hidePauseMenu();
		};
		
		rateLayer = new RateAppLayer();
		rateLayer.Init(fontsToolkit, spritesToolkit);
		// On any answer the match resumes before onRateComplete is raised.
		rateLayer.onDialogDone += delegate(bool success) { 
			onResume();
			rateLayer.hidden = true;
			onRateComplete();
		};
		rateLayer.hidden = true;
		
		successDialog = new SuccessDialog();
		successDialog.Init(spritesToolkit, sprites2Toolkit, fontsToolkit);
		successDialog.hidden = true;
		
		bigFont = new UIText(fontsToolkit, "futura-75", "futura-75.png");
		dialogSprite = spritesToolkit.addSprite("dialog.png", 0, 0);
		dialogSprite.centerize();
		dialogSprite.positionCenter();
		dialogSprite.hidden = true;
		
		stars = spritesToolkit.addSprite("dialog-stars.png", 0, 0);
		stars.centerize();
		// Stars and the strike and spare messages sit on opposite sides of centre, each 20% of the
		// dialog height away.
		stars.pixelsFromCenter((int)(-dialogSprite.height*0.2f/UI.scaleFactor), 0);
		stars.hidden = true;
		
		strike = spritesToolkit.addSprite("strike-message.png", 0, 0);
		strike.centerize();
		strike.pixelsFromCenter((int)(dialogSprite.height*0.2f/UI.scaleFactor), 0);
		strike.hidden = true;
		
		spare = spritesToolkit.addSprite("spare-message.png", 0, 0);
		spare.centerize();
		spare.pixelsFromCenter((int)(dialogSprite.height*0.2f/UI.scaleFactor), 0);
		spare.hidden = true;
				
		// The "100" is only initial text; ShowMessage and ShowScore replace it before it is shown.
		scoreText = bigFont.addTextInstance("100", 0, 0, 1, 0, ColorsHelper.FromRGB(67, 70, 54));
		scoreText.alignMode = UITextAlignMode.Center;
		scoreText.positionCenter();
		scoreText.hidden = true;
				
		roundLayer = new RoundLayer();
		roundLayer.Init(spritesToolkit, sprites2Toolkit, fontsToolkit, futura19);
		roundLayer.hidden = true;
	}
	
	#endregion
	
	#region Show different messages
	
	public void showRateLayer()
	{
		// With rating disabled, onRateComplete fires at once and the match is never paused.
		if (!ConfigBase.instance.canUseRate)
		{
			onRateComplete();
			return;
		}
		
		pauseMenu.hidden = true;			
		
		// The matching onResume comes from the rate layer's done handler.
		onPause();
		
		rateLayer.SetText(rateLayer.RandomRateText());
		
		rateLayer.hidden = false;
	}
	#endregion
	
	#region UI handling
	
	void Update()
	{
		if (waitForMouseDown)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (onWaitForMouseDown != null)
					onWaitForMouseDown();
				waitForMouseDown = false;
				onWaitForMouseDown = null;

				hideTotalScores();
			}
		}
		// Escape only opens the menu, never closes it, and raises onPause on every press.
		if (Input.GetKeyDown(KeyCode.Escape) == true)
		{
			showPauseMenu();
		}
		if (inProgressAnimation)
		{
			progressTime += Time.deltaTime;
			float t = Mathf.Clamp01(progressTime / progressDuration);
			successDialog.progress.value = Mathf.Lerp(progressStartVal, progressEndVal, t);
			if (progressTime >= progressDuration)
				inProgressAnimation = false;
		}
	}
	
	public void ShowSccessDialog(string mainText, int score, int coins, float startValue, float endValue, OnCompleteDelegate onComplete)
	{
		// Other modes get the timed slide-in with an animated progress bar; pass-to-play gets a
		// static dialog closed by its OK button.
		if (MatchController.InitParameters.gameMode != MatchController.GameMode.GameModePassToPlay)
		{
			successDialog.SetMainText(mainText, false);
			successDialog.SetScore(score);
			successDialog.SetCoins(coins);
			successDialog.progress.value = startValue;
			
			StartCoroutine(doShowSuccessDialog(startValue, endValue, onComplete));
		}
		else
		{
			successDialog.SetMainText(mainText, true);
			System.Action<UIButton> onOk = null;
			// onOk is declared first so the delegate can remove itself, which keeps repeated calls
			// from stacking handlers on the same button.
			onOk = delegate (UIButton obj) { successDialog.ok.onTouchUpInside -= onOk; successDialog.hidden = true; onComplete(); };
			successDialog.ok.onTouchUpInside += onOk;
			successDialog.hidden = false;
		}
	}
		
	/// <summary>
	/// After one frame, the dialog slides in over 0.5 s from one screen height away and holds 1 s.
	/// The bar then fills over 1 s inside a 3 s wait, and the dialog slides out over 0.5 s. It is
	/// hidden and onComplete runs about 5.5 s after the first frame.
	/// </summary>
	IEnumerator doShowSuccessDialog(float startValue, float endValue, OnCompleteDelegate onComplete)
	{
		yield return null;
		
		successDialog.hidden = false;
		
		float inDuration = 0.5f;
		float pause = 1f;
		float duration = 1f;
		successDialog.fromTo(inDuration, UIAnimationProperty.Position, successDialog.localPosition - new Vector3(0, Screen.height, 0), successDialog.localPosition, Easing.Exponential.easeOut); 
		
		yield return new WaitForSeconds(inDuration + pause);
		
		animateProgress(duration, startValue, endValue);
		
		yield return new WaitForSeconds(duration + 2*pause);
		
		successDialog.fromTo(inDuration, UIAnimationProperty.Position, successDialog.localPosition, successDialog.localPosition  - new Vector3(0, Screen.height, 0), Easing.Back.easeIn); 
		
		yield return new WaitForSeconds(inDuration);
		
		successDialog.hidden = true;
		
		if (onComplete != null)
			onComplete();
	}
	
	public void showPauseMenu()
	{
		pauseMenu.hidden = false; 
		
		onPause();
	}
	
	/// <summary>
	/// Pair of showPauseMenu; every caller here relies on it to raise onResume.
	/// </summary>
	void hidePauseMenu()
	{
		pauseMenu.hidden = true;
		
		onResume();
	}
	
	/// <summary>
	/// Shows the dialog backdrop with this sprite and no text; the overloads below show scoreText
	/// instead.
	/// </summary>
	public void ShowMessage(UISprite sprite, float showDuration, OnFinishDelegate onFinish)
	{
		StartCoroutine(DoShowMessage(sprite, onFinish, false, showDuration));
	}
		
	public void ShowMessage(string text, float showDuration, OnFinishDelegate onFinish)
	{
		scoreText.text = text;
		StartCoroutine(DoShowMessage(null, onFinish, true, showDuration));
	}
	
	public void ShowScore(int score, float showDuration, OnFinishDelegate onFinish)
	{
		scoreText.text = score.ToString();
		StartCoroutine(DoShowMessage(null, onFinish, true, showDuration));
	}
    #endregion
	
	#region Coroutine helper methods
	/// <summary>
	/// After one frame, the backdrop, stars and optional sprite scale in over 0.5 s, while text
	/// fades in. They hold for showDuration, then scale and fade out over 0.25 s. Everything is
	/// then hidden and onFinish runs, so showDuration 1 finishes about 1.75 s after the first
	/// frame.
	/// </summary>
	IEnumerator DoShowMessage(UISprite sprite, OnFinishDelegate onFinish, bool showText, float showDuration) 
	{
        yield return null;
		
		float inDuration = 0.5f;
		float outDuration = 0.25f;
		
		dialogSprite.hidden = false;
		stars.hidden = false;
		
		dialogSprite.fromTo(inDuration, UIAnimationProperty.Scale, new Vector3(0, 0, dialogSprite.localScale.z), new Vector3(1, 1, dialogSprite.localScale.z), Easing.Back.easeOut);
		stars.fromTo(inDuration, UIAnimationProperty.Scale, new Vector3(0, 0, stars.localScale.z), new Vector3(1, 1, stars.localScale.z), Easing.Back.easeOut);
		if (sprite != null)
		{
			sprite.hidden = false;
			sprite.fromTo(inDuration, UIAnimationProperty.Scale, new Vector3(0, 0, sprite.localScale.z), new Vector3(1, 1, sprite.localScale.z), Easing.Back.easeOut);
		}
		if (showText)
		{
			scoreText.hidden = false;
			scoreText.alphaFromTo(inDuration, 0, 1, Easing.Linear.easeOut);
		}
		
		yield return new WaitForSeconds(inDuration + showDuration);
		
		dialogSprite.fromTo(outDuration, UIAnimationProperty.Scale, new Vector3(1, 1, dialogSprite.localScale.z), new Vector3(0, 0, dialogSprite.localScale.z), Easing.Back.easeOut);
		stars.fromTo(outDuration, UIAnimationProperty.Scale, new Vector3(1, 1, stars.localScale.z), new Vector3(0, 0, stars.localScale.z), Easing.Back.easeOut);
		if (sprite != null)
		{
			sprite.fromTo(outDuration, UIAnimationProperty.Scale, new Vector3(1, 1, sprite.localScale.z), new Vector3(0, 0, sprite.localScale.z), Easing.Back.easeOut);
		}
		if (showText)
		{
			scoreText.alphaFromTo(outDuration, 1, 0, Easing.Linear.easeOut);
		}
		yield return new WaitForSeconds(outDuration);
		if (sprite != null)
			sprite.hidden = true;
		dialogSprite.hidden = true;
		stars.hidden = true;
		// scoreText is hidden even when only a sprite was shown, which is harmless because it was
		// never made visible.
		scoreText.hidden = true;
		
		onFinish();
	}
	
	public void hideTotalScores()
	{
		roundLayer.hidden = true;
	}
	
	/// <summary>
	/// Stacks each player's table downward from mid-screen, one small panel height apart. All
	/// tables are set to the highest last frame number among the players. The close callback waits
	/// for a click in Update.
	/// </summary>
	public void ShowTotalScoresForPlayers(List<MatchController.Player> players, string header, string footer, OnFinishDelegate onFinish)
	{
		roundLayer.SetFooterText(footer);
		Debug.Log("DoShowTotalScoresForPlayers Start");
		
		int maxFrames = 0;
		
		float yOffset = Screen.height/2;
		
		roundLayer.SetHeaderText(header);
		foreach (MatchController.Player player in players)
		{
			player.scoreTableLayer.hidden = false;
			if (player.score.lastFrame != null)
				maxFrames = Mathf.Max(maxFrames, player.score.lastFrame.frameNum);
			
			ScoreTableLayer layer = player.scoreTableLayer;
			layer.centerOnY(yOffset);
			yOffset = yOffset + layer.scorePanelSmall.height;
		}
		
		// The flag is false only on the first pass, so every table except the first hides its
		// frame numbers.
		bool first = false;
		foreach (MatchController.Player player in players)
		{
			player.scoreTableLayer.SetActiveFrame(maxFrames);
			if (first) player.scoreTableLayer.HideFrameNumsTo(100);
			first = true;
		}
		
		roundLayer.hidden = false;

		waitForMouseDown = true;
		onWaitForMouseDown = onFinish;
	}	
	#endregion
	
	#region Animators
	
	public void AnimateSpriteInOut(UISprite sprite, float duration, OnFinishDelegate onFinish)
	{
        StartCoroutine(DoAnimateSpriteInOut(sprite, duration, onFinish));
	}
	
	/// <summary>
	/// Slides the sprite in from half a screen width to the left over 0.25 s. The sprite stops 10
	/// scaled pixels from the left and a quarter screen height up from centre, holds for duration,
	/// then slides back out and hides.
	/// </summary>
	IEnumerator DoAnimateSpriteInOut(UISprite sprite, float duration, OnFinishDelegate onFinish)
	{
		sprite.hidden = false;
		Vector3 finalPos = new Vector3(10*UI.scaleFactor, -(Screen.height*0.25f - sprite.height*0.5f), sprite.localPosition.z);
		Vector3 width = new Vector3(Screen.width/2, 0, 0);
		float inDuration = 0.25f;
		sprite.fromTo(inDuration, UIAnimationProperty.Position, finalPos - width, finalPos, Easing.Linear.easeIn);
		yield return new WaitForSeconds(inDuration + duration);
		sprite.fromTo(inDuration, UIAnimationProperty.Position, finalPos, finalPos - width, Easing.Linear.easeOut);
		yield return new WaitForSeconds(inDuration);
		sprite.hidden = true;
		
		if (onFinish != null)
			onFinish();
	}
	#endregion
}
