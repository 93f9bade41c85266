/*
 * Returns a new ProMapBusiness as IMapMethod for the case-sensitive key "Pro", and null for every
 * other key.
 */
using IBusiness;

namespace IFactory
{
	public class MapFactory
	{
		public static IMapMethod Create(string type)
		{
			IMapMethod iMapMethod = null;
			if (type == "Pro")
			{
				iMapMethod = new IBusinessHandle.ProBusiness.ProMapBusiness();
			}
			return iMapMethod;
		}
	}
}
