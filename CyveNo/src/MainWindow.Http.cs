/*
 * Sends the alarm and message-centre HTTP requests and passes their replies to pages through the
 * event bus. Init registers a callback for each response ID. Each request method builds a
 * dictionary of string form fields and hands it to HttpMgr with that ID. The matching callback
 * checks the reply and raises an EventId notification; it picks a first-page or a next-page event
 * from the page number, the sort cursor or a history flag. Replies reach these callbacks only
 * through the listeners Init registers. Other members switch the main window to the live or
 * playback tab and pass on a DeviceItem built from a CameraItemVM.
 */
using System;
using System.Data;
using System.Timers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.ViewModels;
using Microsoft.Win32;
using DrareTra;
using Newtonsoft.Json;
using DrareTra.Net;
using System.Windows;
using CefSharp.Wpf;
using CefSharp;
using Lierda.WPFHelper;
using CyveNo.Function;
using CyveNo.Models;
using IModelDataHandle;
using CyveNo.VM;
using CyveNo.Device;
using HandyControl.Controls;
using HandyControl.Data;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Views.MultiLivePlay;
using DrareTra.Event;
using NetDataProc = IModelDataHandle.NetData;
using NetData = IModelDataHandle.NetData;
using EventMgr = DrareTra.Event.EventMgr;

namespace CyveNo
{
    #region Http请求



    /// <summary>
    /// 告警消息中心管理
    /// </summary>
    class AlarmMessageMgr
    {
        /// <summary>
        /// 初始化消息接口监听
        /// </summary>
        public static void Init()
        {
            //监听获取报警消息
            EventMgr.AddListener(NetDataProc.CloudEyes.S_GetAlertInfoList._ID, OnGetAlertInfoListCallBack);
            //监听获取报警消息数量
            EventMgr.AddListener(NetDataProc.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._ID, OnGetAlertInfoCountCallBack);
            //监听获取区域入侵告警消息
            EventMgr.AddListener(NetDataProc.CloudEyes.S_GetMsgCenterRegionalMsg._ID, OnGetRegionalMsgCallBack);
            //监听获取人脸告警消息
            EventMgr.AddListener(NetDataProc.CloudEyes.S_GetMsgCenterFaceAlarmMsg._ID, OnGetFaceAlarmMsgCallBack);
            //监听获取车辆告警消息
            EventMgr.AddListener(NetDataProc.CloudEyes.S_GetMsgCenterCarAlarmMsg._ID, OnGetCarAlarmMsgCallBack);
            //监听布撤防设备列表、修改设备配置、消息中心消息、导出消息、AI消息
            EventMgr.AddListener(NetDataProc.AlroRen.S_GetDeviceList_Push_Pro._ID, OnGetDeviceListCallBack);
            // The device-list, modify-option, alarm, export and AI callbacks each handle the reply
            // for the request method of the same name further down.
            EventMgr.AddListener(NetDataProc.AlroRen.S_ModifyDeviceOption_Pro._ID, OnModifyDeviceOptionCallBack);
            EventMgr.AddListener(NetDataProc.AlroRen.S_GetAlarmMessage_Pro._ID, OnGetAlarmMessageCallBack);
            EventMgr.AddListener(NetDataProc.AlroRen.S_ExportAlarmMessage_Pro._ID, OnExportAlarmMessageCallBack);
            EventMgr.AddListener(NetDataProc.AlroRen.S_GetAlarmAIMessage_Pro._ID, OnGetAlarmAIMessageCallBack);

            //监听获取多张图片
            EventMgr.AddListener(NetDataProc.CloudEyes.AlertInfo.S_GetImgByIds._ID, OnGetImgByIdsCallBack);
            // The IoT snapshot reply is sent to the same handler as the ordinary image reply, so
            // both reach pages through NotifyBindAlarmMsgPicture.
            EventMgr.AddListener(NetDataProc.CloudEyes.IOT.S_GetIotSnapImg._ID, OnGetImgByIdsCallBack);
            // The permission query sent by GotoPlayBack is answered here, and that callback may
            // open the region video window.
            EventMgr.AddListener(NetDataProc.CloudEyes.S_QryDevicePerBeforeLive._ID, CallBackQryDevicePerGot);
        }
        
