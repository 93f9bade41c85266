/*
 * Add-car call on the _aiproURLs base with no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AddCarInfo : NetDataBase
    {
        public static string _ID = "addCarInfo";
        public static string _URL = _aiproURLs + "/car/addCarInfo";
    }
}
