/*
 * Runs the main menu scene. It builds every menu layer once, wires their events into a navigation
 * flow, and slides between layers while keeping a back stack. Forward moves push the layer being
 * left onto history, and back moves pop it, falling back to the main menu when the stack is empty.
 * A shared MatchParameters object is filled in step by step (mode, difficulty, both flags) and
 * handed to MatchController before the game scene loads, while tournament and league choices go
 * through their own controllers. One DialogLayer serves the exit, like, buy and no-money prompts,
 * told apart by its tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour {
	private UIToolkit sprites, sprites2, fonts;
	public UIToolkit adsToolkit;

	private MainMenuLayer mainMenuLayer;
	private SelectCountryLayer selectCountry, selectOpponent;
	private DifficultySelectLayer difficultyLayer;
	private RateAppLayer rateAppLayer;
	LeagueLayer leagueLayer;
	private LayerBase activeLayer;
	DialogLayer dialogLayer;

	int tournamentType;
	TournamentSelectLayer tournamentSelectLayer;

	/// <summary>
	/// Collects the choices made across layers; the mode stored here decides what selectCountry's
	/// selection is used for.
	/// </summary>
	MatchController.MatchParameters parameters;

	/// <summary>
	/// True while a slide transition runs; GoBack and SetActiveLayer ignore calls until
	/// ChangeLayerAnim clears it.
	/// </summary>
	bool inAnimation = false;

	/// <summary>
	/// Checked by DoAnimateHand between full round trips of the hand; clearing it ends that loop.
	/// </summary>
	bool animateHand;

	/// <summary>
	/// Layers left by forward navigation, most recent on top; GoBack pops from it.
	/// </summary>
	System.Collections.Generic.Stack<LayerBase> history = new System.Collections.Generic.Stack<LayerBase>();

	/// <summary>
	/// Stored in dialogLayer.tag so the shared onDialogDone handler can tell which prompt was
	/// answered.
	/// </summary>
	static int ExitDialogTag = 1;
	static int BuyDialogTag = 2;
	static int NoMoneyDialogTag = 3;
	static int LikeDialogTag; 

	UIText futura14, futura19;

	void Awake()
	{
		// WaitForSeconds counts scaled time, so the waits in ChangeLayerAnim and DoAnimateHand
		// pass in half the real time.
		Time.timeScale = 2f;
		PlayerSettings settings = PlayerSettings.instance;
		Debug.Log("Creating android banner");
		Ads.instance.createBanner("YOUR_MOPUB_AD_UNIT_ID", MoPubAdPlacement.TopCenter);
	}

	void showTutorial(bool show)
	{
		mainMenuLayer.showTutorial(show);

		// The flag is set before the coroutine starts so its while loop sees true on its first
		// check.
		animateHand = show;
		if(show){
			StartCoroutine("DoAnimateHand");
		}
	}

	void Start()
	{
		sprites = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		sprites2 = GameObject.Find("UIToolkit-Sprites2").GetComponent<UIToolkit>();
		fonts = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();

		futura14 = new UIText(fonts, "futura-14", "futura-14.png");
		futura19 = new UIText(fonts, "futura-19", "futura-19.png");

		parameters = new MatchController.MatchParameters();
		CreateMainMenuLayer();

		Analytics.instance.ReportScreen("Main");

		PlayerSettings settings = PlayerSettings.instance;
		// The tutorial flag is saved before the tutorial is shown, so it appears on one launch
		// only.
		if (!settings.Model.shownMainMenuTutorial) {
			settings.Model.shownMainMenuTutorial = true;
			settings.Save();
			showTutorial(true);
		}

		Ads.instance.hideBanner(false);
	}

	void GoBack()
	{
		if(inAnimation)
			return;

		// With an empty stack this falls back to the main menu; if that is already active,
		// SetActiveLayer does nothing.
		LayerBase backTo = mainMenuLayer;
		if(history.Count > 0){
			backTo = history.Pop();
			Debug.Log("Remove layer from queue " + history.Count);
		}

		SetActiveLayer(backTo, true);
	}

	void SetActiveLayer(LayerBase layer, bool isBack)
	{
		// Selecting the already active layer or navigating mid-slide is ignored, so repeated taps
		// on the same target do nothing.
		if(layer == activeLayer || inAnimation)
			return;

		// With no current layer (the first call, from CreateMainMenuLayer) the new one is simply
		// shown, with no animation and no history push.
		if(activeLayer != null){
			activeLayer.onExit();
				if(!isBack){
					Debug.Log("Add layer to queue " + history.Count);
					history.Push(activeLayer);
				}

			// onEnter and activeLayer are updated right away below, while the coroutine only moves
			// and hides sprites.
			StartCoroutine(ChangeLayerAnim(activeLayer, layer, isBack));
		}else{
			layer.hidden = false;
		}

		layer.onEnter();
		activeLayer = layer;
	}

	/// <summary>
	/// Slides the new layer in from the right on forward moves and from the left on back moves,
	/// pushing the old one out the opposite side. For example, with Screen.width 800 going forward,
	/// the new layer runs from x 800 to 0 and the old one to x -800. After the wait, the old layer
	/// is hidden and navigation is unblocked.
	/// </summary>
	IEnumerator ChangeLayerAnim(LayerBase oldActiveLayer, LayerBase newActiveLayer, bool isBack)
	{
		inAnimation = true;
		yield return null;
		float duration = .25f;
		Vector3 newLayerStartPos = new Vector3(0, 0, newActiveLayer.localPosition.z);
		Vector3 newLayerEndPos = new Vector3(0, 0, newActiveLayer.localPosition.z);

		newActiveLayer.hidden = false;
		if(isBack){
			newLayerStartPos.x = -Screen.width;
		}else{
			newLayerStartPos.x = Screen.width;
		}

		newActiveLayer.fromTo(duration, UIAnimationProperty.Position, newLayerStartPos, newLayerEndPos, Easing.Linear.easeOut);

		oldActiveLayer.fromTo(duration, UIAnimationProperty.Position, oldActiveLayer.localPosition, new Vector3(-newLayerStartPos.x, 0, oldActiveLayer.localPosition.z), Easing.Linear.easeOut);

		yield return new WaitForSeconds(duration);
		oldActiveLayer.hidden = true;
		inAnimation = false;
	}

	void CreateMainMenuLayer()
	{
		// The background is stretched to cover the screen but never shrunk: a 640-wide image gets
		// x scale 2 on a 1280-wide screen and 1 on a 480-wide screen.
		UISprite bg = sprites2.addSprite("menu-background.png", 0, 0, 6);
		Vector3 s = bg.scale;
		s.x = Mathf.Max(((float) Screen.width) / bg.width, 1);
		s.y = Mathf.Max(((float) Screen.height) / bg.height, 1);
		bg.scale = s;

		// Every layer is created hidden; only the final SetActiveLayer call reveals the main menu.
		mainMenuLayer = new MainMenuLayer();
		mainMenuLayer.Init(sprites, sprites2, fonts, adsToolkit);
		mainMenuLayer.hidden = true;

		selectCountry = new SelectCountryLayer();
		selectCountry.Init(sprites, sprites2, "select-country-label.png");
		selectCountry.hidden = true;

		selectOpponent = new SelectCountryLayer();
		selectOpponent.Init(sprites, sprites2, "select-opponent-label.png");
		selectOpponent.hidden = true;

		difficultyLayer = new DifficultySelectLayer();
		difficultyLayer.Init(sprites, sprites2);
		difficultyLayer.hidden = true;

		rateAppLayer = new RateAppLayer();
		rateAppLayer.Init(fonts, sprites);
		rateAppLayer.hidden = true;

		dialogLayer = new DialogLayer();
		dialogLayer.Init(fonts, sprites, null, DialogLayer.Style.YesNo);
		dialogLayer.SetText("Exit App?");
		dialogLayer.hidden = true;

		tournamentSelectLayer = new TournamentSelectLayer();
		tournamentSelectLayer.Init(fonts, sprites, sprites2, futura14, futura19);
		tournamentSelectLayer.hidden = true;

		tournamentSelectLayer.onBack += delegate() 
		{
			GoBack();
		};

		tournamentSelectLayer.onTournamentSelected += delegate(int tournamentType) 
		{
			// Owned tournaments go straight to country selection; unowned ones open the buy or
			// not-enough-coins prompt.
			if (PlayerInventory.instance.isTournamentOwned(tournamentType))
			{
				this.tournamentType = tournamentType;
				parameters.gameMode = MatchController.GameMode.GameModeTournament;
				SetActiveLayer(selectCountry, false);
			}
			else
			{
				ShowTournamentDialog(tournamentType);
			}
		};

		// Dispatches on the tag set by ShowExitDialog, ShowLikeDialog or ShowTournamentDialog;
		// every path except quitting returns to the previous layer.
		dialogLayer.onDialogDone += delegate(bool success) 
		{
			if(success)
			{
				if(dialogLayer.tag == ExitDialogTag)
				{
					Debug.Log("Quit");
					Application.Quit();
				}
				else if (dialogLayer.tag == LikeDialogTag)
				{
					Debug.Log("Like");
					GGSupportMenu.instance.showFacebookLike();

					// The like reward marker is hidden only when a network connection is reported.
					if(GGSupportMenu.instance.isNetworkConnected()){
						mainMenuLayer.hideLikeReward(true);
					}

					GoBack();
				}
				else if (dialogLayer.tag == BuyDialogTag)
				{
					// data holds the tournament type stored by ShowTournamentDialog.
					BuyTournament(dialogLayer.data);
					GoBack();
				}
				else
				{
					GoBack();
				}
			}
			else
			{
				GoBack();
			}
		};

		leagueLayer = new LeagueLayer();
		// The league layer is built now only if a league is in progress; otherwise it is built
		// after a country is chosen for a new league.
		if (LeagueController.instance.isLeagueInProgress()) {
			leagueLayer.Init(sprites, sprites2, fonts);
		}
		leagueLayer.hidden = true;

		rateAppLayer.onDialogDone += delegate(bool rateDone) 
		{
			GoBack();
		};

		mainMenuLayer.onArcade += delegate() 
		{
			showTutorial(false);
			parameters.gameMode = MatchController.GameMode.GameModeArcade;
			SetActiveLayer(difficultyLayer, false);
		};

		mainMenuLayer.onPassToPlay += delegate() 
		{
			showTutorial(false);
			parameters.gameMode = MatchController.GameMode.GameModePassToPlay;
			SetActiveLayer(selectCountry, false);
		};

		mainMenuLayer.onLeague += delegate() 
		{
			parameters.gameMode = MatchController.GameMode.GameModeLeague;
			showTutorial(false);
			if (!LeagueController.instance.isLeagueInProgress()) {
				SetActiveLayer(selectCountry, false);
			} else {
				SetActiveLayer(leagueLayer, false);
			}
		};

		mainMenuLayer.onRate += delegate() {
			if(!ConfigBase.instance.canUseRate){
				return;
			}
			Debug.Log("On rate");
			rateAppLayer.SetText(rateAppLayer.RandomRateText());
			SetActiveLayer(rateAppLayer, false);
		};

		mainMenuLayer.onLike += delegate() {
			ShowLikeDialog();
		};

		mainMenuLayer.onTournament += delegate() 
		{
			showTutorial(false);
			SetActiveLayer(tournamentSelectLayer, false);
		};

		difficultyLayer.onBack += delegate() 
		{
			GoBack();
		};

		difficultyLayer.onDifficultySelect += delegate(PlayerInventory.Item item) 
		{
			parameters.difficulty = item;
			SetActiveLayer(selectCountry, false);
		};
			
		selectCountry.onBack += delegate()
		{
			Debug.Log("On back");
			GoBack();
		};

		selectCountry.onCountrySelected += delegate(int tag) 
		{
			// selectCountry is shared by all modes, so the mode stored earlier decides what the
			// chosen flag index is used for.
			if(parameters.gameMode == MatchController.GameMode.GameModeTournament){
				TournamentController.instance.CreateTournament(tournamentType, tag);
				Application.LoadLevel("TournamentScene");
			}else if(parameters.gameMode == MatchController.GameMode.GameModeArcade){
				parameters.player1Flag = tag;
				SetActiveLayer(selectOpponent, false);
			}else if(parameters.gameMode == MatchController.GameMode.GameModePassToPlay){
				parameters.player1Flag = tag;
				SetActiveLayer(selectOpponent, false);
			}else{
				// Any other mode is the league: a league is created for the flag and the layer is
				// built for it.
				LeagueController.instance.CreateLeagueWithFlag(tag);
				leagueLayer.Init(sprites, sprites2, fonts);
				leagueLayer.hidden = true;
				SetActiveLayer(leagueLayer, false);
				// SetActiveLayer pushed selectCountry onto history; popping it makes Back from the
				// league skip country selection and return to the layer before it.
				history.Pop();
             
            }
		};

		selectOpponent.onBack += delegate() 
		{
			GoBack();
		};

		selectOpponent.onCountrySelected += delegate(int tag) 
		{
			parameters.player2Flag = tag;
			// The filled parameters are handed over through a static field so the game scene can
			// read them after loading.
			MatchController.InitParameters = parameters;
            if (MatchController.InitParameters.gameMode == MatchController.GameMode.GameModePassToPlay)
            {
                Analytics.instance.PassAndPlayGameStart();
            }
            Application.LoadLevel("GameScene");
		};

		leagueLayer.onBack += delegate() 
		{
			GoBack();
		};

		SetActiveLayer(mainMenuLayer, false);

	}

	void OnApplicationPause(bool paused)
	{
		// On returning to the foreground, the rate prompt appears only if the network is up, the
		// player has not rated, the tutorial was shown and rating is allowed.
		if(!paused){
			//just came to foreground
			if(GGSupportMenu.instance.isNetworkConnected()){
				if(!PlayerSettings.instance.Model.playerRatedApp && PlayerSettings.instance.Model.shownTutorial){
					if(ConfigBase.instance.canUseRate){
						SetActiveLayer(rateAppLayer, false);
					}
				}
			}
		}
	}

	void FixedUpdate()
	{
		LeagueController lm = LeagueController.instance;
		if(mainMenuLayer != null){
			// The league badge is only switched on here; the tournament badge follows
			// canPlayerBuyTournament on every step.
			if(lm.isNextMatchActive()){
				mainMenuLayer.showLeagueExclamationBadge(true);
			}

			mainMenuLayer.showTournamentExclamationBadge(PlayerInventory.instance.canPlayerBuyTournament ());
		}

		if(leagueLayer != null)
			leagueLayer.Update();
	}

	private void BuyTournament(int tournamentType)
	{
		PlayerSettings settings = PlayerSettings.instance;
		PlayerInventory inventory = PlayerInventory.instance;

		int playerCoins = settings.Model.coins;
		int tournamentPrice = inventory.priceForTournament(tournamentType);

		// Coins are deducted and saved only when the tournament is affordable; with 500 coins and
		// a price of 500 the purchase goes through and leaves 0.
		if(tournamentPrice <= playerCoins)
		{
			inventory.buyTournament(tournamentType);
			settings.Model.coins -= tournamentPrice;

			settings.Save();
		}

	}

	private void ShowTournamentDialog(int tournamentType)
	{
		PlayerSettings settings = PlayerSettings.instance;
		PlayerInventory inventory = PlayerInventory.instance;

		int playerCoins = settings.Model.coins;
		int tournamentPrice = inventory.priceForTournament(tournamentType);

		if(tournamentPrice <= playerCoins)
		{
			// The tournament type is kept in data so the onDialogDone handler can pass it to
			// BuyTournament.
			dialogLayer.tag = BuyDialogTag;
			dialogLayer.data = tournamentType;
			dialogLayer.SetText("Buy " + inventory.tournamentName(tournamentType)
				+ " for " + tournamentPrice + " coins?");
			dialogLayer.SetStyle(DialogLayer.Style.YesNo);
		}
		else
		{
			// This tag has no branch of its own in onDialogDone, so any answer just goes back.
			dialogLayer.tag = NoMoneyDialogTag;
			dialogLayer.SetText("Not enough coins! Play more matches to earn coins. You can also like our facebook page.");
			dialogLayer.SetStyle(DialogLayer.Style.Ok);
		}

		SetActiveLayer(dialogLayer, false);
	}

	void ShowExitDialog()
	{
		dialogLayer.tag = ExitDialogTag;
		dialogLayer.SetText("Exit App?");
		dialogLayer.SetStyle(DialogLayer.Style.YesNo);
		SetActiveLayer(dialogLayer, false);
	}

	void ShowLikeDialog()
	{
		dialogLayer.tag = LikeDialogTag;
		dialogLayer.SetText("Like Our Facebook page and win Free coins. We post all our Free games and updates there!");
		dialogLayer.SetStyle(DialogLayer.Style.YesNo);
		SetActiveLayer(dialogLayer, false);

	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape goes back while there is history. At the root it opens the exit prompt, which
			// pushes the current layer, so a second Escape closes the prompt.
			if(history.Count > 0){
				GoBack();
			}else{
				ShowExitDialog();
			}
		}
	}

	/// <summary>
	/// Moves the tutorial hand 20 units along x and -20 along y over one second, then back,
	/// repeating while animateHand is set. The flag is checked only between round trips, so
	/// stopping waits for the current trip to finish.
	/// </summary>
	IEnumerator DoAnimateHand()
	{
		Vector3 handPos = mainMenuLayer.tutorialHand.localPosition;
		while(animateHand){
			float duration = 1f;
			float distance = 20;
			mainMenuLayer.tutorialHand.to(duration, UIAnimationProperty.Position, handPos + new Vector3(distance, -distance, 0), Easing.Linear.easeInOut);
			yield return new WaitForSeconds(duration);
			mainMenuLayer.tutorialHand.to(duration, UIAnimationProperty.Position, handPos, Easing.Linear.easeInOut);
			yield return new WaitForSeconds(duration);

		}
	}

	private UIButton CreateScaleButton(string filename)
	{
		UIButton b = UIButton.create(sprites, filename, filename, 0, 0);
		return b;
	}
}
