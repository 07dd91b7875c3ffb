using System;
using System.Collections.Generic;
using System.Linq;
using ProtoModels;

/// <summary>
/// A season of seven rounds: in each the player meets the next computer while the other six play
/// each other. A round's match opens one hour after the last one started. Saved in league.dat.
/// </summary>
public class LeagueController : Singleton<LeagueController>
{
	private const string Filename = "league.dat";
	private const int Rounds = 7;

	private static readonly string[] computerNames = new string[]
	{
		"Mike", "Anna", "Carlos", "Yuki", "Hans", "Olga", "Pierre", "Sven", "Maria", "Jack"
	};

	/// <summary>
	/// The computers in the order the player meets them.
	/// </summary>
	private static readonly PlayerInventory.Item[] computerDifficulties = new PlayerInventory.Item[]
	{
		PlayerInventory.Item.EasyModeItem, PlayerInventory.Item.EasyModeItem,
		PlayerInventory.Item.MediumModeItem, PlayerInventory.Item.MediumModeItem, PlayerInventory.Item.MediumModeItem,
		PlayerInventory.Item.HardModeItem, PlayerInventory.Item.HardModeItem
	};


	private LeagueModel model;

	public static LeagueController instance
	{
		get { return Instance; }
	}

	public LeagueController()
	{
		model = ProtoStorage.Load<LeagueModel>(Filename);
	}

	private static long Now
	{
		get { return DateTime.UtcNow.Ticks; }
	}

	public void CreateLeagueWithFlag(int flag)
	{
		model = new LeagueModel();
		model.startTicks = model.nextMatchTicks = Now;
		model.members.Add(new LeagueMemberModel { name = "You", flag = flag, isHuman = true });

		List<int> flags = GameConstants.Instance.OtherFlagsInRandomOrder(flag);
		List<string> names = computerNames.OrderBy(n => UnityEngine.Random.Range(0f, 1f)).ToList();
		for (int i = 0; i < computerDifficulties.Length; i++)
		{
			model.members.Add(new LeagueMemberModel { name = names[i], flag = flags[i], difficulty = (int)computerDifficulties[i] });
		}

		foreach (LeagueMemberModel member in model.members)
		{
			member.prevRank = RankForMember(member);
		}
		Save();
	}

	private void Save()
	{
		ProtoStorage.Save(Filename, model);
	}

	public LeagueMemberModel HumanPlayer()
	{
		return model.members[0];
	}

	/// <summary>
	/// In round r the player meets the r-th computer.
	/// </summary>
	public LeagueMemberModel NextOpponent()
	{
		return model.members[model.round + 1];
	}

	/// <summary>
	/// Starts the player's match: the ranks so far are kept for the arrows, the other members play
	/// their round, and the player's match counts as lost until ReportGameScore.
	/// </summary>
	public void AdvanceToNextRound()
	{
		foreach (LeagueMemberModel member in model.members)
		{
			member.prevRank = RankForMember(member);
		}

		// Round-robin: the player meets computer r + 1, and the six others pair up so that every
		// pair meets once in the seven rounds.
		int round = model.round;
		for (int k = 1; k <= 3; k++)
		{
			LeagueMemberModel a = model.members[1 + (round + k) % Rounds];
			LeagueMemberModel b = model.members[1 + (round - k + Rounds) % Rounds];
			Play(a, b, ComputerScore(a), ComputerScore(b));
		}

		NextOpponent().wins++;
		model.scoreOutstanding = true;
		model.round++;
		model.nextMatchTicks = Now + TimeSpan.FromHours(1).Ticks;
		Save();
	}

	/// <summary>
	/// Replaces the provisional loss of the player's last match with its scores; a tie is the
	/// player's win.
	/// </summary>
	public void ReportGameScore(int humanScore, int computerScore)
	{
		if (model == null || !model.scoreOutstanding)
		{
			return;
		}
		LeagueMemberModel opponent = model.members[model.round];
		opponent.wins--;
		Play(HumanPlayer(), opponent, humanScore, computerScore);
		model.scoreOutstanding = false;
		Save();
	}

	private static void Play(LeagueMemberModel a, LeagueMemberModel b, int scoreA, int scoreB)
	{
		a.points += scoreA;
		b.points += scoreB;
		if (scoreA >= scoreB)
		{
			a.wins++;
		}
		else
		{
			b.wins++;
		}
	}

	private static int ComputerScore(LeagueMemberModel member)
	{
		switch ((PlayerInventory.Item)member.difficulty)
		{
		case PlayerInventory.Item.HardModeItem:
			return UnityEngine.Random.Range(150, 241);
		case PlayerInventory.Item.MediumModeItem:
			return UnityEngine.Random.Range(110, 191);
		default:
			return UnityEngine.Random.Range(80, 151);
		}
	}

	/// <summary>
	/// Most wins first, then most points; members level on both keep their order.
	/// </summary>
	public List<LeagueMemberModel> CreateListSortedByRank()
	{
		return model.members.OrderByDescending(m => m.wins).ThenByDescending(m => m.points).ToList();
	}

	public int RankForMember(LeagueMemberModel member)
	{
		return CreateListSortedByRank().IndexOf(member);
	}

	public int MemberCount()
	{
		return model.members.Count;
	}

	public int MatchesRemaining()
	{
		return Rounds - model.round;
	}

	public bool isLeagueInProgress()
	{
		return model != null;
	}

	public bool isLeagueOver()
	{
		return model != null && model.round >= Rounds;
	}

	public bool isNextMatchActive()
	{
		return model != null && !isLeagueOver() && Now >= model.nextMatchTicks;
	}

	public TimeSpan TimeTillNextMatchActive()
	{
		return new TimeSpan(Math.Max(0, model.nextMatchTicks - Now));
	}

	public void ResetLeague()
	{
		model = null;
		ProtoStorage.Delete(Filename);
	}

	/// <summary>
	/// The number of the match last started.
	/// </summary>
	public int CurrentMatch()
	{
		return model.round;
	}

	public int DaysSinceLeagueStart()
	{
		return new TimeSpan(Now - model.startTicks).Days;
	}
}
