/*
 * Turns four kinds of network reply into application events, each gated on the reply's code field.
 * Init registers the handlers. A reply with code 0 is passed on under its own event id. A nonzero
 * code is shown to the user through NetDataCommon.ShowNetMsg. For the device page and face control
 * list replies, the failure also sends a null payload, so listeners still get an event. Init must
 * run before any reply arrives, or the reply is not passed on.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    /// <summary>
    /// 人脸配置改为AI配置模式
    /// </summary>
    public class FaceAIMgr
    {
        public static void Init()
        {
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetAIdeviceByPage._ID, CallBackGetAIdeviceByPage);
            // The key joins the status id with the "FaceSettingVM" suffix, so only status replies
            // published under that combined key reach this handler.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceStatus._ID + "FaceSettingVM", CallBackOnDeviceLineState);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetFaceSwitch._ID, CallBackGetFaceSwitch);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetFaceControlList._ID, CallBackGetFaceControlList);
        }

        private static void CallBackGetAIdeviceByPage(object pArg)
        {
            if (pArg == null) return;
            S_GetAIdeviceByPage reply = pArg as S_GetAIdeviceByPage;
            if (reply.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                // On failure the notification is still sent, with null, so a listener can tell a
                // failed request from one with no answer yet.
                EventMgr.TriggerEvent(EventId.NotifyAIdeviceByPageMsg, null);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyAIdeviceByPageMsg, reply);
        }

        private static void CallBackOnDeviceLineState(object pArg)
        {
            if (pArg == null) return;
            object[] objs = pArg as object[];
            // The payload is expected to be an array of at least three items: the status reply at
            // index 0 and a value at index 2 that Convert.ToInt32 can read.
            if (objs != null && objs.Length > 2)
            {
                var status = objs[0] as S_GetDeviceStatus;
                var subvendorId = Convert.ToInt32(objs[2]);

                if (status == null) return;
                if (status.code != 0)
                {
                    NetDataCommon.ShowNetMsg(status);
                    return;
                }
                // The whole array is passed on, not just the status, so listeners can read the
                // other items themselves.
                EventMgr.TriggerEvent(EventId.DeviceLineState, pArg);
            }
        }

        private static void CallBackGetFaceSwitch(object pArg)
        {
            if (pArg == null) return;
            object[] objs = pArg as object[];
            S_GetFaceSwitch reply = objs[0] as S_GetFaceSwitch;

            if (reply.code != 0)
            {
                NetDataCommon.ShowNetMsg(reply);
                return;
            }
            // The whole array is passed on, with the reply at index 0, matching what
            // CallBackOnDeviceLineState does.
            EventMgr.TriggerEvent(EventId.NotifyGetFaceSwitchMsg, pArg);
        }

        private static void CallBackGetFaceControlList(object pArg)
        {
            if (pArg == null) return;
            // Two payload shapes are told apart here. A bare reply goes out as the face config
            // event. An array with the reply at index 0 goes out as the face control event.
            if (pArg is S_GetFaceControlList)
            {
                var dto = pArg as S_GetFaceControlList;
                if (dto.code != 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyFaceConfigGetFaceControlListMsg, null);
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }

                EventMgr.TriggerEvent(EventId.NotifyFaceConfigGetFaceControlListMsg, pArg);
                return;
            }
            object[] objs = pArg as object[];
            S_GetFaceControlList reply = objs[0] as S_GetFaceControlList;
            if (reply.code != 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyFaceControlGetFaceControlListMsg, null);
                NetDataCommon.ShowNetMsg(reply);
                return;
            }
            EventMgr.TriggerEvent(EventId.NotifyFaceControlGetFaceControlListMsg, pArg);
        }
    }
}
