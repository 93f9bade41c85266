/*
 * Holds device totals from getUserDeviceCount: data is a UserDeviceCountRespDto with the total and
 * online device counts as longs, and updateTime kept as a string.
 */
namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    public class S_GetUserDeviceCount : NetDataBase
    {
        public UserDeviceCountRespDto data;

        public S_GetUserDeviceCount()
        {

        }
        //cmd id
        public static string _ID =  "getUserDeviceCount";
        public static string _URL = _proURLs + "/device/getUserDeviceCount";

    }

    public class UserDeviceCountRespDto
    {
        public long deviceCount;
        public long onlineCount;
        public string updateTime;
    }
}
