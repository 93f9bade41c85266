/*
 * Creates the IUpdaterMethod for a key: "Pro" gives a new ProUpdaterBusiness per call, and
 * unmatched keys, including null, give null.
 */
using IBusiness;

namespace IFactory
{
	public class UpdaterFactory
	{
		public static IUpdaterMethod Create(string type)
		{
			IUpdaterMethod iUpdaterMethod = null;
			if (type == "Pro")
			{
				iUpdaterMethod = new IBusinessHandle.ProBusiness.ProUpdaterBusiness();
			}
			return iUpdaterMethod;
		}
	}
}
