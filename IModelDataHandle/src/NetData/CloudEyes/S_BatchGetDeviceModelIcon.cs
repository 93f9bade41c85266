namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 按设备码批量获取设备型号图标; data 为 设备码 → 图标地址 的json对象
    /// </summary>
    public class S_BatchGetDeviceModelIcon : NetDataBase
    {
        public object data;

        public S_BatchGetDeviceModelIcon()
        {

        }
        //cmd id
        public static string _ID = "batchGetDeviceModelIcon";
        public static string _URL = _proURLs + "/device/batchGetDeviceModelIcon";
    }
}
