/*
 * Builds the IMsgAlarmMethod for a key; "Pro" yields a new ProMsgAlarmBusiness, while "pro", empty
 * or null keys yield null.
 */
using IBusiness;

namespace IFactory
{
	public class MsgAlarmFactory
	{
		public static IMsgAlarmMethod Create(string type)
		{
			IMsgAlarmMethod iMsgAlarmMethod = null;
			if (type == "Pro")
			{
				iMsgAlarmMethod = new IBusinessHandle.ProBusiness.ProMsgAlarmBusiness();
			}
			return iMsgAlarmMethod;
		}
	}
}
