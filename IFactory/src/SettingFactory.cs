/*
 * Provides an ISettingMethod for a type key; exactly "Pro" creates ProSettingBusiness, and
 * anything else returns null without throwing.
 */
using IBusiness;

namespace IFactory
{
	public class SettingFactory
	{
		public static ISettingMethod Create(string type)
		{
			ISettingMethod iSettingMethod = null;
			if (type == "Pro")
			{
				iSettingMethod = new IBusinessHandle.ProBusiness.ProSettingBusiness();
			}
			return iSettingMethod;
		}
	}
}
