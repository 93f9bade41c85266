/*
 * Sends the alarm message calls: email export, AI alarm pages, the alarm device list, alarm pages
 * and the device switch change. Each public method adds a one-shot EventMgr listener under the
 * reply class's _ID, builds a string dictionary from its request model and posts it through
 * HttpMgr.SendPost. The matching private callback removes its listener and re-raises the result
 * under a screen-level event name, such as "GetMsgAlarmPageList". The phone of the logged-in user
 * comes from LoginUserModel for every call here except GetAlarmAIMessage.
 */
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.RequestModel;
using System.Collections.Generic;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;

namespace IModelDataHandle.RequestHttps
{
    /// <summary>
    /// 消息报警数据请求
    /// </summary>
    public class ReqMsgAlarmData
    {
        /// <summary>
        /// 导出消息报警邮件
        /// </summary>
        /// <param name="reqExportMsgAlarmEmailModel"></param>
        public void ExportAlarmMessage(ReqExportMsgAlarmEmailModel reqExportMsgAlarmEmailModel)
        {
            // Added before SendPost so the listener is in place when the reply is raised.
            EventMgr.AddListener(S_ExportAlarmMessage_Pro._ID, CallBackExportAlarmMessage);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone); //登录手机号
            // bool.ToString gives "True" or "False", so the server gets capitalized text, not
            // "true"/"false" or 1/0.
            param.Add("isFlush", reqExportMsgAlarmEmailModel.isFlush.ToString());
            // emails goes on as one string, as the model holds it, with no splitting here.
            param.Add("emails", reqExportMsgAlarmEmailModel.emails);
            param.Add("deviceCode", reqExportMsgAlarmEmailModel.deviceCode);
            param.Add("startTime", reqExportMsgAlarmEmailModel.startTime);
            param.Add("endTime", reqExportMsgAlarmEmailModel.endTime);
            // The callback reports back as "ExportMsgAlarmEmail", a name that differs from the _ID
            // "exportAlarmMessage".
            HttpMgr.SendPost(S_ExportAlarmMessage_Pro._ID, S_ExportAlarmMessage_Pro._URL, param);
        }

        private void CallBackExportAlarmMessage(object pArg)
        {
            EventMgr.RemoveListener(S_ExportAlarmMessage_Pro._ID, CallBackExportAlarmMessage);
            // Raised for any result, null included, unlike the user-information callback in
            // ReqMainData.
            EventMgr.TriggerEvent("ExportMsgAlarmEmail", pArg);
        }

        /// <summary>
        /// 获取消息报警AI分页数据
        /// </summary>
        /// <param name="reqGetAlarmAIMessageModel"></param>
        public void GetAlarmAIMessage(ReqGetAlarmAIMessageModel reqGetAlarmAIMessageModel)
        {
            EventMgr.AddListener(S_GetAlarmAIMessage_Pro._ID, CallBackGetAlarmAIMessage);
            Dictionary<string, string> param = new Dictionary<string, string>();
            // No phone is sent for the AI alarm call, unlike the other posts in this class.
            param.Add("isFlush", reqGetAlarmAIMessageModel.isFlush.ToString());
            // pageSize and pageNo are already strings in the model; ToString on a null string
            // throws NullReferenceException, so both must be set before the call.
            param.Add("pageSize", reqGetAlarmAIMessageModel.pageSize.ToString());
            param.Add("pageNo", reqGetAlarmAIMessageModel.pageNo.ToString());
            param.Add("deviceCode", reqGetAlarmAIMessageModel.deviceCode);
            // This endpoint takes startDate/endDate, while GetMsgAlarmPageList sends the same
            // model values as startTime/endTime.
            param.Add("startDate", reqGetAlarmAIMessageModel.startTime);
            param.Add("endDate", reqGetAlarmAIMessageModel.endTime);
            // IsHisData is passed as the fourth SendPost argument; only the two alarm page calls
            // pass it.
            HttpMgr.SendPost(S_GetAlarmAIMessage_Pro._ID, S_GetAlarmAIMessage_Pro._URL, param, reqGetAlarmAIMessageModel.IsHisData);
        }

        private void CallBackGetAlarmAIMessage(object pArg)
        {
            EventMgr.RemoveListener(S_GetAlarmAIMessage_Pro._ID, CallBackGetAlarmAIMessage);
            // Raised as "GetAIMsgAlarmPageList", separate from "GetMsgAlarmPageList", so the AI
            // and plain alarm pages reach different subscribers.
            EventMgr.TriggerEvent("GetAIMsgAlarmPageList", pArg);
        }

