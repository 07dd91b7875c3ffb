using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Values shared by the menus and the match: the country flags, in the sprites atlas.
/// </summary>
public class GameConstants : Singleton<GameConstants>
{
	public readonly string[] FlagsFilenames = new string[]
	{
		"flag-usa.png", "flag-uk.png", "flag-germany.png", "flag-france.png",
		"flag-italy.png", "flag-spain.png", "flag-brazil.png", "flag-japan.png",
		"flag-canada.png", "flag-australia.png", "flag-russia.png", "flag-sweden.png"
	};

	public string FlagFilename(int index)
	{
		return FlagsFilenames[index];
	}

	/// <summary>
	/// Every flag but the player's, shuffled: the computer opponents' flags.
	/// </summary>
	public List<int> OtherFlagsInRandomOrder(int playerFlag)
	{
		return Enumerable.Range(0, FlagsFilenames.Length).Where(f => f != playerFlag).OrderBy(f => UnityEngine.Random.Range(0f, 1f)).ToList();
	}
}
