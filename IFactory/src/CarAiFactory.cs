/*
 * Resolves an ICarAiMethod by key: "Pro" builds a fresh ProCarAiBusiness, and every other key,
 * including null, returns null.
 */
using IBusiness;

namespace IFactory
{
	public class CarAiFactory
	{
		public static ICarAiMethod Create(string type)
		{
			ICarAiMethod iCarAiMethod = null;
			if (type == "Pro")
			{
				iCarAiMethod = new IBusinessHandle.ProBusiness.ProCarAiBusiness();
			}
			return iCarAiMethod;
		}
	}
}
