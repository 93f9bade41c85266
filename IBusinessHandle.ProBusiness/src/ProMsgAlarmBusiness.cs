/*
 * Forwards alarm-message requests from the IMsgAlarmMethod interface to a single ReqMsgAlarmData
 * instance: email export, AI and advanced paged queries, alarm device listing and device option
 * changes. The constructor also registers two handlers with EventMgr for the export and AI
 * page-list events, so results come back by event rather than by return value.
 */
using IBusiness;

using IModelDataHandle.NetData.Common;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RequestHttps;
using IModelDataHandle.RunData;
using IModelDataHandle.RequestModel;


using DrareTra.Helpers;
using DrareTra.Event;

namespace IBusinessHandle.ProBusiness
{
    /// <summary>
    /// Listeners are added in the constructor and never removed, so each instance subscribes again
    /// and stays reachable through EventMgr.
    /// </summary>
    public class ProMsgAlarmBusiness : IMsgAlarmMethod
    {
        /// <summary>
        /// One request object per business instance; every interface method sends through it, so it
        /// is created with the field rather than per call.
        /// </summary>
        private ReqMsgAlarmData m_reqMsgAlarmData = new ReqMsgAlarmData();
        public ProMsgAlarmBusiness()
        {
            EventMgr.AddListener("ExportMsgAlarmEmail", CallBackExportMsgAlarmEmail);
            EventMgr.AddListener("GetAIMsgAlarmPageList", CallBackGetAIMsgAlarmPageList);
        }

        #region IMsgAlarmMethod 成员

        // 导出报警消息
        public void exportMsgAlarmEmail(ReqExportMsgAlarmEmailModel reqExportMsgAlarmEmailModel)
        {
            // Each public method only sends its request; replies arrive asynchronously through the
            // request layer.
            m_reqMsgAlarmData.ExportAlarmMessage(reqExportMsgAlarmEmailModel);
        }
        private void CallBackExportMsgAlarmEmail(object pArg)
        {

        }

        // AI报警消息分页查询
        public void getAIMsgAlarmPageList(ReqGetAlarmAIMessageModel reqGetAlarmAIMessageModel)
        {
            m_reqMsgAlarmData.GetAlarmAIMessage(reqGetAlarmAIMessageModel);
        }
        private void CallBackGetAIMsgAlarmPageList(object pArg)
        {

        }

        // 报警设备管理查询
        public void getMsgAlarmDeviceList(ReqGetMsgAlarmDeviceListModel reqGetMsgAlarmDeviceListModel)
        {
            m_reqMsgAlarmData.GetMsgAlarmDeviceList(reqGetMsgAlarmDeviceListModel);
        }

        // 高级查询报警消息
        public void getMsgAlarmPageList(ReqGetAlarmAIMessageModel reqGetAlarmAIMessageModel)
        {
            // Uses the same request model as the AI page query but a different request method, so
            // the model alone does not tell the two queries apart.
            m_reqMsgAlarmData.GetMsgAlarmPageList(reqGetAlarmAIMessageModel);
        }

        // 报警设备设置
        public void modifyDeviceOption(ReqModifyDeviceOptionModel reqModifyDeviceOptionModel)
        {
            m_reqMsgAlarmData.ModifyDeviceOption(reqModifyDeviceOptionModel);
        }

        #endregion
    }

}