        /// <summary>
        /// Opens the region video window after the permission check that GotoPlayBack asks for.
        /// GotoPlayBack sends deviceCode, detailModel, title and objList after the form fields. The
        /// reply therefore arrives as an array with the response at 0 and those arguments at 1 to
        /// 4; index 1 is not read.
        /// </summary>
        private static void CallBackQryDevicePerGot(object pArgs)
        {
            // The empty catch drops any failure, such as a short array or a null response. In that
            // case no window opens and no message is shown.
            try
            {
                var argsArray = pArgs as object[];
                var data = argsArray[0] as NetDataProc.CloudEyes.S_QryDevicePerBeforeLive;
                var detailModel = argsArray[2] as Models.DataModel.MsgCenter.MsgMove.MsgMoveModel;
                // With no message model there is nothing to show, so it returns before the result
                // code is checked.
                if (detailModel == null) return;
                var title = argsArray[3] as string;
                var objList = argsArray[4] as ObservableCollection<Models.DataModel.MsgCenter.MsgMove.MsgMoveModel>;
                // The ability data is taken before the code check but is read only inside the
                // delegate, which runs only on success.
                var ability = data.data;
                if (data.code != (int)IModelDataHandle.NetDataCode.Success)
                {
                    NetDataCommon.ShowNetMsg(data);
                    return;
                }
                // The permission test and window creation are queued on the UI dispatcher at
                // Background priority, so this callback returns before the window exists.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke(
                    "此处耗时较长，不进行同步操作",
                    delegate ()
                    {
                        // An ifEnabled of 1 or -1 counts as permitted; any other value, such as 0,
                        // does not.
                        var permision = ability.ifEnabled == 1 ||
                                        ability.ifEnabled == -1;
                        // Only role type 4 is blocked by a missing permission. Any other role
                        // opens the window even when ifEnabled is, for example, 0.
                        if (LoginUserModel.roleType == 4 && !permision)
                        {
                            ViewModels.MessageBox_Ext.Show("当前时间不在企业主给你分配该设备时的可用时间段内，您无法使用");
                            return;
                        }
                        var regionVideoWindow = new Views.RegionVideoWindow(detailModel, title, objList);
                        regionVideoWindow.Show();
                    },
                    DispatcherPriority.Background);
            }
            catch { }
        }


        #region Http网络请求

