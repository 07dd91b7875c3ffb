/*
 * Protobuf contract for the player's saved state, which PlayerSettings reads from and writes to
 * player.dat; the saved bytes identify each field by its ProtoMember number.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoModels
{
	/// <summary>
	/// The player's saved progress, flags and owned tournaments.
	/// </summary>
	[ProtoContract]
	public class PlayerModel
	{
		[ProtoMember(1)] public int score;
		[ProtoMember(2)] public int coins;
		[ProtoMember(3)] public bool shownTutorial;
		[ProtoMember(4)] public bool playerRatedApp;
		[ProtoMember(5)] public bool shownMainMenuTutorial;
		[ProtoMember(6)] public bool playerLikedFacebookPage;
		[ProtoMember(7)] public int leagueGamesPlayed;
		[ProtoMember(8)] public int arcadeGamesPlayed;
		/// <summary>
		/// Starts as an empty list, so a new model can take a tournament at once.
		/// </summary>
		[ProtoMember(9)] public List<int> ownedTournaments = new List<int>();
	}
}
