/*
 * Command id and endpoint for exporting the device filter result; the reply adds no payload
 * fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 导出设备筛选结果应答
    /// </summary>
    public class S_DeviceFilterExport : NetDataBase
    {
        //cmd id
        public static string _ID = "deviceFilterExport";
        public static string _URL = _proURLs + "/deviceFilter/export";
    }
}
