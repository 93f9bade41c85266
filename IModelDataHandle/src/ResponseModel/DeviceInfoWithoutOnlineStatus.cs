namespace IModelDataHandle.ResponseModel
{
   /// <summary>
   /// haveSound is 0 for no audio and 1 for audio.
   /// </summary>
   public class DeviceInfoWithoutOnlineStatus
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备是否有音频 0没有 1有 B40是1
        /// </summary>
        public int haveSound;

    }
}
