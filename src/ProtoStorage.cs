using System.IO;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Saved models: protobuf files in Application.persistentDataPath.
/// </summary>
public static class ProtoStorage
{
	private static string PathFor(string filename)
	{
		return Path.Combine(Application.persistentDataPath, filename);
	}

	/// <summary>
	/// The saved model, or null when there is no file.
	/// </summary>
	public static T Load<T>(string filename) where T : class
	{
		string path = PathFor(filename);
		if (!File.Exists(path))
		{
			return null;
		}
		using (FileStream file = File.OpenRead(path))
		{
			return Serializer.Deserialize<T>(file);
		}
	}

	public static void Save<T>(string filename, T model)
	{
		using (FileStream file = File.Create(PathFor(filename)))
		{
			Serializer.Serialize(file, model);
		}
	}

	public static void Delete(string filename)
	{
		File.Delete(PathFor(filename));
	}
}
