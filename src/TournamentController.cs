using System.Linq;
using ProtoModels;

/// <summary>
/// Knock-out tournaments against three computers in turn: quarter-final, semi-final and final. A
/// win, or a tie, goes on; the third win is gold; a loss ends it with silver in the final, bronze
/// in the semi-final and nothing in the quarter-final. Saved in tournament.dat.
/// </summary>
public class TournamentController : Singleton<TournamentController>
{
	public enum Tournaments
	{
		Amateur,
		Pro,
		Masters
	}

	public enum Medal
	{
		None,
		Gold,
		Silver,
		Bronze
	}

	private const string Filename = "tournament.dat";
	private const int Rounds = 3;

	private static readonly string[] tokenFilenames = new string[] { "amateur-token.png", "pro-token.png", "masters-token.png" };

	/// <summary>
	/// The computers' difficulty in each tournament.
	/// </summary>
	private static readonly PlayerInventory.Item[] difficulties = new PlayerInventory.Item[]
	{
		PlayerInventory.Item.EasyModeItem, PlayerInventory.Item.MediumModeItem, PlayerInventory.Item.HardModeItem
	};


	private TournamentModel model;

	public static TournamentController instance
	{
		get { return Instance; }
	}

	public TournamentController()
	{
		model = ProtoStorage.Load<TournamentModel>(Filename) ?? new TournamentModel();
		while (model.scores.Count < tokenFilenames.Length)
		{
			model.scores.Add(new ScoreDAO());
		}
	}

	public static string TokenFilenameForTournament(Tournaments tournament)
	{
		return tokenFilenames[(int)tournament];
	}

	public string TokenFilenameForCurrentTournament()
	{
		return tokenFilenames[model.type];
	}

	public void CreateTournament(int tournamentType, int playerFlag)
	{
		model.type = tournamentType;
		model.playerFlag = playerFlag;
		model.opponentFlags = GameConstants.Instance.OtherFlagsInRandomOrder(playerFlag).Take(Rounds).ToList();
		model.round = 0;
		model.isOver = false;
		model.medal = (int)Medal.None;
		Save();
	}

	private void Save()
	{
		ProtoStorage.Save(Filename, model);
	}

	public void ReportHumanScore(int humanScore, int computerScore)
	{
		if (model.isOver)
		{
			return;
		}

		ScoreDAO score = model.scores[model.type];
		if (humanScore >= computerScore)
		{
			model.round++;
			if (model.round == Rounds)
			{
				model.isOver = true;
				model.medal = (int)Medal.Gold;
				score.gold++;
			}
		}
		else
		{
			model.isOver = true;
			if (model.round == Rounds - 1)
			{
				model.medal = (int)Medal.Silver;
				score.silver++;
			}
			else if (model.round == Rounds - 2)
			{
				model.medal = (int)Medal.Bronze;
				score.bronze++;
			}
		}
		Save();
	}

	public ScoreDAO scoreForTournament(int tournamentType)
	{
		return model.scores[tournamentType];
	}

	public int CurrentTournament()
	{
		return model.type;
	}

	public PlayerInventory.Item Difficulty()
	{
		return difficulties[model.type];
	}

	public int PlayerFlag()
	{
		return model.playerFlag;
	}

	public int OpponentFlag()
	{
		return model.opponentFlags[model.round];
	}

	/// <summary>
	/// Matches won so far: 0 in the quarter-final, 2 in the final.
	/// </summary>
	public int CurrentRound()
	{
		return model.round;
	}

	public bool isTournamentOver()
	{
		return model.isOver;
	}

	public Medal MedalWon()
	{
		return (Medal)model.medal;
	}
}
