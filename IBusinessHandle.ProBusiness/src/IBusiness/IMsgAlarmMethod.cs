/*
 * Declares the alarm-message operations: exporting alarms, two paged message queries, the alarm
 * device list and device settings. Each method takes one request model and returns void. The AI
 * page query and the advanced page query share the ReqGetAlarmAIMessageModel request type.
 */
using IModelDataHandle.RequestModel;

namespace IBusiness
{
    public interface IMsgAlarmMethod
    {
        /// <summary>
        /// 导出报警消息
        /// </summary>
        void exportMsgAlarmEmail(ReqExportMsgAlarmEmailModel reqExportMsgAlarmEmailModel);

        /// <summary>
        /// AI报警消息分页查询
        /// </summary>
        void getAIMsgAlarmPageList(ReqGetAlarmAIMessageModel reqGetAlarmAIMessageModel);

        /// <summary>
        /// 报警设备管理查询
        /// </summary>
        void getMsgAlarmDeviceList(ReqGetMsgAlarmDeviceListModel reqGetMsgAlarmDeviceListModel);

        /// <summary>
        /// 高级查询报警消息
        /// </summary>
        void getMsgAlarmPageList(ReqGetAlarmAIMessageModel reqGetAlarmAIMessageModel);

        /// <summary>
        /// 报警设备设置
        /// </summary>
        void modifyDeviceOption(ReqModifyDeviceOptionModel reqModifyDeviceOptionModel);
    }
}
