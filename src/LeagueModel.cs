using System.Collections.Generic;
using ProtoBuf;

namespace ProtoModels
{
	/// <summary>
	/// A saved league: the player first, then the computers in the order the player meets them.
	/// </summary>
	[ProtoContract]
	public class LeagueModel
	{
		[ProtoMember(1)] public List<LeagueMemberModel> members = new List<LeagueMemberModel>();
		/// <summary>Matches started so far.</summary>
		[ProtoMember(2)] public int round;
		/// <summary>UTC ticks.</summary>
		[ProtoMember(3)] public long startTicks;
		[ProtoMember(4)] public long nextMatchTicks;
		/// <summary>The player's last match counts as lost until its scores are reported.</summary>
		[ProtoMember(5)] public bool scoreOutstanding;
	}
}
