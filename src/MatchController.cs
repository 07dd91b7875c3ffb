/*
 * Runs a two-player bowling match: Awake creates a human player and then either an AI or a second
 * human, Start shows the round screen and hands the first turn to the human, and each finished
 * ball runs onMoveOver, which scores the throw, updates the score table and passes control on.
 * Control then returns to StartPlayerTurn for the same or the other player. The players list is
 * the shared state, and the human created first always stays at index 0, which later code relies
 * on. Once every score is complete, OnGameDone, OnGameWon and OnGameWonComplete run in turn, then
 * show the rate layer or load the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class MatchController : MonoBehaviour
{

	public enum GameMode {
		GameModeArcade,
		GameModePassToPlay,
		GameModeLeague,
		GameModeTournament
	};

	public GameObject humanPrefab;
	public GameObject aiPrefab;
	public PinPositioning pinScript;
	public float releaseZ = 9.21f;

	CameraBehaviour cameraScript;
	UIToolkit		sprites;
	UIToolkit		fonts;
	public AudioSource singleShotSource;
	public AudioClip   cheerBig;
	public AudioClip   cheerMedium;
	public AudioClip   clapping;

    List<Player> players = new List<Player>();
	bool isGameDone;

    /// <summary>
    /// Searches the scene for an object named "Match" on every call and caches nothing.
    /// </summary>
    public static MatchController Find() {
        GameObject gameObject = GameObject.Find("Match");
        return gameObject.GetComponent<MatchController>();
    }

    public class MatchParameters {
		public int player1Flag;
		public int player2Flag;
		public PlayerInventory.Item difficulty;
		public GameMode gameMode;

        public static MatchParameters CreateDefault() {
            MatchParameters p = new MatchParameters();
            return p;
        }
    }
    public static MatchParameters parameters;
    /// <summary>
    /// When nothing has been assigned, each get returns a new default object without storing it:
    /// gameMode is GameModeArcade, flags are 0 and difficulty is the Item default.
    /// </summary>
    public static MatchParameters InitParameters {
        get {
            return parameters ?? MatchParameters.CreateDefault();
        }
        set {
            parameters = value;
        }
    }

    /// <summary>
    /// Holds one participant's state: its controlling script, its score table, its flag sprite and
    /// its running score.
    /// </summary>
    public class Player {
        public PlayerBase           script;
        public ScoreTableLayer      scoreTableLayer;
        public string               flagName;
        public UISprite             flag;
        public GameScore            score = new GameScore();
    }

	public static MatchController instance {
		get {
			return GameObject.Find("MatchController").GetComponent<MatchController>();
		}
	}




	public float fieldWidth { get; private set; }
	MatchUI		ui;

	/// <summary>
	/// The human is added first so players[0] is always the human; the second slot is the AI unless
	/// the mode is pass-to-play. Flags start hidden and first appear in StartPlayerTurn.
	/// </summary>
	void Awake () 
	{  
		Debug.Log("Awake Start");
		fieldWidth = 1.07f;

		pinScript = GameObject.Find("PinPositioner").GetComponent<PinPositioning>();
		cameraScript = GameObject.Find("Main Camera").GetComponent<CameraBehaviour>();
		sprites = GameObject.Find("UIToolkit-Sprites").GetComponent<UIToolkit>();
		fonts = GameObject.Find("UIToolkit-Fonts").GetComponent<UIToolkit>();

		ui = gameObject.AddComponent<MatchUI>();
   
		GameObject humanInstance = Instantiate(humanPrefab) as GameObject;
        Player humanPlayer = new Player();
        humanPlayer.script = humanInstance.GetComponent<PlayerBase>();
        humanPlayer.script.SetColor(Color.red);
        humanPlayer.flagName = GameConstants.Instance.FlagFilename(InitParameters.player1Flag); 
        humanPlayer.flag = sprites.addSprite(humanPlayer.flagName,0,0,0);                                              
        humanPlayer.flag.hidden = true;
        players.Add(humanPlayer);
        if (InitParameters.gameMode != GameMode.GameModePassToPlay) {
            GameObject aiInstance = Instantiate(aiPrefab) as GameObject;
            Player aiPlayer = new Player();
            aiPlayer.script = aiInstance.GetComponent<PlayerBase>();
            aiPlayer.script.SetColor(Color.blue);
            aiPlayer.flagName = GameConstants.Instance.FlagFilename(InitParameters.player2Flag); 
            aiPlayer.flag = sprites.addSprite(aiPlayer.flagName,0,0,0);                                              
            aiPlayer.flag.hidden = true;
            // The AI prefab's PlayerBase must be an AIPlayer, or this as-cast yields null and
            // SetDifficulty throws.
            AIPlayer aiPlayerRef = aiPlayer.script as AIPlayer;
            aiPlayerRef.SetDifficulty(InitParameters.difficulty); 
            players.Add(aiPlayer);
        } else {
            GameObject humanInstance2 = Instantiate(humanPrefab) as GameObject;
            Player human2Player = new Player();
            human2Player.script = humanInstance2.GetComponent<PlayerBase>();
            human2Player.script.SetColor(Color.green);
            human2Player.flagName = GameConstants.Instance.FlagFilename(InitParameters.player2Flag); 
            human2Player.flag = sprites.addSprite(human2Player.flagName,0,0,0);                                              
            human2Player.flag.hidden = true;
            players.Add(human2Player);
        }
		Debug.Log("Awake End");
	}

    void Start() {
        Debug.Log("Before hide banner");
        Ads.instance.hideBanner(false);
        Debug.Log("After hide banner");
        Analytics.instance.ReportMatchStart(InitParameters.difficulty.ToString());

        // Score tables are built here, after Awake has found the font and sprite toolkits they are
        // drawn with.
        foreach (Player player in players) {
		    player.scoreTableLayer = new ScoreTableLayer();
		    player.scoreTableLayer.Init(fonts, sprites, player.flagName);
		    player.scoreTableLayer.hidden = true;
        }

        Debug.Log("UI init " + ui);
		ui.Init();
		// Resets the time scale, because the pause handler sets it to 0, which also stalls the
		// WaitForSeconds in onMoveOver.
		Time.timeScale = 1; 
		ui.onPause += delegate () { Time.timeScale = 0; };
		ui.onResume += delegate () {
			Time.timeScale = 1; 
		};
		ui.onRateComplete += delegate () {
			// Rating can also be offered on resume mid-match, so the scene only changes once the
			// match is over.
			if (isGameDone) {
				LoadNextLevel();    	
			}
		};

        Debug.Log("UI before total scores");
        ui.ShowTotalScoresForPlayers(players, "Round 1", "Touch To Start", delegate () {
            Debug.Log("Start Player turn STart");
			StartPlayerTurn (players[0]);
            Debug.Log("Start Player turn End");
		});
        Debug.Log("UI after total scores");
    }

    /// <summary>
    /// Falls back to players[0] when no entry holds the given script.
    /// </summary>
    Player playerFromScript(PlayerBase script) {
        foreach (Player player in players) {
            if (player.script == script) {
                return player;
            }
        }
        return players[0];
    }

    /// <summary>
    /// Returns the first entry that differs from the given player; the counter only feeds the log.
    /// </summary>
    Player otherPlayer(Player player) {
        int i = 0;
		foreach (Player otherPlayer in players) {
            if (otherPlayer != player) {
                Debug.Log("Player " + i);
                return otherPlayer;
            }
            i++;
		}
        return players[0];
	}

    void StartPlayerTurn(Player player) {
        foreach (Player otherPlayer in players) {
            // Only the active player's table stays visible, and avatar score texts are cleared
            // until the next round screen.
            otherPlayer.scoreTableLayer.hidden = ! (otherPlayer == player); 
            otherPlayer.scoreTableLayer.setAvatarText(string.Empty);
        }
		Frame f = player.score.lastFrame;
        if (f != null) {
		    int frameIndex = f.frameNum;
		    // If the last frame is over and is not the final frame, the next frame is highlighted.
		    // The final frame stays highlighted until the game ends.
		    if (!f.isLastFrame && f.isFrameOver) {
			    // Example: a finished, non-final frame numbered 3 makes frame 4 the highlighted
			    // one.
			    frameIndex = f.frameNum+1;
		    }
		    player.scoreTableLayer.SetActiveFrame(frameIndex);
        }
		player.scoreTableLayer.PositionOnBottom();
        // A null last frame means the player has not thrown yet, so this is their first turn and
        // the flag is introduced.
        if (player.score.lastFrame == null) {
			playSound(clapping, 0.5f);
			ui.AnimateSpriteInOut(player.flag, 1, null);
        }
        player.script.StartTurn();
	}



    /// <summary>
    /// True only when every player's score reports a finished game; an empty list also yields true.
    /// </summary>
    bool IsGameDone() {
        foreach (Player player in players) {
            if (! player.score.isGameDone) {
                return false;
            }
        }
        return true;
    }
	IEnumerator onMoveOver(PlayerBase b) {
        float duration = 0.5f;
        Player p = playerFromScript(b);

		Debug.Log("On Move Over");
        float delay = 0.2f;
		// Scaled time, so a pause delays the scoring.
		yield return new WaitForSeconds(delay);

        // Reset camera
        cameraScript.setMoveCamFalse();
		cameraScript.repositionCam();

        // Get fallen pins
		int pinsDown = pinScript.deactivateAndCountFallenPins();
        GameScore score = p.score;
        ScoreTableLayer scoreTableLayer  = p.scoreTableLayer;

        // Create new score
        Throw t = score.newThrow(pinsDown);


        // Print Score
        scoreTableLayer.printScore(t, fonts);
        // Totals that depend on later throws, such as strike or spare bonuses, become known only
        // now; each one is printed once and then marked so it is not printed again.
        List<Frame> totalScoresCalculatedButNotShown = score.FramesWithTotalScoresCalculatedButNotShown();
        foreach (Frame f in totalScoresCalculatedButNotShown) {
            scoreTableLayer.printFrameScore(f.frameNum, score.totalScoreToFrame(f), fonts); 
            f.totalScoreDisplayed = true;
        }
        scoreTableLayer.SetActiveFrame(t.frameNum); 

        // Checked across all players, so the last throw of the match shows the thrower's total and
        // then hands over to OnGameDone.
        if (IsGameDone()) {
            ui.ShowScore(score.totalScore, duration, () => OnGameDone());
            yield break;
        }

		// Next Person's move
        Frame activeFrame = score.lastFrame;
		// A finished frame passes the turn; pins are reset at a frame change, or mid-frame when
		// all are down, as can happen with bonus balls in a final frame.
		bool isNewFrame = activeFrame.isFrameOver;

		if (isNewFrame || pinScript.isAllPinsDown) {
			pinScript.reactivatePins();
		}
		if (isNewFrame) {
			p = otherPlayer(p);
		}

        pinScript.setUpPins();
        
		// End
        MatchUI.OnFinishDelegate onFinish = () => {
            Player humanPlayer = players[0];
            if (isNewFrame && p == humanPlayer) {
                ui.ShowTotalScoresForPlayers(players, "Round: " + (p.score.lastFrame.frameNum + 2), "Touch To Start", () => StartPlayerTurn(p));
                if (players.Count > 1) {
                    Player otherPlayer_ = otherPlayer(p);
                    otherPlayer_.scoreTableLayer.setAvatarText(otherPlayer_.score.totalScoreSoFar.ToString());
                    p.scoreTableLayer.setAvatarText(p.score.totalScoreSoFar.ToString());
                }
            } else {
                StartPlayerTurn(p);
            }
        };
            
		// Spare is tested before strike; an ordinary frame-ending throw shows the frame score, or
		// the total if that player's game has just ended; a mid-frame throw continues at once.
		if (t.isSpare) {
			playSound(cheerMedium, 1); 
			ui.ShowMessage(ui.spare, duration, onFinish);
		} else if (t.isStrike) {
			playSound(cheerBig, 1); 
			ui.ShowMessage(ui.strike, duration, onFinish);
		} else if (isNewFrame) {
			playSound(clapping, 1); 
            if (score.isGameDone) {
                ui.ShowScore(score.totalScore, duration, onFinish);
            } else {
                ui.ShowScore(t.frameScore, duration, onFinish);
            }
		} else {
            onFinish();
		}
	}
	/// <summary>
	/// Skips silently when the clip or source is missing; the volume is set on the shared source
	/// before the one-shot plays.
	/// </summary>
	void playSound(AudioClip sound, float volume) {
		if (sound == null || singleShotSource == null) {
			return;
		}
		singleShotSource.volume = volume;
		singleShotSource.PlayOneShot(sound);
	}

	public void OnBallThrown(PlayerBase b) {
		cameraScript.followBall(b);
	}

	/// <summary>
	/// Runs as a coroutine so that onMoveOver can wait before scoring.
	/// </summary>
	public void OnBallThrowOver(PlayerBase b) {
		StartCoroutine(onMoveOver(b));
	}

    /// <summary>
    /// Uses strict greater-than, so a tie leaves players[0], the human, as the winner.
    /// </summary>
    Player WinnerPlayer() {
        Player winner = players[0];
        foreach (Player player in players) { 
            if (player.score.totalScore > winner.score.totalScore) {
                winner = player;
            }
        }
        return winner;
    }

    void OnGameDone() {
        // Set first, so a rate dialog completed from here on loads the next scene.
        isGameDone = true;
        Player winner = WinnerPlayer();
	    bool humanWon = winner == players[0];
        if (InitParameters.gameMode != GameMode.GameModePassToPlay) {
		    ui.ShowTotalScoresForPlayers (players, humanWon ? "You Win":"You Lose", "Touch To Continue", delegate() {
				OnGameWon();
				foreach (Player player in players) {
				    player.scoreTableLayer.hidden = true;
				}
	        });
        } else {
		    ui.ShowTotalScoresForPlayers (players, humanWon ? "Player1 wins!":"Player2 wins!", "Touch To Continue", delegate() {
				OnGameWon();
				foreach (Player player in players) {
				    player.scoreTableLayer.hidden = true;
				}
	        });
        }
        foreach (Player player in players) {
            player.scoreTableLayer.setAvatarText(player.score.totalScore.ToString());
        }

        PlayerSettings settings = PlayerSettings.instance;
        // Marking the tutorial as shown is one of the conditions canShowRate needs.
        settings.Model.shownTutorial = true;
        settings.Save();
	}

	/// <summary>
	/// Rating is offered only when the device is online, the app is unrated and the tutorial flag
	/// has been set.
	/// </summary>
	bool canShowRate() {
		return GGSupportMenu.instance.isNetworkConnected() && (PlayerSettings.instance.Model.playerRatedApp == false) && (PlayerSettings.instance.Model.shownTutorial == true);
	}

	/// <summary>
	/// Fires when the app returns from the background, so the rate layer can appear mid-match.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (!paused) {
			if (canShowRate()) {
				ui.showRateLayer();
			}
		}
	}

	void LoadNextLevel() {
        if (InitParameters.gameMode == GameMode.GameModeTournament) {
            Application.LoadLevel("TournamentScene");
        } else {
            Application.LoadLevel("MenuScene");
        }
	}

    void OnGameWonComplete() {
        if (canShowRate()) {
			ui.showRateLayer();
		} else {
            LoadNextLevel();
		}
    }

    /// <summary>
    /// Reads players[1], which Awake always creates. A tie counts as a human win, consistent with
    /// WinnerPlayer.
    /// </summary>
    void OnGameWon() {
        int humanScore = players[0].score.totalScore;
        int computerScore = players[1].score.totalScore;
        if (InitParameters.gameMode == GameMode.GameModeTournament) {
            TournamentController.instance.ReportHumanScore(humanScore, computerScore);
        } else if (InitParameters.gameMode == GameMode.GameModeLeague) {
            LeagueController.instance.ReportGameScore(humanScore, computerScore);
        }
        bool humanWon = humanScore >= computerScore;
        LeagueController leagueController = LeagueController.instance;
        PlayerSettings settings = PlayerSettings.instance;

        // Every non-league mode, including tournament and pass-to-play, increments the arcade
        // counter.
        if (InitParameters.gameMode == GameMode.GameModeLeague) {
            settings.Model.leagueGamesPlayed ++;
        } else {
            settings.Model.arcadeGamesPlayed ++;
        }
        settings.Save();
        // Computed but not read later in this method.
        int allGamesPlayedCount = settings.Model.leagueGamesPlayed + settings.Model.arcadeGamesPlayed;
        
        bool IsTournamentOver = InitParameters.gameMode == GameMode.GameModeLeague && leagueController.isLeagueOver();

        int scoreDelta = 0;
        int coinsDelta = 0;
        string rewardText = string.Empty;
        if (IsTournamentOver) {
            int rankReached = leagueController.RankForMember(leagueController.HumanPlayer());

            // The integer cast applies to the sum before the multiplication by 100. With 8
            // members, rank 0 gives 6*8/8+2 = 8, so 800; rank 7 gives 0.75+2, truncated to 2, so
            // 200.
            scoreDelta = (int)((6.0f * (leagueController.MemberCount() - rankReached))/leagueController.MemberCount() + 2) * 100;
            // Rank is zero-based, so 1 is added for display.
            rewardText = "Tournament Completed! Ranking: " + (rankReached + 1) + " Place";
            Analytics.instance.ReportLeagueFinish(rankReached, leagueController);
            coinsDelta = 1;
        }
        else if (humanWon && (InitParameters.gameMode != GameMode.GameModePassToPlay)) {
            // The difficulty's enum value sets the reward: value 2 gives 2*25+50 = 100, doubled to
            // 200 in league.
            scoreDelta = (int)InitParameters.difficulty * 25 + 50;          
            if (InitParameters.gameMode == GameMode.GameModeLeague) {
                scoreDelta *= 2;
            }
            rewardText = "You Won!";
            coinsDelta = 1;
            if (InitParameters.gameMode == GameMode.GameModeLeague && settings.Model.leagueGamesPlayed == 1) {
                coinsDelta = 2;
            }
        } else if (InitParameters.gameMode == GameMode.GameModeLeague && settings.Model.leagueGamesPlayed == 1) {
            scoreDelta = 100;
            rewardText = "First League Game Complete!";
            coinsDelta = 2;
        } else if (InitParameters.gameMode == GameMode.GameModeArcade && settings.Model.arcadeGamesPlayed == 1) {
            scoreDelta = 50;
            rewardText = "First Arcade Game Complete!";
            coinsDelta = 1;
        } else if (InitParameters.gameMode == GameMode.GameModePassToPlay) {
            Analytics.instance.PassAndPlayGameFinish();
            if (humanWon) {
                rewardText = "Player1 wins!";
            } else {
                rewardText = "Player2 wins!";
            }
            // Pass-to-play shows a result-only dialog with zero reward and returns before any
            // score is awarded.
            ui.ShowSccessDialog(rewardText, 0, 0, 0.0f, 0.0f, delegate () {
                OnGameWonComplete();
            });
            return;
        }

        // Rank and progress are read before the score is added so the dialog can animate from old
        // to new.
        if (scoreDelta > 0) {
            float oldProgress = settings.RankProgress();
            int   oldRank     = settings.Rank();

            float newProgress = 1;

            settings.Model.score += scoreDelta;
            settings.Model.coins += coinsDelta;
            settings.Save();

            // At max rank the bar is shown full from start to end; on a rank-up it fills to 1
            // rather than showing the new rank's partial progress.
            if (settings.isMaxRankReached()) {
                oldProgress = newProgress = 1;
            } else if (oldRank < settings.Rank()) {
                Analytics.instance.PlayerReachedNewRank();
                newProgress = 1;
            } else {
                newProgress = settings.RankProgress();
            }

            ui.ShowSccessDialog(rewardText, scoreDelta, coinsDelta, oldProgress, newProgress, delegate () {
                OnGameWonComplete();
            });

        } else {
            // With no reward there is no dialog, so this goes straight to rating or the next
            // scene.
            OnGameWonComplete();
        }
    }
}
