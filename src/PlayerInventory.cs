/// <summary>
/// What the player owns: the match difficulties and the tournaments bought with coins. The
/// owned tournaments are saved with the player.
/// </summary>
public class PlayerInventory : Singleton<PlayerInventory>
{
	public enum Item
	{
		EasyModeItem,
		MediumModeItem,
		HardModeItem
	}

	private static readonly int[] tournamentPrices = new int[] { 0, 5, 10 };
	private static readonly string[] tournamentNames = new string[] { "Amateur Cup", "Pro Cup", "Masters Cup" };


	public static PlayerInventory instance
	{
		get { return Instance; }
	}

	/// <summary>
	/// A free tournament is owned from the start.
	/// </summary>
	public bool isTournamentOwned(int tournamentType)
	{
		return priceForTournament(tournamentType) == 0 || PlayerSettings.instance.Model.ownedTournaments.Contains(tournamentType);
	}

	public int priceForTournament(int tournamentType)
	{
		return tournamentPrices[tournamentType];
	}

	public string tournamentName(int tournamentType)
	{
		return tournamentNames[tournamentType];
	}

	/// <summary>
	/// Records the tournament as owned; the coins are taken, and the player saved, by the buyer.
	/// </summary>
	public void buyTournament(int tournamentType)
	{
		if (!isTournamentOwned(tournamentType))
		{
			PlayerSettings.instance.Model.ownedTournaments.Add(tournamentType);
		}
	}

	/// <summary>
	/// True while some tournament not yet owned costs no more than the player's coins.
	/// </summary>
	public bool canPlayerBuyTournament()
	{
		for (int type = 0; type < tournamentPrices.Length; type++)
		{
			if (!isTournamentOwned(type) && priceForTournament(type) <= PlayerSettings.instance.Model.coins)
			{
				return true;
			}
		}
		return false;
	}
}
