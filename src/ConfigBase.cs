/// <summary>
/// The game's settings for the services it links to: whether it asks for ratings, the store page
/// and the social page. The addresses are placeholders for the published game's own.
/// </summary>
public class ConfigBase : Singleton<ConfigBase>
{

	public static ConfigBase instance
	{
		get { return Instance; }
	}

	public virtual bool canUseRate
	{
		get { return true; }
	}

	public virtual string rateUrl
	{
		get { return "YOUR_STORE_RATE_URL"; }
	}

	public virtual string facebookPageUrl
	{
		get { return "YOUR_FACEBOOK_PAGE_URL"; }
	}
}
