/// <summary>
/// One instance of T, made with new T() on first use.
/// </summary>
public class Singleton<T> where T : new()
{
	private static T instance_;
	private static bool made;

	public static T Instance
	{
		get
		{
			if (!made)
			{
				instance_ = new T();
				made = true;
			}
			return instance_;
		}
	}
}
