using ProtoBuf;

namespace ProtoModels
{
	/// <summary>
	/// One member of the league: the player or a computer of a given difficulty.
	/// </summary>
	[ProtoContract]
	public class LeagueMemberModel
	{
		[ProtoMember(1)] public string name;
		[ProtoMember(2)] public int flag;
		[ProtoMember(3)] public bool isHuman;
		/// <summary>A PlayerInventory.Item value.</summary>
		[ProtoMember(4)] public int difficulty;
		[ProtoMember(5)] public int wins;
		[ProtoMember(6)] public int points;
		[ProtoMember(7)] public int prevRank;
	}
}
