/*
 * Holds the getUserRegister reply: a result string, the phone, and a nullable role that stays null
 * when not set.
 */
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetUserRegister : NetDataBase
    {
        public S_GetUserRegister()
        {
        }
        //cmd id
        public static String _ID = "getUserRegister";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/user/getUserRegister";

        public String result;
        public string phone;
        public int? role;
    }
}
