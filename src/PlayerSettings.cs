using ProtoModels;

/// <summary>
/// The player's progress, read from player.dat on first use and written by Save. The rank follows
/// the score.
/// </summary>
public class PlayerSettings : Singleton<PlayerSettings>
{
	private const string Filename = "player.dat";

	private static readonly int[] rankScores = new int[] { 0, 250, 750, 1500, 2500, 4000, 6000, 9000 };
	private static readonly string[] rankNames = new string[] { "Rookie", "Amateur", "Club Player", "Semi-Pro", "Pro", "Champion", "Master", "Legend" };


	public static PlayerSettings instance
	{
		get { return Instance; }
	}

	public PlayerSettings()
	{
		Model = ProtoStorage.Load<PlayerModel>(Filename) ?? new PlayerModel();
	}

	public PlayerModel Model { get; private set; }

	public void Save()
	{
		ProtoStorage.Save(Filename, Model);
	}

	/// <summary>
	/// Zero-based: the last rank whose score the player has reached.
	/// </summary>
	public int Rank()
	{
		int rank = 0;
		while (rank + 1 < rankScores.Length && Model.score >= rankScores[rank + 1])
		{
			rank++;
		}
		return rank;
	}

	/// <summary>
	/// The share of the way from this rank's score to the next one's; 1 at the last rank.
	/// </summary>
	public float RankProgress()
	{
		int rank = Rank();
		if (isMaxRankReached())
		{
			return 1;
		}
		return (float)(Model.score - rankScores[rank]) / (rankScores[rank + 1] - rankScores[rank]);
	}

	public string NameForRank(int rank)
	{
		return rankNames[rank];
	}

	public bool isMaxRankReached()
	{
		return Rank() == rankScores.Length - 1;
	}

	public int TotalGamesPlayed()
	{
		return Model.leagueGamesPlayed + Model.arcadeGamesPlayed;
	}
}