        /// <summary>
        /// 获取云眼的列表，主要是为了看云眼的状态--实时消息页面使用
        /// </summary>
        /// <param name="pageNO"></param>
        /// <param name="pageSize"></param>
        public static void GetDeviceList(string groupId, int pageNo,  int pageSize = 20)
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Sends the group ID and paging fields. The reply is handled by
            // OnGetDeviceListCallBack, which raises NotifyDeviceListMsg.
            postData.Add("groupId", groupId);
            postData.Add("pageSize", pageSize.ToString());
            postData.Add("pageNo", pageNo.ToString());
            HttpMgr.SendPost(
                  NetDataProc.AlroRen.S_GetDeviceList_Push_Pro._ID,
                  NetDataProc.AlroRen.S_GetDeviceList_Push_Pro._URL,
                  postData);
        }

        /// <summary>
        /// 获取云眼的列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnGetDeviceListCallBack(object pArg)
        {
            // A null reply is dropped. A non-null reply of another type gives a null data, and
            // reading data.code then throws.
            if (pArg == null) return;
            var data = pArg as NetDataProc.AlroRen.S_GetDeviceList_Push_Pro;
            if (data.code != (int)NetDataCode.Success)
            {
                // The error message is shown, but the event below is still raised, so listeners
                // also receive replies that failed.
                NetDataCommon.ShowNetMsg(pArg);
            }
            EventMgr.TriggerEvent(EventId.NotifyDeviceListMsg, data);
        }

        /// <summary>
        /// 修改设备配置
        /// </summary>
        /// <param name="deviceList"></param>
        /// <param name="optionStatus"></param>
        public static void ModifyDeviceOption(List<string> deviceList, int optionStatus)
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // The device codes are sent as one comma-joined field, so ["a","b"] becomes "a,b" and
            // an empty list sends "". A null list makes string.Join throw ArgumentNullException
            // before any request is sent.
            postData.Add("deviceCodeList", string.Join(",", deviceList));
            postData.Add("optionStatus", optionStatus.ToString());
            HttpMgr.SendPost(
                  NetDataProc.AlroRen.S_ModifyDeviceOption_Pro._ID,
                  NetDataProc.AlroRen.S_ModifyDeviceOption_Pro._URL,
                  postData);
        }

        /// <summary>
        /// 修改设备配置回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnModifyDeviceOptionCallBack(object pArg)
        {
            // Works like the device-list callback: on a failed code it shows the message and still
            // raises NotifyModifyDeviceOptionMsg with the reply.
            if (pArg == null) return;
            var data = pArg as NetDataProc.AlroRen.S_ModifyDeviceOption_Pro;
            if (data.code != (int)NetDataCode.Success)
            {
                NetDataCommon.ShowNetMsg(pArg);
            }
            EventMgr.TriggerEvent(EventId.NotifyModifyDeviceOptionMsg, data);
        }

        /// <summary>
        /// 获取消息中心消息数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageNO"></param>
        /// <param name="pageSize"></param>
        /// <param name="IsFlush">是否加载最近消息默认false</param>
        public static void GetAlarmMessage(string startTime,string endTime,int pageNo,int pageSize,bool isFlush,bool IsHisData,string deviceCode="")
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // isFlush is sent as bool.ToString(), which gives "True" or "False".
            postData.Add("isFlush", isFlush.ToString());
            postData.Add("pageSize", pageSize.ToString());
            postData.Add("pageNo", pageNo.ToString());
            postData.Add("deviceCode", deviceCode);
            postData.Add("startTime", startTime);
            postData.Add("endTime", endTime);
            // IsHisData is not a form field. It is passed to HttpMgr as an extra argument and
            // comes back as element 1 of the callback's array, where it chooses between the
            // history event and the current event.
            HttpMgr.SendPost(
                  NetDataProc.AlroRen.S_GetAlarmMessage_Pro._ID,
                  NetDataProc.AlroRen.S_GetAlarmMessage_Pro._URL,
                  postData,IsHisData);
        }

        /// <summary>
        /// 获取消息中心消息数据回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnGetAlarmMessageCallBack(object pArg)
        {
            // Both the null check and the array check are needed, because this reply comes wrapped
            // in an object array with the response at index 0.
            if (pArg == null) return;
            object[] argsArray = pArg as object[];
            if (argsArray == null) return;
            var data = argsArray[0] as NetDataProc.AlroRen.S_GetAlarmMessage_Pro;
            // Only a failed cast to the response type counts as an error here; the result code is
            // not checked, so a typed reply with a failing code is still forwarded.
            if (data == null)
            {
                //关闭全局等待框
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                // The raw element 0 is passed to ShowNetMsg, because data is null on this path.
                NetDataCommon.ShowNetMsg(argsArray[0]);
                return;
            }

            //是否查询更多数据
            if (Convert.ToBoolean(argsArray[1]))
            {
                EventMgr.TriggerEvent(EventId.NotifyHisAlarmMessageMsg, data);
            }
            else
            {
                EventMgr.TriggerEvent(EventId.NotifyAlarmMessageMsg, data);
            }
        }

        /// <summary>
        /// 导出消息数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="emails"></param>
        /// <param name="IsFlush">是否加载最近消息默认false</param>
        public static void ExportAlarmMessage(string startTime, string endTime,List<string> emails, string deviceCode = "", bool isFlush = false)
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Unlike the list requests, this sends no paging fields, and the email addresses go as
            // one comma-joined string.
            postData.Add("isFlush", isFlush.ToString());
            postData.Add("emails", string.Join(",",emails));
            postData.Add("deviceCode", deviceCode);
            postData.Add("startTime", startTime);
            postData.Add("endTime", endTime);
            HttpMgr.SendPost(
                  NetDataProc.AlroRen.S_ExportAlarmMessage_Pro._ID,
                  NetDataProc.AlroRen.S_ExportAlarmMessage_Pro._URL,
                  postData);
        }
        /// <summary>
        /// 导出消息数据回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnExportAlarmMessageCallBack(object pArg)
        {
            // Unlike the device-list callbacks, a failed code here returns after showing the
            // message, so NotifyExportAlarmMessageMsg is raised only on success.
            if (pArg == null) return;
            var data = pArg as NetDataProc.AlroRen.S_ExportAlarmMessage_Pro;
            if (data.code != (int)NetDataCode.Success)
            {
                NetDataCommon.ShowNetMsg(pArg);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyExportAlarmMessageMsg, data);
        }


        /// <summary>
        /// 获取AI消息中心消息数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageNO"></param>
        /// <param name="pageSize"></param>
        /// <param name="IsFlush">是否加载最近消息默认false</param>
        public static void GetAlarmAIMessage(string startTime, string endTime, int pageNo, int pageSize, bool isFlush, bool IsHisData, string deviceCode = "")
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("isFlush", isFlush.ToString());
            postData.Add("pageSize", pageSize.ToString());
            postData.Add("pageNo", pageNo.ToString());
            postData.Add("deviceCode", deviceCode);
            // This endpoint takes the range as startDate and endDate, not the startTime and
            // endTime keys used by GetAlarmMessage. The other fields and the extra IsHisData
            // argument are the same.
            postData.Add("startDate", startTime);
            postData.Add("endDate", endTime);
            HttpMgr.SendPost(
                  NetDataProc.AlroRen.S_GetAlarmAIMessage_Pro._ID,
                  NetDataProc.AlroRen.S_GetAlarmAIMessage_Pro._URL,
                  postData, IsHisData);
        }

        /// <summary>
        /// 获取AI消息中心消息数据回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnGetAlarmAIMessageCallBack(object pArg)
        {
            // Mirrors OnGetAlarmMessageCallBack but raises the AI history or AI current event.
            // Element 1 is the IsHisData flag from GetAlarmAIMessage.
            if (pArg == null) return;
            object[] argsArray = pArg as object[];
            if (argsArray == null) return;
            var data = argsArray[0] as NetDataProc.AlroRen.S_GetAlarmAIMessage_Pro;
            if (data == null)
            {
                //关闭全局等待框
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(argsArray[0]);
                return;
            }

            //是否查询更多数据
            if (Convert.ToBoolean(argsArray[1]))
            {
                EventMgr.TriggerEvent(EventId.NotifyHisAlarmAIMessageMsg, data);
            }
            else
            {
                EventMgr.TriggerEvent(EventId.NotifyAlarmAIMessageMsg, data);
            }
        }

        /// <summary>
        /// 获取报警消息
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageNO"></param>
        /// <param name="pageSize"></param>
        /// <param name="alertType"></param>
        /// <param name="sortArr"></param>
        public static void GetAlertInfoList(string startTime, string endTime, string sortArr, int pageSize, int alertType, string deviceCode = "")
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Has no page number: the page size goes as "size", and sortArr serves as the cursor.
            // An empty sortArr asks for the first batch.
            postData.Add("alertType", alertType.ToString());
            postData.Add("size", pageSize.ToString());
            postData.Add("sortArr", sortArr);
            postData.Add("deviceCode", deviceCode);
            // The time strings get ":000" and ":999" appended, so callers pass times without this
            // last field.
            postData.Add("startTime", startTime + ":000");
            postData.Add("endTime", endTime + ":999");
            // alertType and sortArr follow the form fields as extra arguments. The callback reads
            // them back as elements 1 and 2 to choose which event to raise.
            HttpMgr.SendPost(
                  NetDataProc.CloudEyes.S_GetAlertInfoList._ID,
                  NetDataProc.CloudEyes.S_GetAlertInfoList._URL,
                  postData, alertType, sortArr);
        }

        /// <summary>
        /// 获取报警消息数回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnGetAlertInfoListCallBack(object pArg)
        {
            // The response type is not checked. A null or wrongly typed reply is passed on as a
            // null data inside the event.
            if (pArg == null) return;
            object[] argsArray = pArg as object[];
            NetDataProc.CloudEyes.S_GetAlertInfoList data = argsArray[0] as NetDataProc.CloudEyes.S_GetAlertInfoList;
            var alertType = Convert.ToInt32(argsArray[1]);
            // argsArray[2] is the sortArr string given to GetAlertInfoList. Calling ToString on it
            // assumes the request passed a non-null value.
            var sortArr = argsArray[2].ToString();
            
            // alertType 1 goes to the history events; any other value goes to the current events.
            // Within each group, a non-blank sortArr means a later batch (the Next event) and a
            // blank one means the first batch.
            if (alertType == 1)
            {
                if (!string.IsNullOrWhiteSpace(sortArr))
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextHisAlarmMessageMsg, data);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyHisAlarmMessageMsg, data);
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(sortArr))
                {
                    EventMgr.TriggerEvent(EventId.NotifyNextAlarmMessageMsg, data);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyAlarmMessageMsg, data);
                }
            }
        }

        
        /// <summary>
        /// 获取报警消息数
        /// </summary>
        public static void GetAlertInfoCount()
        {

            // Sends an empty string instead of a form dictionary, because this count query needs
            // no fields.
            HttpMgr.SendPost(
                  NetDataProc.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._ID,
                  NetDataProc.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._URL,
                  "");
        }
        /// <summary>
        /// Turns the unread count into a bool for the main tab badge: a notReadTotalCount of 3
        /// raises true and 0 raises false. A failed or empty reply raises nothing, so the badge
        /// keeps its last state.
        /// </summary>
        private static void OnGetAlertInfoCountCallBack(object pArg)
        {
            if (pArg == null) return;
            NetDataProc.CloudEyes.AlertInfo.S_GetAlertInfoCountV3 data = pArg as NetDataProc.CloudEyes.AlertInfo.S_GetAlertInfoCountV3;
            if (data != null && data.code == (int)NetDataCode.Success && data.data != null)
            {
                EventMgr.TriggerEvent(EventId.NotifyMainTabAlarmMessageMsg,(data.data.notReadTotalCount>0)?true:false);
            }
        }
        #endregion
        #region 消息中心

        /// <summary>
        /// 获取区域入侵消息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNO"></param>
        public static void GetRegionalMsg(string startTime,string endTime,int pageSize = 20, int pageNO = 1, string deviceCode = "")
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // The fields are the same as in GetFaceAlarmMsg, and pageNO defaults to 1. The reply
            // handler uses the page number that the server echoes back.
            postData.Add("deviceCode", deviceCode);
            postData.Add("startTime", startTime);
            postData.Add("endTime", endTime);
            postData.Add("pageSize", pageSize.ToString());
            postData.Add("pageNo", pageNO.ToString());


            HttpMgr.SendPost(
                  NetDataProc.CloudEyes.S_GetMsgCenterRegionalMsg._ID,
                  NetDataProc.CloudEyes.S_GetMsgCenterRegionalMsg._URL,
                  postData);
        }

        /// <summary>
        /// 获取区域入侵消息回调
        /// </summary>
        /// <param name="pArg"></param>
        public static void OnGetRegionalMsgCallBack(object pArg)
        {
            // Success with a reply page number above 1 raises the Next event, for listeners that
            // append a later page. Page 1 or a missing data block raises the first-page event.
            if (pArg == null) return;
            NetDataProc.CloudEyes.S_GetMsgCenterRegionalMsg data = pArg as NetDataProc.CloudEyes.S_GetMsgCenterRegionalMsg;
            if (data != null && (data.code == (int)NetDataCode.Success))
            {
                if (data.data != null && data.data.pageNo > 1)
                {
                    //通知页面
                    EventMgr.TriggerEvent(EventId.NotifyNextRegionalMessageMsg, data);
                }
                else
                {
                    //通知页面
                    EventMgr.TriggerEvent(EventId.NotifyRegionalMessageMsg, data);
                }

            }
            else
            {
                //关闭全局等待框
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                // Failure covers both a wrong reply type and a failing code. It closes the global
                // loading overlay before showing the message, so the UI is not left waiting.
                NetDataCommon.ShowNetMsg(pArg);
            }
        }


        /// <summary>
        /// 获取人脸告警消息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNO"></param>
        public static void GetFaceAlarmMsg(string startTime, string endTime, int pageSize = 20, int pageNO = 1, string deviceCode = "")
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Identical to GetRegionalMsg except for the endpoint.
            postData.Add("deviceCode", deviceCode);
            postData.Add("startTime", startTime);
            postData.Add("endTime", endTime);
            postData.Add("pageSize", pageSize.ToString());
            postData.Add("pageNo", pageNO.ToString());

            HttpMgr.SendPost(
                  NetDataProc.CloudEyes.S_GetMsgCenterFaceAlarmMsg._ID,
                  NetDataProc.CloudEyes.S_GetMsgCenterFaceAlarmMsg._URL,
                  postData);
        }

        /// <summary>
        /// 获取人脸告警消息回调
        /// </summary>
        /// <param name="pArg"></param>
        public static void OnGetFaceAlarmMsgCallBack(object pArg)
        {
            // The reply is read as S_GetAlarmMsg, not as the face-specific type whose ID was
            // registered. The branch rules match the regional callback: page above 1 gives the
            // Next event, and failure closes the loader.
            if (pArg == null) return;
            NetDataProc.CloudEyes.S_GetAlarmMsg data = pArg as NetDataProc.CloudEyes.S_GetAlarmMsg;
            if (data != null && (data.code == (int)NetDataCode.Success))
            {
                if (data.data != null && data.data.pageNo > 1)
                {
                    //通知页面
                    EventMgr.TriggerEvent(EventId.NotifyNextFaceAlarmMessageMsg, data);
                }
                else
                {
                    //通知页面
                    EventMgr.TriggerEvent(EventId.NotifyFaceAlarmMessageMsg, data);
                }
            }
            else
            {
                //关闭全局等待框
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pArg);
            }
        }

        /// <summary>
        /// 获取车辆告警消息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNO"></param>
        public static void GetCarAlarmMsg(string startTime, string endTime,int? type, int pageSize = 20, int pageNO = 1, string deviceCode = "",String groupId="")
        {
            //设置请求参数
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Unlike the other message-centre requests, this one also sends groupId and is sent
            // with SendGet instead of SendPost.
            postData.Add("groupId", groupId);
            postData.Add("deviceCode", deviceCode);
            postData.Add("startTime", startTime);
            postData.Add("endTime", endTime);
            postData.Add("pageSize", pageSize.ToString());
            postData.Add("pageNo", pageNO.ToString());
            // The type filter is sent only when it has a value. A null type leaves the field out,
            // and a value such as 3 is sent as "3".
            if (type != null)
            {
                postData.Add("type", type.ToString());
            }
            HttpMgr.SendGet(
                  NetDataProc.CloudEyes.S_GetMsgCenterCarAlarmMsg._ID,
                  NetDataProc.CloudEyes.S_GetMsgCenterCarAlarmMsg._URL,
                  postData);
        }

        /// <summary>
        /// 获取车辆告警消息回调
        /// </summary>
        /// <param name="pArg"></param>
        public static void OnGetCarAlarmMsgCallBack(object pArg)
        {
            // Same flow as the regional callback, except the page number is read from the reply's
            // top level (data.pageNo), not from data.data.
            if (pArg == null) return;
            NetDataProc.CloudEyes.S_GetCarAlarmMsg data = pArg as NetDataProc.CloudEyes.S_GetCarAlarmMsg;
            if (data != null && (data.code == (int)NetDataCode.Success))
            {
                if (data.data != null && data.pageNo > 1)
                {
                    //通知页面
                    EventMgr.TriggerEvent(EventId.NotifyNextCarAlarmMessageMsg, data);
                }
                else
                {
                    //通知页面
                    EventMgr.TriggerEvent(EventId.NotifyCarAlarmMessageMsg, data);
                }
            }
            else
            {
                //关闭全局等待框
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                NetDataCommon.ShowNetMsg(pArg);
            }
        }



        /// <summary>
        /// 是否需要查询SmallType的状态
        /// </summary>
        /// <returns></returns>
        public static bool IsSetType()
        {
            // Returns the flag last set by SetIsNeedSmallType; it is false until that is called.
            return m_NeedSetSmallType;
        }

        public static bool m_NeedSetSmallType = false;
        public static void SetIsNeedSmallType(bool isNeed)
        {
            m_NeedSetSmallType = isNeed;
        }

        #region 消息列表中单独获取图片
        /// <summary>
        /// Asks for message pictures in batches of at most 10 IDs, with IoT and non-IoT messages
        /// split onto separate endpoints. A null or empty list sends nothing.
        /// </summary>
        public static void GetMsgImageByIds(ObservableCollection<Models.DataModel.MsgCenter.MsgMove.MsgMoveModel> MessageList)
        {


            if (MessageList != null && MessageList.Count > 0)
            {
                // IsIotMessage on each message's MsgType splits the list, and the two arrays are
                // batched one after the other.
                var  IotmsgID = MessageList.Where(p => Models.ServerMessageConfig.Instance.IsIotMessage(p.MsgType)).ToArray();
                var   msgID= MessageList.Where(p => !Models.ServerMessageConfig.Instance.IsIotMessage(p.MsgType)).ToArray();
                string msgIds = "";
                int i = 0;
                // Each ID is followed by a comma. After the tenth, the batch is sent and the
                // buffer and counter reset. With 23 non-IoT messages this sends batches of 10, 10
                // and 3.
                for (int j = 0; j < msgID.Length; j++)
                {
                    msgIds += msgID[j].msgId + ",";
                    i++;
                    if (i >= 10)
                    {
                        // This single-argument call binds to the RequestMsgImageByIds(string)
                        // overload, because C# prefers a candidate that fills every parameter over
                        // one that relies on an optional parameter. It still goes to the non-IoT
                        // endpoint.
                        RequestMsgImageByIds(msgIds);
                        msgIds = "";
                        i = 0;
                    }
                   
                 }
                // Sends the leftover IDs. When the count is an exact multiple of 10, such as 20,
                // the buffer is empty and the blank check in the request method sends nothing.
                RequestMsgImageByIds(msgIds);
                msgIds = "";
                // Both buffer and counter must be cleared here so the IoT batches start at zero
                // and carry no non-IoT IDs.
                i = 0;

                for (int j = 0; j < IotmsgID.Length; j++)
                {
                    msgIds += IotmsgID[j].msgId + ",";
                    i++;
                    if (i >= 10)
                    {
                        RequestMsgImageByIds(msgIds, true);
                        msgIds = "";
                        i = 0;
                    }

                }
                // Sends any IoT remainder, with the same exact-multiple rule as above.
                RequestMsgImageByIds(msgIds, true);
            }
        }


        /// <summary>
        /// 获取多张图片
        /// </summary>
        /// <param name="msgIds">多值用,分开</param>
        /// <param name="isIot">是否物联网,默认false</param>
        public static void RequestMsgImageByIds(String msgIds,bool isIot=false)
        {
            if (!string.IsNullOrWhiteSpace(msgIds))
            {
                // Only one trailing comma is removed, so "a,b," is sent as "a,b" while "a,,"
                // becomes "a,".
                if (msgIds[msgIds.Length - 1]==',')
                {
                    msgIds = msgIds.Substring(0, msgIds.Length - 1);
                }
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("ids", msgIds);
                // isIot picks the snapshot endpoint. Both replies are handled by
                // OnGetImgByIdsCallBack.
                if (isIot)
                {
                    HttpMgr.SendPost(
                    NetDataProc.CloudEyes.IOT.S_GetIotSnapImg._ID,
                    NetDataProc.CloudEyes.IOT.S_GetIotSnapImg._URL,
                    postData);

                }
                else
                {
                    HttpMgr.SendPost(
                      NetDataProc.CloudEyes.AlertInfo.S_GetImgByIds._ID,
                      NetDataProc.CloudEyes.AlertInfo.S_GetImgByIds._URL,
                      postData);
                }
            }
        }

        /// <summary>
        /// 返回根据id获取多张图片
        /// </summary>
        /// <param name="pArg"></param>
        public static void OnGetImgByIdsCallBack(object pArg)
        {
            if (pArg == null) return;
            // A direct cast, not an 'as' cast, so a reply of another type throws here instead of
            // being ignored. On success only data.data, the image set, is forwarded.
            NetDataProc.CloudEyes.AlertInfo.S_GetImgByIds data = (NetDataProc.CloudEyes.AlertInfo.S_GetImgByIds)pArg;
            if (data.code == (int)NetDataCode.Success)
            {
                EventMgr.TriggerEvent(EventId.NotifyBindAlarmMsgPicture, data.data);
            }
        }

        /// <summary>
        /// 去实况页面
        /// </summary>
        /// <param name="cameraItem"></param>
        public static void GotoPreView(CameraItemVM cameraItem)
        {
            // Goes on only when CheckIsDisable returns true for the camera; otherwise nothing
            // changes.
            if (!TreeDataManager.Instance().CheckIsDisable(cameraItem)) return;

            //关闭正在播放的画面
            foreach (var block in Views.MultiLivePlay.MultiLivePlayersCtr.Current.GetAllPlayBlocks().ToArray())
            {
                if (block.PlayInfo != null && !string.IsNullOrWhiteSpace(block.PlayInfo.uid))
                {
                    block.IsLock = false;
                    block.FirstClick = true;
                    block.CloseView();
                }
            }

            // A hard cast, so the main window must be a RalleRel. Only the DataContext step
            // tolerates null, through 'as' and '?.', and a null CommonBase just skips the tab
            // switch.
            var vm = (((RalleRel)(Application.Current.MainWindow)).DataContext as MainWindowVM)?.CommonBase;

            if (vm != null)
            {
                //去实况页
                vm.SelectedTab = (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace;
            }

            // Switches the grid to mode 1 only when it is in another mode, before the device event
            // is raised.
            if (Views.MultiLivePlay.MultiLivePlayersCtr.Current.Mode != 1)
            {
                PreviewLivePlayVM.Instance.SelectBlocksModeCmd.Execute(1);
            }

            // Copies the camera fields onto a new DeviceItem, including categoryId and
            // videoIsDisable, which the playback methods below do not set.
            var device = new DeviceItem
            {
                cloudStatus = cameraItem.cloudStatus,
                deviceCode = cameraItem.id,
                deviceName = cameraItem.DisplayName,
                deviceSource = cameraItem.deviceSource,
                categoryId = cameraItem.CategoryId,
                fwVersion = cameraItem.fwVersion,
                onlineStatus = cameraItem.onlineStatus,
                sourceTypeFlag = cameraItem.SourceTypeFlag,
                treeType = cameraItem.treeType,
                videoIsDisable = cameraItem.videoIsDisable
            };

            // treeType "1" goes to AddDeviceItem, and "2" or "6" to AddCusDeviceItem. Any other
            // value adds nothing, but the live event below is still raised.
            switch (cameraItem.treeType)
            {
                case "1":
                    CusDeviceMgr.AddDeviceItem(device, device.treeType);
                    break;
                case "6":
                case "2":
                    CusDeviceMgr.AddCusDeviceItem(device, device.treeType);
                    break;
            }

            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, device);


            // Modal windows are closed last, after the tab and device event are in place.
            CloseWindowHelper.CloseAllModal();
        }
        /// <summary>
        /// 跳转到回放页面
        /// </summary>
        public static void GotoPlayBack(Models.DataModel.MsgCenter.MsgMove.MsgMoveModel detailModel, string title, ObservableCollection<Models.DataModel.MsgCenter.MsgMove.MsgMoveModel> objList)
        {
            // Does not change tabs. It sends a permission query with detailModel, title and
            // objList as extra arguments, and CallBackQryDevicePerGot reads them back to open the
            // region video window.
            var dic = new Dictionary<string, string>();
            dic.Add("deviceCode", detailModel.DeviceCode);
            HttpMgr.SendPost(
                NetDataProc.CloudEyes.S_QryDevicePerBeforeLive._ID,
                NetDataProc.CloudEyes.S_QryDevicePerBeforeLive._URL,
                dic, detailModel.DeviceCode, detailModel, title, objList);

        }
        
        public static int g_MsgType = -1;
        public static string g_DeviceCode = "";
        #endregion

        /// <summary>
        /// 去回放页面
        /// </summary>
        /// <param name="cameraItem"></param>
        /// 
        public static void GotoPlayBackTab(Models.DataModel.MsgCenter.MsgMove.MsgMoveModel detailModel, string title, ObservableCollection<Models.DataModel.MsgCenter.MsgMove.MsgMoveModel> objList, CameraItemVM cameraItem)
        {
            // Uses the same hard cast as GotoPreView, then selects the playback tab when the view
            // model is found.
            var vm = (((RalleRel)(Application.Current.MainWindow)).DataContext as MainWindowVM)?.CommonBase;
            if (vm != null)
            {
                //去回放页
                vm.SelectedTab = (int)CommonBase.EWorkSpaceTab.PlayBackWorkSpace;
            }
            // Copies fewer fields than GotoPreView, leaving out categoryId and videoIsDisable. The
            // three message arguments are not used in the building.
            var device = new DeviceItem
            {
                cloudStatus = cameraItem.cloudStatus,
                deviceCode = cameraItem.id,
                deviceName = cameraItem.DisplayName,
                deviceSource = cameraItem.deviceSource,
                fwVersion = cameraItem.fwVersion,
                onlineStatus = cameraItem.onlineStatus,
                sourceTypeFlag = cameraItem.SourceTypeFlag,
                treeType = cameraItem.treeType
            };

            // Pages listening for NotifyCloudPageClick receive the built device.
            EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, device);
        }

        #endregion

        // members carried over from AlarmMessageMgr.cs, a repeat of this class left out of the build

        /// <summary>
        /// Blank input sends no request. One trailing comma is removed, so "a,b," is sent as "a,b".
        /// </summary>
        public static void RequestMsgImageByIds(string msgIds)
        {
            // Always uses the non-IoT endpoint, and it is the overload that one-argument calls
            // such as those in GetMsgImageByIds bind to.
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


        /// <summary>
        /// This opens tab 2 and sets the playback date to today's local date, in "yyyy-MM-dd"
        /// format, before raising the cloud page event.
        /// </summary>
        public static void GotoPlayBack(CameraItemVM cameraItem)
        {
            // Hard cast: a main window of any other type throws InvalidCastException before the
            // tab changes.
            RalleRel main = (RalleRel)Application.Current.MainWindow;
            CommonBase cb = (main.DataContext as VM.MainWindowVM)?.CommonBase;
            if (null != cb)
            {
                cb.SelectedTab = (int)CommonBase.EWorkSpaceTab.PlayBackWorkSpace;
            }
            PlayCloudVideoVM.Instance.Selected_Date = DateTime.Now.ToString("yyyy-MM-dd");

            // Fills the same fields as GotoPlayBackTab, so both playback paths hand listeners the
            // same shape of device.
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
    #endregion
}
