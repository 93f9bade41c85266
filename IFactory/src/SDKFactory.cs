/*
 * Maps a key to an ISDKMethod: "Pro" returns a fresh ProSDKBusiness, and other keys return null.
 */
using IBusiness;

namespace IFactory
{
	public class SDKFactory
	{
		public static ISDKMethod Create(string type)
		{
			ISDKMethod iSDKMethod = null;
			if (type == "Pro")
			{
				iSDKMethod = new IBusinessHandle.ProBusiness.ProSDKBusiness();
			}
			return iSDKMethod;
		}
	}
}
