/*
 * Command id and endpoint for switching message push for every device of a region; the reply
 * carries no fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 打开或关闭一个区域下所有设备的消息推送开关
    /// </summary>
    public class S_UpdateRegionAllDeviceSwitch : NetDataBase
    {
        public S_UpdateRegionAllDeviceSwitch()
        {

        }
        //cmd id
        public static string _ID = "updateRegionAllDeviceSwitch";
        public static string _URL = _proURLs + "/alert/conf/updateRegionAllDeviceSwitch";
    }
}
