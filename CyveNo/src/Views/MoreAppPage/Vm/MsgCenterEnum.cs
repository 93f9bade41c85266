namespace CyveNo.Views.MoreAppPage.Vm
{
    /// <summary>
    /// 消息中心的取值
    /// </summary>
    public static class MsgCenterEnum
    {
        /// <summary>
        /// 消息类型（MsgMoveModel.msgType 的取值, 与 MsgType 相同）
        /// </summary>
        public static class MessageType
        {
            /// <summary>
            /// 设备离线
            /// </summary>
            public const int DeviceOffline = 1;

            /// <summary>
            /// 画面异常
            /// </summary>
            public const int DutyAbnormal = 3;

            /// <summary>
            /// 设备上线
            /// </summary>
            public const int DeviceOnline = 10;

            /// <summary>
            /// 客流统计
            /// </summary>
            public const int PassengerCall = 12;
        }
    }
}
