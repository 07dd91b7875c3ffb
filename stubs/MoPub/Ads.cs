// Stand-in for the banner ad service's client: each call prints one line `ads: …` on standard
// output instead of showing a banner.
using System;

public enum MoPubAdPlacement
{
	TopLeft,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight
}

public class Ads
{
	static Ads instance_;

	public static Ads instance { get { return instance_ ?? (instance_ = new Ads()); } }

	public void createBanner(string adUnitId, MoPubAdPlacement placement)
	{
		Console.WriteLine("ads: createBanner " + adUnitId + " " + placement);
	}

	public void hideBanner(bool shouldHide)
	{
		Console.WriteLine(shouldHide ? "ads: hideBanner" : "ads: showBanner");
	}
}
