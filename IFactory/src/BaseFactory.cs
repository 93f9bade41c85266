/*
 * Maps a type key to an IBaseMethod: only "Pro" yields a new ProBaseBusiness, and anything else
 * yields null.
 */
using IBusiness;

namespace IFactory
{
	public class BaseFactory
	{
		public static IBaseMethod Create(string type)
		{
			IBaseMethod iBaseMethod = null;
			if (type == "Pro")
			{
				iBaseMethod = new IBusinessHandle.ProBusiness.ProBaseBusiness();
			}
			return iBaseMethod;
		}
	}
}
