/*
 * Selects the IMyGroupMethod implementation: key "Pro" creates ProMyGroupBusiness, and any other
 * key leaves the result null for the caller to handle.
 */
using IBusiness;

namespace IFactory
{
	public class MyGroupFactory
	{
		public static IMyGroupMethod Create(string type)
		{
			IMyGroupMethod iMyGroupMethod = null;
			if (type == "Pro")
			{
				iMyGroupMethod = new IBusinessHandle.ProBusiness.ProMyGroupBusiness();
			}
			return iMyGroupMethod;
		}
	}
}
