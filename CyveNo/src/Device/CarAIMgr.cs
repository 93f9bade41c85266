/*
 * Relays four kinds of car and AI device server replies to application events, and shows the
 * server message when a reply carries a non-zero code. Init must run before the requests are sent,
 * so that the listeners exist. The page query passes its reply object straight through. The
 * device-status and car-switch replies arrive as object arrays whose first element is the
 * response, and the whole array is forwarded. The car-status modify reply may come in either
 * shape.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System.Windows;
using System.Windows.Interop;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Event;
using CyveNo.Event;
using IModelDataHandle.NetData;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    public class CarAIMgr
    {
        public static void Init()
        {
            EventMgr.AddListener(S_GetAICardeviceByPage._ID, CallBackGetAIdeviceByPage);
            // This listener uses the status id plus a suffix, so it receives only replies to
            // status requests sent under that suffixed id.
            EventMgr.AddListener(S_GetDeviceStatus._ID + "CarSettingVM", CallBackOnDeviceLineState);

            //获取盒子开关
            EventMgr.AddListener(S_GetCarSwitch._ID, CallBackGetCarSwitch);

            //车辆套餐配置
            EventMgr.AddListener(S_ModifyCarStatus._ID, CallBackGetCarControlList);
        }

        /// <summary>
        /// 通过分页获取设备列表
        /// </summary>
        /// <param name="pArg">返回列表数据</param>
        private static void CallBackGetAIdeviceByPage(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetAICardeviceByPage s_GetAICardeviceByPage = pArg as S_GetAICardeviceByPage;
            // On failure, null is published so subscribers can reset their page. The cast is not
            // checked, so pArg must be this response type before code is read.
            if (s_GetAICardeviceByPage.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                EventMgr.TriggerEvent(EventId.NotifyAICardeviceByPageMsg, null);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyAICardeviceByPageMsg, s_GetAICardeviceByPage);
        }

        private static void CallBackOnDeviceLineState(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // args[0] is the response. The other elements reach DeviceLineState subscribers
            // unchanged, because the whole array is republished.
            var args = pArg as object[];
            var s_stData = args[0] as S_GetDeviceStatus;
            // A failed status reply raises no event at all, while the page and car-control
            // callbacks publish null on failure.
            if (s_stData.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_stData);
                return;
            }

            EventMgr.TriggerEvent(EventId.DeviceLineState, pArg);
        }

        private static void CallBackGetCarSwitch(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var args = pArg as object[];
            // The same array shape as the status reply; on success the whole array is forwarded to
            // NotifyGetCarSwitchMsg subscribers.
            var s_stData = args[0] as S_GetCarSwitch;
            if (s_stData.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_stData);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyGetCarSwitchMsg, pArg);
        }

        private static void CallBackGetCarControlList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // Both a bare response and an object array carry the result. In either shape, null is
            // published before the message is shown on failure.
            if (pArg is S_ModifyCarStatus)
            {
                if ((pArg as S_ModifyCarStatus).code != 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, null);
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, pArg);
                return;
            }

            var args = pArg as object[];
            var s_stData = args[0] as S_ModifyCarStatus;
            if (s_stData.code != 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, null);
                NetDataCommon.ShowNetMsg(s_stData);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyCarConfigGetCarControlListMsg, pArg);
        }
    }
}
