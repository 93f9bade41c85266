/*
 * Detail of one car record as flat string fields: ID, userName, remark, carNum and type.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarDetail : NetDataBase
    {
        public static string _ID = "getCarDetail";
        public static string _URL = _aiproURLs + "/car/getCarDetail";
        public string ID;
        public string userName;
        public string remark;
        public string carNum;
        public string type;
    }
}
