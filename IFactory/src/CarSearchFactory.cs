/*
 * Builds an ICarSearchMethod from a type key; only the exact, case-sensitive "Pro" gets
 * ProCarSearchBusiness, and other keys return null.
 */
using IBusiness;

namespace IFactory
{
	public class CarSearchFactory
	{
		public static ICarSearchMethod Create(string type)
		{
			ICarSearchMethod iCarSearchMethod = null;
			if (type == "Pro")
			{
				iCarSearchMethod = new IBusinessHandle.ProBusiness.ProCarSearchBusiness();
			}
			return iCarSearchMethod;
		}
	}
}
