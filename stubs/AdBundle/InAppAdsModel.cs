// Stand-in for the cross-promotion service's data: the ads of a bundle.
using System.Collections.Generic;

namespace ProtoModels
{
	public class InAppAdsModel
	{
		public List<AdConfigModel> adConfig = new List<AdConfigModel>();
	}
}
