/// <summary>
/// Passes named messages from one part of the game to whoever listens.
/// </summary>
public class GGNotificationCenter : Singleton<GGNotificationCenter>
{
	public delegate void OnMessage(string message);

	public event OnMessage onMessage;


	public static GGNotificationCenter instance
	{
		get { return Instance; }
	}

	public void PostMessage(string message)
	{
		if (onMessage != null)
		{
			onMessage(message);
		}
	}
}
