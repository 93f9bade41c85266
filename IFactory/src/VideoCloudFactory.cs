/*
 * Resolves IVideoCloudMethod from a type key; only an exact ordinal match on "Pro" builds
 * ProVideoCloudBusiness, and otherwise the method returns null.
 */
using IBusiness;

namespace IFactory
{
	public class VideoCloudFactory
	{
		public static IVideoCloudMethod Create(string type)
		{
			IVideoCloudMethod iVideoCloudMethod = null;
			if (type == "Pro")
			{
				iVideoCloudMethod = new IBusinessHandle.ProBusiness.ProVideoCloudBusiness();
			}
			return iVideoCloudMethod;
		}
	}
}
