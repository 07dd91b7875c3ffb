/*
 * Sends gameplay and lifecycle events to Flurry through a single component that persists across
 * scenes. Reading instance creates that component on first use, which triggers Awake to open a
 * session and subscribe to notification messages. Pause, resume and quit then end or reopen the
 * session. The public report and game methods each log one named event, some with string
 * parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Analytics : MonoBehaviour {
	private static Analytics instance_;
	private static GameObject instanceGameObject_;

	/// <summary>
	/// Lazily creates a GameObject kept across scene loads. AddComponent runs Awake at once, so the
	/// session starts on first access.
	/// </summary>
	public static Analytics instance {
		get {
			if ( instance_ == null ) {
				instanceGameObject_ = new GameObject( "Analytics" );
				DontDestroyOnLoad( instanceGameObject_ );

				instance_ = instanceGameObject_.AddComponent<Analytics>();
			}

			return instance_;
		}
	}

	public virtual string apiKey {
		get {
			return "YOUR_FLURRY_API_KEY";
		}
	}

	void Awake() {
		Debug.Log( "Flurry on start" );
		FlurryAgent.Instance.onStartSession( apiKey );
		// Passes Flurry a continue-session window of 30000 ms, that is 30 seconds.
		FlurryAgent.Instance.setContinueSessionMillis( 30000 );

		GGNotificationCenter.instance.onMessage += OnNotificationMessage;
	}

	void OnApplicationPause( bool pauseStatus ) {
		Debug.Log( "Flurry on pause " + pauseStatus );
		// false means the app is returning to the foreground, so a session is started; true means
		// it is going to the background, so the session is ended.
		if ( pauseStatus == false ) {
			FlurryAgent.Instance.onStartSession( apiKey );
		} else {
			FlurryAgent.Instance.onEndSession();
		}
	}

	void OnApplicationQuit() {
		Debug.Log( "Flurry on quit" );
		FlurryAgent.Instance.onEndSession();
	}

	public void ReportScreen( string screenName ) {
		FlurryAgent.Instance.logEvent( "Screen." + screenName );
	}

	public void PlayerReachedNewRank() {
		var playerSettings = PlayerSettings.instance;
		FlurryAgent.Instance.logEvent( "Player.NewRankReached", new Dictionary<string, string> {
			{ "rank",        playerSettings.Rank().ToString() },
			{ "gamesPlayed", playerSettings.TotalGamesPlayed().ToString() }
		} );
	}

	public void PassAndPlayGameStart() {
		FlurryAgent.Instance.logEvent( "PassAndPlay.Start" );
	}

	public void PassAndPlayGameFinish() {
		FlurryAgent.Instance.logEvent( "PassAndPlay.Finished" );
	}

	public void LeagueGameStart( LeagueController league ) {
		FlurryAgent.Instance.logEvent( "League.GameStart", new Dictionary<string, string> {
			{ "game", league.CurrentMatch().ToString() },
			{ "Days", league.DaysSinceLeagueStart().ToString() }
		} );
	}

	public void ReportLeagueFinish( int rank, LeagueController league ) {
		var playerSettings = PlayerSettings.instance;
		FlurryAgent.Instance.logEvent( "League.Finished", new Dictionary<string, string> {
			{ "rank",        rank.ToString() },
			{ "gamesPlayed", playerSettings.TotalGamesPlayed().ToString() },
			{ "DaysTookToComplete", league.DaysSinceLeagueStart().ToString() }
		} );
	}

	public void ReportMatchStart( string difficulty ) {
		// Logged under the same name that ReportScreen( "Game" ) would produce, with the
		// difficulty attached as a parameter.
		FlurryAgent.Instance.logEvent( "Screen.Game", new Dictionary<string, string> {
			{ "difficulty", difficulty },
		} );
	}

	public void OnNotificationMessage( string message ) {
		// Only the rate-success notification is logged; all other messages are ignored.
		if ( message == GGSupportMenu.RateSuccessNotification ) {
			FlurryAgent.Instance.logEvent( "Rate.Success" );
		}
	}

	public void OnRateDialogClosed( bool success ) {
		FlurryAgent.Instance.logEvent( "Rate.DialogClosed", new Dictionary<string, string> {
			{ "success",     success.ToString() }
		} );
	}

	#region Cross Promotion Reporting
	public void ReportAdClick( string campaign, string adLink ) {
		// Strips a fixed package prefix from the link so only the remaining id is sent. The
		// campaign name itself forms the event name, so campaign "x" gives the event "x-click".
		var id = adLink.Replace( "com.oblador.", string.Empty );
		var eventName = campaign + "-click";
		FlurryAgent.Instance.logEvent( eventName, new Dictionary<string, string> {
			{ "ad",     id } });
	}

	public void ReportAdShow( string campaign, string adLink ) {
		var id = adLink.Replace( "com.oblador.", string.Empty );
		var eventName = campaign + "-show";
		FlurryAgent.Instance.logEvent( eventName, new Dictionary<string, string> {
			{ "ad",     id } });
	}
	#endregion
}
