// Stand-in for the cross-promotion service's data: one ad of the bundle.
namespace ProtoModels
{
	public class AdConfigModel
	{
		public string campaign;
		public string iconImage;
		/// <summary>Empty for none.</summary>
		public string badgeImage;
		public int groupIndex;
		public float weight;
		public string appLink;
	}
}