        /// <summary>
        /// 获取消息报警设备列表
        /// </summary>
        /// <param name="reqGetMsgAlarmDeviceListModel"></param>
        public void GetMsgAlarmDeviceList(ReqGetMsgAlarmDeviceListModel reqGetMsgAlarmDeviceListModel)
        {
            EventMgr.AddListener(S_GetDeviceList_Push_Pro._ID, CallBackGetMsgAlarmDeviceList);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone); //登录手机号
            // groupId is a string in the model and goes on as it is, null included.
            param.Add("groupId", reqGetMsgAlarmDeviceListModel.groupId);
            // The same null rule as the AI call applies to pageSize and pageNo here.
            param.Add("pageSize", reqGetMsgAlarmDeviceListModel.pageSize.ToString());
            param.Add("pageNo", reqGetMsgAlarmDeviceListModel.pageNo.ToString());
            // Posts to the push device-list id "getDeviceList_Pushpro", so this listener does not
            // catch replies meant for the other device lists.
            HttpMgr.SendPost(S_GetDeviceList_Push_Pro._ID, S_GetDeviceList_Push_Pro._URL, param);
        }

        private void CallBackGetMsgAlarmDeviceList(object pArg)
        {
            EventMgr.RemoveListener(S_GetDeviceList_Push_Pro._ID, CallBackGetMsgAlarmDeviceList);
            EventMgr.TriggerEvent("GetMsgAlarmDeviceList", pArg);
        }

        /// <summary>
        /// 获取消息报警列表数据
        /// </summary>
        /// <param name="reqGetAlarmAIMessageModel"></param>
        public void GetMsgAlarmPageList(ReqGetAlarmAIMessageModel reqGetAlarmAIMessageModel)
        {
            // Listens on the getAlarmMessage id, which differs from the AI call's getWarnMsg id,
            // so both pages can be in flight without their callbacks crossing.
            EventMgr.AddListener(S_GetAlarmMessage_Pro._ID, CallBackGetMsgAlarmPageList);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone); //登录手机号
            param.Add("isFlush", reqGetAlarmAIMessageModel.isFlush.ToString());
            param.Add("pageSize", reqGetAlarmAIMessageModel.pageSize.ToString());
            param.Add("pageNo", reqGetAlarmAIMessageModel.pageNo.ToString());
            param.Add("deviceCode", reqGetAlarmAIMessageModel.deviceCode);
            param.Add("startTime", reqGetAlarmAIMessageModel.startTime);
            param.Add("endTime", reqGetAlarmAIMessageModel.endTime);
            HttpMgr.SendPost(S_GetAlarmMessage_Pro._ID, S_GetAlarmMessage_Pro._URL, param, reqGetAlarmAIMessageModel.IsHisData);
        }

        private void CallBackGetMsgAlarmPageList(object pArg)
        {
            EventMgr.RemoveListener(S_GetAlarmMessage_Pro._ID, CallBackGetMsgAlarmPageList);
            EventMgr.TriggerEvent("GetMsgAlarmPageList", pArg);
        }

        /// <summary>
        /// 修改设备开关
        /// </summary>
        /// <param name="reqModifyDeviceOptionModel"></param>
        public void ModifyDeviceOption(ReqModifyDeviceOptionModel reqModifyDeviceOptionModel)
        {
            EventMgr.AddListener(S_ModifyDeviceOption_Pro._ID, CallBackModifyDeviceOption);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone); //登录手机号
            // The model field deviceList is sent under the key deviceCodeList, holding whatever
            // single string the caller joined.
            param.Add("deviceCodeList", reqModifyDeviceOptionModel.deviceList);
            // optionStatus is already a string, with "0" meaning off and "1" meaning on per the
            // model comment; ToString on null would throw.
            param.Add("optionStatus", reqModifyDeviceOptionModel.optionStatus.ToString());
            HttpMgr.SendPost(S_ModifyDeviceOption_Pro._ID, S_ModifyDeviceOption_Pro._URL, param);
        }

        private void CallBackModifyDeviceOption(object pArg)
        {
            EventMgr.RemoveListener(S_ModifyDeviceOption_Pro._ID, CallBackModifyDeviceOption);
            // Re-raised as "ModifyDeviceOption" after the one-shot listener is removed.
            EventMgr.TriggerEvent("ModifyDeviceOption", pArg);
        }
    }
}
