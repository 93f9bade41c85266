/*
 * Names a log data type with a fixed ID and a URL read from app settings.
 */
using DrareTra.Helpers;
using DrareTra.TalleViaLog;

namespace DrareTra
{
    public class S_PeltaroPCMsg : TalleViaLogNetDataBase
    {
        public static string _ID = "S_PeltaroPCMsg";
        public static string _URL = ConfigHelper.GetAppSetting("PeltaroPCMsgURL");

    }
}
