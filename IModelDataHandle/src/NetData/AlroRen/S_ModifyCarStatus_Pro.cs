/*
 * Car status change call that has an identifier and an address but no response fields.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_ModifyCarStatus_Pro : NetDataBase
    {
        public static string _ID = "modifyCarStatus";
        public static string _URL = _proURLs + "/car/modifyCarStatus";
    }
}
