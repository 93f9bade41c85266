/*
 * Car deletion call on _aiproURLs, declaring no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_DeleteCar : NetDataBase
    {
        public static string _ID = "deleteCar";
        public static string _URL = _aiproURLs + "/car/deleteCar";
    }
}
