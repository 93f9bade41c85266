/*
 * Re-raises server responses about AI car devices, device online state, car switch settings and
 * car status changes as UI notification events. Init subscribes four static handlers to EventMgr,
 * so it has to run before any of those responses are triggered. Each handler returns on a null
 * payload and checks the response's code. On a nonzero code it shows the server message, and some
 * handlers also raise their notification with null so listeners can tell a failure apart. On
 * success the handler re-raises its notification with the payload, which is either the response
 * itself or an object array whose first element is the response.
 */
using DrareTra.Event;
using IModelDataHandle;
using CyveNo.Event;
using CyveNo.ViewModels;
using HandyControl.Controls;

namespace CyveNo.Device
{
    public class CarAIMgr
    {
        public static void Init()
        {
            EventMgr.AddListener(NetData.CloudEyes.S_GetAICardeviceByPage._ID, CallBackGetAIdeviceByPage);
            // The key is the response ID with "CarSettingVM" appended, so this handler only
            // receives events triggered under that exact combined key.
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceStatus._ID + "CarSettingVM", CallBackOnDeviceLineState);
            EventMgr.AddListener(NetData.CloudEyes.S_GetCarSwitch._ID, CallBackGetCarSwitch);
            EventMgr.AddListener(NetData.CloudEyes.S_ModifyCarStatus._ID, CallBackGetCarControlList);
        }

        private static void CallBackGetAIdeviceByPage(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            NetData.CloudEyes.S_GetAICardeviceByPage deviceResult = pArg as NetData.CloudEyes.S_GetAICardeviceByPage;
            if (deviceResult.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                // Listeners of this event get null on failure and the typed response on success,
                // so they must check for null.
                EventMgr.TriggerEvent(EventId.NotifyAICardeviceByPageMsg, null);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyAICardeviceByPageMsg, deviceResult);
        }

        private static void CallBackOnDeviceLineState(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The payload here is an object array, and the status response is its first element.
            var deviceOnlineState = (pArg as object[])[0] as NetData.CloudEyes.S_GetDeviceStatus;
            if (deviceOnlineState.code != 0)
            {
                NetDataCommon.ShowNetMsg(deviceOnlineState);
                return;
            }
            // The whole array is forwarded rather than the unpacked response, so listeners must
            // unpack index 0 themselves.
            EventMgr.TriggerEvent(EventId.DeviceLineState, pArg);
        }

        /// <summary>
        /// 车辆管理读取旧开关设置
        /// </summary>
        /// <param name="pArg"></param>
        private static void CallBackGetCarSwitch(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // As with device state, the response is read from the first slot of an object array.
            NetData.CloudEyes.S_GetCarSwitch getCarSwitchResult = (pArg as object[])[0] as NetData.CloudEyes.S_GetCarSwitch;
            if (getCarSwitchResult.code != 0)
            {
                NetDataCommon.ShowNetMsg(getCarSwitchResult);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyGetCarSwitchMsg, pArg);
        }

        /// <summary>
		/// 设置面板更新服务器数据
		/// </summary>
		/// <remarks>2019-05-29</remarks>
		/// <param name="pArg"></param>
		private static void CallBackGetCarControlList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // Both payload shapes are accepted: a bare response is handled here, and the
            // object-array form is handled below.
            if (pArg is NetData.CloudEyes.S_ModifyCarStatus)
            {
                if ((pArg as NetData.CloudEyes.S_ModifyCarStatus).code != 0)
                {
                    // The null notification is raised before the server message is shown, so
                    // listeners can reset their state first.
                    EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, null);
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, pArg);
                return;
            }

            var CarStatusResult = (pArg as object[])[0] as NetData.CloudEyes.S_ModifyCarStatus;
            if (CarStatusResult.code != 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, null);
                NetDataCommon.ShowNetMsg(CarStatusResult);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, pArg);
        }
    }
}
