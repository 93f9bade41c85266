
namespace IModelDataHandle
{
    /// <summary>
    /// Each value is the constant name without its ET_ prefix. Being const, the values are copied
    /// into referencing assemblies at compile time, so changing one requires rebuilding every
    /// consumer.
    /// </summary>
    public class EventString
    {
        #region 网络请求

        /// <summary>
        /// 导出邮件报警数据
        /// </summary>
        public const string ET_ExportMsgAlarmEmail = "ExportMsgAlarmEmail";

        /// <summary>
        /// 获取AI报警数据分页列表
        /// </summary>
        public const string ET_GetAIMsgAlarmPageList = "GetAIMsgAlarmPageList";

        /// <summary>
        /// 获取报警数据数据选择的设备
        /// </summary>
        public const string ET_GetMsgAlarmDeviceList = "GetMsgAlarmDeviceList";

        /// <summary>
        /// 获取报警数据设备数据分页列表
        /// </summary>
        public const string ET_GetMsgAlarmPageList = "GetMsgAlarmPageList";
        /// <summary>
        /// 修改设备
        /// </summary>
        public const string ET_ModifyDeviceOption = "ModifyDeviceOption";


        /// <summary>
        /// 用户注册通知
        /// </summary>
        public const string ET_GetUserRegister = "GetUserRegister";
        /// <summary>
        /// 获取账户信息
        /// </summary>
        public const string ET_GetUserInformation = "GetUserInformation";

        #endregion

    }
}
