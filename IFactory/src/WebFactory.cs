/*
 * Maps a type key to an IWebMethod: "Pro" yields a new ProWebBusiness, and anything else yields
 * null.
 */
using IBusiness;

namespace IFactory
{
	public class WebFactory
	{
		public static IWebMethod Create(string type)
		{
			IWebMethod iWebMethod = null;
			if (type == "Pro")
			{
				iWebMethod = new IBusinessHandle.ProBusiness.ProWebBusiness();
			}
			return iWebMethod;
		}
	}
}
