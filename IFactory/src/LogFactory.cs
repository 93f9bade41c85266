/*
 * Supplies an ILogMethod: a new ProLogBusiness for the key "Pro", and null for any other key or
 * null input.
 */
using IBusiness;

namespace IFactory
{
	public class LogFactory
	{
		public static ILogMethod Create(string type)
		{
			ILogMethod iLogMethod = null;
			if (type == "Pro")
			{
				iLogMethod = new IBusinessHandle.ProBusiness.ProLogBusiness();
			}
			return iLogMethod;
		}
	}
}
