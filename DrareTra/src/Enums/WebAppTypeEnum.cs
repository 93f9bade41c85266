namespace DrareTra.Enums
{
    /// <summary>
    /// WEBApp用工具类型
    /// </summary>
    public enum WebAppTypeEnum
    {
        /// <summary>
        /// 明厨亮灶
        /// </summary>
        BrightKitchenAppWeb,

        /// <summary>
        /// 应急联动
        /// </summary>
        EmergencyCommandAppWeb,

        /// <summary>
        /// 管理中心
        /// </summary>
        ManagementCenterWeb,

        /// <summary>
        /// 四点方位
        /// </summary>
        FourAppWeb,

        /// <summary>
        /// 智慧音响
        /// </summary>
        SmartSpeakerAppWeb,
    }
}
