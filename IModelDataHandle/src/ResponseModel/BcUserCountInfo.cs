namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Broadcast capacity in total and in use.
    /// </summary>
    public class BcUserCountInfo
    {
        /// <summary>
        /// 总能力
        /// </summary>
        public int radioDeviceCount;

        /// <summary>
        /// 已使用能力
        /// </summary>
        public int radioUseDeviceCount;
    }
}
