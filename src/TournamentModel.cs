using System.Collections.Generic;
using ProtoBuf;

namespace ProtoModels
{
	/// <summary>
	/// The tournament being played and the medals of each tournament type.
	/// </summary>
	[ProtoContract]
	public class TournamentModel
	{
		[ProtoMember(1)] public int type;
		[ProtoMember(2)] public int playerFlag;
		/// <summary>The quarter-final's opponent first.</summary>
		[ProtoMember(3)] public List<int> opponentFlags = new List<int>();
		/// <summary>Matches won so far.</summary>
		[ProtoMember(4)] public int round;
		[ProtoMember(5)] public bool isOver;
		/// <summary>A TournamentController.Medal value.</summary>
		[ProtoMember(6)] public int medal;
		[ProtoMember(7)] public List<ScoreDAO> scores = new List<ScoreDAO>();
	}
}
