using UnityEngine;

/// <summary>
/// The game's links to the outside: the network state and the social page, whose first like
/// while online is rewarded with two coins.
/// </summary>
public class GGSupportMenu : Singleton<GGSupportMenu>
{
	public const string RateSuccessNotification = "GGSupportMenu.RateSuccess";

	private const int LikeRewardCoins = 2;


	public static GGSupportMenu instance
	{
		get { return Instance; }
	}

	public bool isNetworkConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void showFacebookLike()
	{
		Application.OpenURL(ConfigBase.instance.facebookPageUrl);

		PlayerSettings settings = PlayerSettings.instance;
		if (isNetworkConnected() && !settings.Model.playerLikedFacebookPage)
		{
			settings.Model.playerLikedFacebookPage = true;
			settings.Model.coins += LikeRewardCoins;
			settings.Save();
		}
	}
}
