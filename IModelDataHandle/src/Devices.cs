namespace IModelDataHandle
{
    /// <summary>
    /// Device summary where status 1 means online and 0 offline.
    /// </summary>
    public class Devices
    {
        public string deviceCode;//string 是   test007

        public string deviceName; //string 是   设备名称

        public int status;// int 是    1在线,0离线

        /// <summary>
        /// 在线状态 true 在线
        /// </summary>
        public bool onlineStatus;
    }
}
