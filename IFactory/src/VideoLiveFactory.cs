/*
 * Returns IVideoLiveMethod for a key: "Pro" instantiates a new ProVideoLiveBusiness, and any other
 * value falls through to return null.
 */
using IBusiness;

namespace IFactory
{
	public class VideoLiveFactory
	{
		public static IVideoLiveMethod Create(string type)
		{
			IVideoLiveMethod iVideoLiveMethod = null;
			if (type == "Pro")
			{
				iVideoLiveMethod = new IBusinessHandle.ProBusiness.ProVideoLiveBusiness();
			}
			return iVideoLiveMethod;
		}
	}
}
