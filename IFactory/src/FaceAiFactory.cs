/*
 * Picks the IFaceAiMethod implementation for a key: "Pro" creates a new ProFaceAiBusiness on each
 * call, and any other key gives null.
 */
using IBusiness;

namespace IFactory
{
	public class FaceAiFactory
	{
		public static IFaceAiMethod Create(string type)
		{
			IFaceAiMethod iFaceAiMethod = null;
			if (type == "Pro")
			{
				iFaceAiMethod = new IBusinessHandle.ProBusiness.ProFaceAiBusiness();
			}
			return iFaceAiMethod;
		}
	}
}
