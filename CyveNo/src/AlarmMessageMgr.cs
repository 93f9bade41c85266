/*
 * Sends the alarm and message-center HTTP requests and turns their responses into application
 * events. Each request method builds a dictionary of string form fields and passes it to HttpMgr
 * with a request ID; Init registers a static callback under that same ID, so these handlers only
 * run once Init has been called. A callback checks the response, clears the loading state or shows
 * the server message on failure, and raises an EventId notification for the views. The event is
 * picked from live versus history, or first page versus a following page. Some requests hand extra
 * values to HttpMgr, and these come back in an object array beside the response. The class also
 * batches image lookups by message id and switches the main window to the live or playback tab for
 * a camera.
 */
using IModelDataHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo
{
    /// <summary>
    /// Static-only class: all state is held in public static fields, so any caller can read or
    /// change it.
    /// </summary>
    class AlarmMessageMgr
    {
        public static int g_MsgType = -1;
        public static string g_DeviceCode = "";
        /// <summary>
        /// Backing flag for IsSetType and SetIsNeedSmallType; it is also public, so it can be set
        /// directly, bypassing the setter.
        /// </summary>
        public static bool m_NeedSetSmallType = false;

        /// <summary>
        /// Registers eleven listeners. Each key is a response type's _ID, which is the same ID the
        /// request methods pass to HttpMgr, and that shared ID is how a response reaches its
        /// handler.
        /// </summary>
        public static void Init()
        {
            EventMgr.AddListener(NetData.CloudEyes.S_GetAlertInfoList._ID, OnGetAlertInfoListCallBack);
            EventMgr.AddListener(NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._ID, OnGetAlertInfoCountCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetMsgCenterRegionalMsg._ID, OnGetRegionalMsgCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetMsgCenterFaceAlarmMsg._ID, OnGetFaceAlarmMsgCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetMsgCenterCarAlarmMsg._ID, OnGetCarAlarmMsgCallBack);
            EventMgr.AddListener(NetData.CloudEyes.AlertInfo.S_GetImgByIds._ID, OnGetImgByIdsCallBack);
            EventMgr.AddListener(NetData.AlroRen.S_GetDeviceList_Push_Pro._ID, OnGetDeviceListCallBack);
            EventMgr.AddListener(NetData.AlroRen.S_ModifyDeviceOption_Pro._ID, OnModifyDeviceOptionCallBack);
            EventMgr.AddListener(NetData.AlroRen.S_GetAlarmMessage_Pro._ID, OnGetAlarmMessageCallBack);
            EventMgr.AddListener(NetData.AlroRen.S_ExportAlarmMessage_Pro._ID, OnExportAlarmMessageCallBack);
            EventMgr.AddListener(NetData.AlroRen.S_GetAlarmAIMessage_Pro._ID, OnGetAlarmAIMessageCallBack);
        }

        /// <summary>
        /// The logged-in user's phone is sent with the paging fields; the reply goes to
        /// OnGetDeviceListCallBack. pageSize defaults to 20.
        /// </summary>
        public static void GetDeviceList(string groupId, int pageNo, int pageSize = 20)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone);
            param.Add("groupId", groupId);
            param.Add("pageSize", pageSize.ToString());
            param.Add("pageNo", pageNo.ToString());
            HttpMgr.SendPost(NetData.AlroRen.S_GetDeviceList_Push_Pro._ID, NetData.AlroRen.S_GetDeviceList_Push_Pro._URL, param);
        }

        private static void OnGetDeviceListCallBack(object pArg)
        {
            if(null == pArg)
            {
                return;
            }
            NetData.AlroRen.S_GetDeviceList_Push_Pro netData = pArg as NetData.AlroRen.S_GetDeviceList_Push_Pro;
            // A non-zero code shows the server message but does not stop the notification below,
            // so listeners also receive failed responses and must check code themselves.
            if (netData.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            EventMgr.TriggerEvent(EventId.NotifyDeviceListMsg, netData);
        }

        /// <summary>
        /// Device codes are joined with commas, so ["A1","B2"] is sent as "A1,B2", and an empty
        /// list sends an empty string.
        /// </summary>
        public static void ModifyDeviceOption(List<string> deviceList, int optionStatus)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone);
            param.Add("deviceCodeList", string.Join(",", deviceList));
            param.Add("optionStatus", optionStatus.ToString());
            HttpMgr.SendPost(NetData.AlroRen.S_ModifyDeviceOption_Pro._ID, NetData.AlroRen.S_ModifyDeviceOption_Pro._URL, param);
        }

        private static void OnModifyDeviceOptionCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }
            NetData.AlroRen.S_ModifyDeviceOption_Pro netData = pArg as NetData.AlroRen.S_ModifyDeviceOption_Pro;
            // Same pattern as the device list: the server message is shown on failure, but
            // NotifyModifyDeviceOptionMsg is raised either way.
            if (netData.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            EventMgr.TriggerEvent(EventId.NotifyModifyDeviceOptionMsg, netData);
        }



        /// <summary>
        /// IsHisData is not sent as a form field. It goes to HttpMgr as an extra argument and comes
        /// back as data[1] in OnGetAlarmMessageCallBack, where it selects the history or live
        /// event. bool.ToString sends "True" or "False" for isFlush.
        /// </summary>
        public static void GetAlarmMessage(string startTime, string endTime, int pageNo, int pageSize, bool isFlush, bool IsHisData, string deviceCode = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone);
            param.Add("isFlush", isFlush.ToString());
            param.Add("pageSize", pageSize.ToString());
            param.Add("pageNo", pageNo.ToString());
            param.Add("deviceCode", deviceCode);
            param.Add("startTime", startTime);
            param.Add("endTime", endTime);
            HttpMgr.SendPost(NetData.AlroRen.S_GetAlarmMessage_Pro._ID, NetData.AlroRen.S_GetAlarmMessage_Pro._URL, param, IsHisData);
        }

        private static void OnGetAlarmMessageCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }
            // The response arrives as an object array: slot 0 holds the parsed response, and slot
            // 1 holds the IsHisData value given to the request.
            object[] data = pArg as object[];
            if (data is null)
                return;
            NetData.AlroRen.S_GetAlarmMessage_Pro netData = data[0] as NetData.AlroRen.S_GetAlarmMessage_Pro;
            // Anything other than the expected response type in slot 0 ends the request: loading
            // is turned off and the message for that object is shown.
            if (netData == null)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(data[0]);
                return;
            }
            // For example, a request made with IsHisData true raises NotifyHisAlarmMessageMsg, and
            // false raises NotifyAlarmMessageMsg.
            if(Convert.ToBoolean(data[1]) == true)
            {
                EventMgr.TriggerEvent(EventId.NotifyHisAlarmMessageMsg, netData);
            }
            else
            {
                EventMgr.TriggerEvent(EventId.NotifyAlarmMessageMsg, netData);
            }
        }

        /// <summary>
        /// Addresses are comma-joined like device codes; isFlush defaults to false and deviceCode
        /// to an empty string.
        /// </summary>
        public static void ExportAlarmMessage(string startTime, string endTime, List<string> emails, string deviceCode = "", bool isFlush = false)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("phone", LoginUserModel.phone);
            param.Add("isFlush", isFlush.ToString());
            param.Add("emails", string.Join(",", emails));
            param.Add("deviceCode", deviceCode);
            param.Add("startTime", startTime);
            param.Add("endTime", endTime);
            HttpMgr.SendPost(NetData.AlroRen.S_ExportAlarmMessage_Pro._ID, NetData.AlroRen.S_ExportAlarmMessage_Pro._URL, param);
        }

        private static void OnExportAlarmMessageCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }
            NetData.AlroRen.S_ExportAlarmMessage_Pro netData = pArg as NetData.AlroRen.S_ExportAlarmMessage_Pro;
            // Unlike the device callbacks, a failure returns before notifying, so
            // NotifyExportAlarmMessageMsg only carries responses with code 0.
            if (netData.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyExportAlarmMessageMsg, netData);
        }

        /// <summary>
        /// Differs from GetAlarmMessage in two ways: no phone field is sent, and the time range
        /// uses the keys startDate and endDate instead of startTime and endTime. IsHisData is
        /// echoed back the same way.
        /// </summary>
        public static void GetAlarmAIMessage(string startTime, string endTime, int pageNo, int pageSize, bool isFlush, bool IsHisData, string deviceCode = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("isFlush", isFlush.ToString());
            param.Add("pageSize", pageSize.ToString());
            param.Add("pageNo", pageNo.ToString());
            param.Add("deviceCode", deviceCode);
            param.Add("startDate", startTime);
            param.Add("endDate", endTime);
            HttpMgr.SendPost(NetData.AlroRen.S_GetAlarmAIMessage_Pro._ID, NetData.AlroRen.S_GetAlarmAIMessage_Pro._URL, param, IsHisData);
        }

        private static void OnGetAlarmAIMessageCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }
            // Mirrors OnGetAlarmMessageCallBack but raises the AI-specific history or live events.
            object[] data = pArg as object[];
            if (data is null)
                return;
            NetData.AlroRen.S_GetAlarmAIMessage_Pro netData = data[0] as NetData.AlroRen.S_GetAlarmAIMessage_Pro;
            if (netData == null)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(data[0]);
                return;
            }
            if (Convert.ToBoolean(data[1]) == true)
            {
                EventMgr.TriggerEvent(EventId.NotifyHisAlarmAIMessageMsg, netData);
            }
            else
            {
                EventMgr.TriggerEvent(EventId.NotifyAlarmAIMessageMsg, netData);
            }
        }

        public static void GetAlertInfoList(string startTime, string endTime, string sortArr, int pageSize, int alertType, string deviceCode = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("alertType", alertType.ToString());
            param.Add("size", pageSize.ToString());
            param.Add("sortArr", sortArr);
            param.Add("deviceCode", deviceCode);
            // The suffixes are appended as plain text, so callers pass times without that last
            // field; the start gains ":000" and the end gains ":999".
            param.Add("startTime", startTime + ":000");
            param.Add("endTime", endTime + ":999");
            // alertType and sortArr are passed as extra arguments and come back as data[1] and
            // data[2] in OnGetAlertInfoListCallBack.
            HttpMgr.SendPost(NetData.CloudEyes.S_GetAlertInfoList._ID, NetData.CloudEyes.S_GetAlertInfoList._URL, param, alertType, sortArr);


        }

        private static void OnGetAlertInfoListCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }

            // No code check is made: the response is forwarded whatever its code.
            object[] data = pArg as object[];
            NetData.CloudEyes.S_GetAlertInfoList netData = data[0] as NetData.CloudEyes.S_GetAlertInfoList;
            int alertType = Convert.ToInt32(data[1]);
            string pararmSort = data[2].ToString();
            // Two values pick one of four events: alertType 1 means history, and a non-blank sort
            // key means a following page. For example, type 1 with sortArr "" raises
            // NotifyHisAlarmMessageMsg, and type 2 with a sort key raises
            // NotifyNextAlarmMessageMsg. The two first-page events are also raised by
            // OnGetAlarmMessageCallBack, so their listeners can receive either response type.
            if (alertType == 1)
            {
                if (!string.IsNullOrWhiteSpace(pararmSort))
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextHisAlarmMessageMsg, netData);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyHisAlarmMessageMsg, netData);
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(pararmSort))
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextAlarmMessageMsg, netData);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyAlarmMessageMsg, netData);
                }
            }
            
        }

        public static void GetAlertInfoCount()
        {
            // Takes no form fields; the reply goes to OnGetAlertInfoCountCallBack.
            HttpMgr.SendPost(NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._ID, NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._URL);
        }

        private static void OnGetAlertInfoCountCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }

            NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3 netData = pArg as NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3;
            // A failed response, or one without data, raises no event at all.
            if (netData != null && netData.code == 0 && null != netData.data)
            {
                // The argument is true when the unread count is 1 or more. Null or 0
                // gives false.
                EventMgr.TriggerEvent(EventId.NotifyMainTabAlarmMessageMsg, (netData.data.notReadTotalCount != null && netData.data.notReadTotalCount >= 1));
            }
        }



        /// <summary>
        /// pageSize defaults to 20 and pageNO to 1. The callback chooses its event from the page
        /// number the server returns, not from the one sent.
        /// </summary>
        public static void GetRegionalMsg(string startTime, string endTime, int pageSize = 20, int pageNO = 1, string deviceCode = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", deviceCode);
            param.Add("startTime", startTime);
            param.Add("endTime", endTime);
            param.Add("pageSize", pageSize.ToString());
            param.Add("pageNo", pageNO.ToString());
            HttpMgr.SendPost(NetData.CloudEyes.S_GetMsgCenterRegionalMsg._ID, NetData.CloudEyes.S_GetMsgCenterRegionalMsg._URL, param);
        }


        public static void OnGetRegionalMsgCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }

            NetData.CloudEyes.S_GetMsgCenterRegionalMsg netData = pArg as NetData.CloudEyes.S_GetMsgCenterRegionalMsg;
            if (netData != null && netData.code == 0)
            {
                // A returned pageNo of 2 or more raises the next-page event. Page 1, or a response
                // without data, raises the first-page event.
                if (null != netData.data && netData.data.pageNo > 1)
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextRegionalMessageMsg, netData);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyRegionalMessageMsg, netData);
                }
                
            }
            else
            {
                // On failure the loading state is cleared before the server message is shown.
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pArg);
            }
        }



        public static void GetFaceAlarmMsg(string startTime, string endTime, int pageSize = 20, int pageNO = 1, string deviceCode = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", deviceCode);
            param.Add("startTime", startTime);
            param.Add("endTime", endTime);
            param.Add("pageSize", pageSize.ToString());
            param.Add("pageNo", pageNO.ToString());
            HttpMgr.SendPost(NetData.CloudEyes.S_GetMsgCenterFaceAlarmMsg._ID, NetData.CloudEyes.S_GetMsgCenterFaceAlarmMsg._URL, param);
        }

        public static void OnGetFaceAlarmMsgCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }

            // The response is read as S_GetAlarmMsg. Any other type gives null and takes the
            // failure branch.
            NetData.CloudEyes.S_GetAlarmMsg netData = pArg as NetData.CloudEyes.S_GetAlarmMsg;
            if (netData != null && netData.code == 0)
            {
                if (null != netData.data && netData.data.pageNo > 1)
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextFaceAlarmMessageMsg, netData);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyFaceAlarmMessageMsg, netData);
                }
            }
            else
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pArg);
            }

        }

        /// <summary>
        /// This is the only request here sent with SendGet; every other request uses SendPost.
        /// groupId and deviceCode default to empty strings.
        /// </summary>
        public static void GetCarAlarmMsg(string startTime, string endTime, int? type, int pageSize = 20, int pageNO = 1, string deviceCode = "", string groupId = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("groupId", groupId);
            param.Add("deviceCode", deviceCode);
            param.Add("startTime", startTime);
            param.Add("endTime", endTime);
            param.Add("pageSize", pageSize.ToString());
            param.Add("pageNo", pageNO.ToString());
            // A null type leaves the field out entirely, rather than sending an empty value.
            if(type != null)
                param.Add("type", type.ToString());
            HttpMgr.SendGet(NetData.CloudEyes.S_GetMsgCenterCarAlarmMsg._ID, NetData.CloudEyes.S_GetMsgCenterCarAlarmMsg._URL, param);
        }

        public static void OnGetCarAlarmMsgCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }

            NetData.CloudEyes.S_GetCarAlarmMsg netData = pArg as NetData.CloudEyes.S_GetCarAlarmMsg;
            if (netData != null && netData.code == 0)
            {
                // The page number is read from netData.pageNo at the top level, whereas the
                // regional and face callbacks read it from data.pageNo.
                if (null != netData.data && netData.pageNo > 1)
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextCarAlarmMessageMsg, netData);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyCarAlarmMessageMsg, netData);
                }

            }
            else
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pArg);
            }
        }

        /// <summary>
        /// Returns m_NeedSetSmallType, which SetIsNeedSmallType or a direct write sets.
        /// </summary>
        public static bool IsSetType()
        {
            return m_NeedSetSmallType;
        }

        public static void SetIsNeedSmallType(bool isNeed)
        {
            m_NeedSetSmallType = isNeed;
        }

        /// <summary>
        /// Sends one image request per ten message ids. For example, 23 messages give requests of
        /// 10, 10 and 3 ids. With exactly 20, the last call below receives an empty string, which
        /// RequestMsgImageByIds ignores. A null or empty list sends nothing.
        /// </summary>
        public static void GetMsgImageByIds(ObservableCollection <MsgMoveModel> MessageList)
        {
            if (null != MessageList && MessageList.Count > 0)
            {
                string reqIds = "";
                int count = 0;
                for (int i = 0; i < MessageList.Count; i++)
                {
                    // Every id is followed by a comma; RequestMsgImageByIds strips the last one.
                    reqIds = reqIds + MessageList[i].msgId + ",";
                    count++;
                    if (count >= 10)
                    {
                        RequestMsgImageByIds(reqIds);
                        reqIds = "";
                        count = 0;
                    }
                }
                // Sends the remainder that did not fill a batch of ten.
                RequestMsgImageByIds(reqIds);
            }
        }

        public static void RequestMsgImageByIds(string msgIds)
        {
            // Blank or whitespace input sends nothing. Only one trailing comma is removed, so
            // "7,8," becomes "7,8".
            if (!string.IsNullOrWhiteSpace(msgIds))
            {
                //去掉结尾
                if (msgIds[msgIds.Length - 1] == ',')
                {
                    msgIds = msgIds.Substring(0, msgIds.Length - 1);
                }

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("ids", msgIds);
                HttpMgr.SendPost(NetData.CloudEyes.AlertInfo.S_GetImgByIds._ID, NetData.CloudEyes.AlertInfo.S_GetImgByIds._URL, param);
            }
        }

        public static void OnGetImgByIdsCallBack(object pArg)
        {
            if (null == pArg)
            {
                return;
            }
            // Only the data payload is forwarded, and only when code is 0. A failure is neither
            // shown nor signalled.
            NetData.CloudEyes.AlertInfo.S_GetImgByIds netData = (NetData.CloudEyes.AlertInfo.S_GetImgByIds)pArg;
            if (netData.code == 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyBindAlarmMsgPicture, netData.data);
            }
        }


        /// <summary>
        /// Closes every play block that has a uid, moves the main window to tab 1, switches the
        /// layout to mode 1 if needed, and raises NotifyLivePageClick with a device built from the
        /// camera.
        /// </summary>
        public static void GotoPreView(CameraItemVM cameraItem)
        {
            //准备播放初始化
            foreach (var item in MultiLivePlayersCtr.Current.GetAllPlayBlocks().ToArray())
            {
                // ToArray takes a snapshot, so the loop walks a fixed array even if closing a view
                // changes the block collection.
                if (null != item.PlayInfo && !string.IsNullOrWhiteSpace(item.PlayInfo.uid))
                {
                    item.CloseView();
                }
            }

            // This throws if the main window is not a RalleRel. A missing view model only
            // skips the tab switch.
            RalleRel main = (RalleRel)Application.Current.MainWindow;
            CommonBase cb = (main.DataContext as VM.MainWindowVM)?.CommonBase;
            if (null != cb)
            {
                cb.SelectedTab = 1;
            }

            // The layout command runs only when the current mode differs from 1, so an existing
            // mode-1 layout is left unchanged.
            if (MultiLivePlayersCtr.Current.Mode != 1)
            {
                PreviewLivePlayVM.GetInstance(null).SelectBlocksModeCmd.Execute(1);
            }

            // The camera's fields are copied into a new DeviceItem with the same mapping that
            // GotoPlayBack uses; id becomes deviceCode and DisplayName becomes deviceName.
            CyveNo.Device.DeviceItem deviceitem = new CyveNo.Device.DeviceItem();
            deviceitem.cloudStatus = cameraItem.cloudStatus;
            deviceitem.deviceCode = cameraItem.id;
            deviceitem.deviceName = cameraItem.DisplayName;
            deviceitem.deviceSource = cameraItem.deviceSource;
            deviceitem.fwVersion = cameraItem.fwVersion;
            deviceitem.onlineStatus = cameraItem.onlineStatus;
            deviceitem.sourceTypeFlag = cameraItem.SourceTypeFlag;
            deviceitem.treeType = cameraItem.treeType;

            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, deviceitem);
        }


        /// <summary>
        /// Moves the main window to tab 2 and sets the playback date before raising
        /// NotifyCloudPageClick. Unlike GotoPreView, it does not close live views.
        /// </summary>
        public static void GotoPlayBack(CameraItemVM cameraItem)
        {
            RalleRel main = (RalleRel)Application.Current.MainWindow;
            CommonBase cb = (main.DataContext as VM.MainWindowVM)?.CommonBase;
            if (null != cb)
            {
                cb.SelectedTab = 2;
            }
            // The date is today in the form yyyy-MM-dd: a four-digit year, then a two-digit month
            // and day.
            PlayCloudVideoVM.Instance.Selected_Date = DateTime.Now.ToString("yyyy-MM-dd");

            CyveNo.Device.DeviceItem deviceitem = new CyveNo.Device.DeviceItem();
            deviceitem.cloudStatus = cameraItem.cloudStatus;
            deviceitem.deviceCode = cameraItem.id;
            deviceitem.deviceName = cameraItem.DisplayName;
            deviceitem.deviceSource = cameraItem.deviceSource;
            deviceitem.fwVersion = cameraItem.fwVersion;
            deviceitem.onlineStatus = cameraItem.onlineStatus;
            deviceitem.sourceTypeFlag = cameraItem.SourceTypeFlag;
            deviceitem.treeType = cameraItem.treeType;

            EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, deviceitem);
        }

    }


}
