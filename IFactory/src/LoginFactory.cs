/*
 * Creates the ILoginMethod; only "Pro" passes both checks and yields ProLoginBusiness, so "Pub"
 * and unknown keys return null.
 */
using IBusiness;

namespace IFactory
{
	public class LoginFactory
	{
		public static ILoginMethod Create(string type)
		{
			ILoginMethod result = null;
			if (type != "Pub" && type == "Pro")
			{
				result = new IBusinessHandle.ProBusiness.ProLoginBusiness();
			}
			return result;
		}
	}
}
