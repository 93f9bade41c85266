/*
 * Reply model for saving the device tree display mode. It has no data field, only the static
 * command id and endpoint.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 保存设备树的显示方式配置（displayMethod, industryMethod）
    /// </summary>
    public class S_UpdateRegionConfiguration : NetDataBase
    {
        public S_UpdateRegionConfiguration()
        {

        }
        //cmd id
        public static string _ID = "updateRegionConfiguration";
        public static string _URL = _proURLs + "/region/updateRegionConfiguration";
    }
}
