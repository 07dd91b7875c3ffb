using UnityEngine;

/// <summary>
/// One behaviour of type T, on a GameObject of its own that is made on first use and kept across
/// scene loads.
/// </summary>
public class BehaviourSingleton<T> where T : MonoBehaviour, new()
{
	private static T instance_;

	public static T instance
	{
		get
		{
			if (instance_ == null)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				Object.DontDestroyOnLoad(holder);
				instance_ = holder.AddComponent<T>();
			}
			return instance_;
		}
	}

	public static T Instance
	{
		get { return instance; }
	}
}
