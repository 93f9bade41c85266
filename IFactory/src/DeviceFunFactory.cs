/*
 * Returns a new ProDeviceFunBusiness as IDeviceFunMethod when the key equals "Pro" by ordinal
 * comparison, and null otherwise, so callers must check.
 */
using IBusiness;

namespace IFactory
{
	public class DeviceFunFactory
	{
		public static IDeviceFunMethod Create(string type)
		{
			IDeviceFunMethod iDeviceFunMethod = null;
			if (type == "Pro")
			{
				iDeviceFunMethod = new IBusinessHandle.ProBusiness.ProDeviceFunBusiness();
			}
			return iDeviceFunMethod;
		}
	}
}
