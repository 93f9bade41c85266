/*
 * Resolves IMainMethod by key: "Pro" gives a new ProMainBusiness instance each call, and other
 * keys give null.
 */
using IBusiness;

namespace IFactory
{
	public class MainFactory
	{
		public static IMainMethod Create(string type)
		{
			IMainMethod iMainMethod = null;
			if (type == "Pro")
			{
				iMainMethod = new IBusinessHandle.ProBusiness.ProMainBusiness();
			}
			return iMainMethod;
		}
	}
}
