using ProtoBuf;

namespace ProtoModels
{
	/// <summary>
	/// The medals won in one tournament.
	/// </summary>
	[ProtoContract]
	public class ScoreDAO
	{
		[ProtoMember(1)] public int gold;
		[ProtoMember(2)] public int silver;
		[ProtoMember(3)] public int bronze;
	}
}
