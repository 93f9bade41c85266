/*
 * Relays four kinds of network responses about face and AI features to UI-facing events, after
 * checking each response's result code. Init must run before any response arrives, because it
 * registers the callbacks with EventMgr. Each callback does nothing on a null payload. On a
 * nonzero code it shows the message through NetDataCommon.ShowNetMsg, and it forwards the payload
 * only on success. The AI-device and face-control callbacks also raise their notify event with
 * null on failure, so subscribers always hear back. The device-status, switch and one face-control
 * path receive an object array and pass the whole array on.
 */
using System;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    public class FaceAIMgr
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            EventMgr.AddListener(S_GetAIdeviceByPage._ID, CallBackGetAIdeviceByPage);
            // The response ID is joined with "FaceSettingVM", so this listener is keyed on that
            // combined string rather than on the bare status ID.
            EventMgr.AddListener(S_GetDeviceStatus._ID + "FaceSettingVM", CallBackOnDeviceLineState);
            EventMgr.AddListener(S_GetFaceSwitch._ID, CallBackGetFaceSwitch);
            EventMgr.AddListener(S_GetFaceControlList._ID, CallBackGetFaceControlList);
        }
        #region 人脸告警配置
        /// <summary>
        /// 获取带AI分析功能设备列表
        /// </summary>
        /// <param name="pArg"></param>
        private static void CallBackGetAIdeviceByPage(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_GetAIdeviceByPage data = pArg as S_GetAIdeviceByPage;
            // On failure, subscribers get a null payload after the message is shown, so they can
            // tell a failed page from an empty one.
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                EventMgr.TriggerEvent(EventId.NotifyAIdeviceByPageMsg, null);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyAIdeviceByPageMsg, data);
        }
        /// <summary>
        /// 设备在线状态
        /// </summary>
        /// <param name="pArg"></param>
        private static void CallBackOnDeviceLineState(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] arg = pArg as object[];
            // The payload is expected to be an object array of at least three items, with the
            // status response at index 0; shorter or non-array payloads are dropped silently.
            if (arg != null && arg.Length > 2)
            {
                S_GetDeviceStatus data = arg[0] as S_GetDeviceStatus;
                int flag = Convert.ToInt32(arg[2]);
                if (data == null)
                {
                    return;
                }
                if (data.code != 0)
                {
                    NetDataCommon.ShowNetMsg(data);
                    return;
                }
                // The whole array is forwarded, not just the response, so subscribers can still
                // read the other elements.
                EventMgr.TriggerEvent(EventId.DeviceLineState, pArg);
            }
        }
        #endregion
        #region 人脸开关设置
        /// <summary>
        /// 获取人脸开关设置
        /// </summary>
        /// <param name="pArg"></param>
        private static void CallBackGetFaceSwitch(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The payload is an object array whose first element is the switch response.
            S_GetFaceSwitch data = (pArg as object[])[0] as S_GetFaceSwitch;
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyGetFaceSwitchMsg, pArg);
        }
        #endregion
        #region 人脸布控相关
        /// <summary>
        /// 获取布控列表
        /// </summary>
        /// <param name="pArg"></param>
        private static void CallBackGetFaceControlList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // This response arrives in two shapes. A bare response goes to the face-config event,
            // and an object array with the response first goes to the face-control event. Both
            // paths raise their event with null before showing the error.
            if (pArg is S_GetFaceControlList)
            {//人脸配置回调
                if ((pArg as S_GetFaceControlList).code != 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyFaceConfigGetFaceControlListMsg, null);
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                EventMgr.TriggerEvent(EventId.NotifyFaceConfigGetFaceControlListMsg, pArg);
            }
            else
            {
                S_GetFaceControlList data = (pArg as object[])[0] as S_GetFaceControlList;
                if (data.code != 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyFaceControlGetFaceControlListMsg, null);
                    NetDataCommon.ShowNetMsg(data);
                    return;
                }
                EventMgr.TriggerEvent(EventId.NotifyFaceControlGetFaceControlListMsg, pArg);
            }
        }
        #endregion
    }
}
