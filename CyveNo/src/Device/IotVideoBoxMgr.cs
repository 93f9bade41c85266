/*
 * Keeps track of the linked live video window so that at most one is open at a time. An open
 * request builds a key from two device codes, is refused while any key is recorded, records the
 * key, and then creates and shows the window through the UI invoke helper. A close request removes
 * the key given as a string. Init and Dispose add and remove the same pair of listeners.
 */
using System.Collections.Generic;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.IOT;
using CyveNo.Views.IOT.VM;

namespace CyveNo.Device
{
    public class IotVideoBoxMgr
    {
        /// <summary>
        /// Holds the keys of open windows. CheckCanOpen keeps it at no more than one entry.
        /// </summary>
        public static List<string> videoBoxList = new List<string>();

        public static void Init()
        {
            EventMgr.AddListener(EventId.NotifyOpenMsgLiveBox, OnOpenMsgLiveBox);
            EventMgr.AddListener(EventId.NotifyCloseMsgLiveBox, OnCloseMsgLiveBox);
        }

        public static void Dispose()
        {
            EventMgr.RemoveListener(EventId.NotifyOpenMsgLiveBox, OnOpenMsgLiveBox);
            EventMgr.RemoveListener(EventId.NotifyCloseMsgLiveBox, OnCloseMsgLiveBox);
        }
        
        public static void OnOpenMsgLiveBox(object pArg)
        {
            string fuid = "";
            if (pArg is IotLiveVideoDto)
            {
                IotLiveVideoDto dto = pArg as IotLiveVideoDto;
                // The key joins the two codes with no separator; for example "A1" and "B2" give
                // "A1B2". A close request must pass this exact string, or the key stays and every
                // later open request is refused.
                fuid = dto.iotDeviceCode + dto.freDeviceCode;
            }
            else if (pArg is MsgMoveModel)
            {
                MsgMoveModel dto = pArg as MsgMoveModel;
                fuid = dto.IotDeviceCode + dto.DeviceCode;
            }

            // A payload of any other type leaves the key empty, so nothing is opened.
            if (string.IsNullOrWhiteSpace(fuid))
            {
                return;
            }
            if (!CheckCanOpen(fuid)) return;
            // The key is recorded before the window is created, so another open request that
            // arrives in the meantime is already refused.
            videoBoxList.Add(fuid);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("打开联动直播窗口", () =>
            {
                IoTLiveVideoWindow window = new IoTLiveVideoWindow(pArg);
                window.Show();
            });
        }
        
        public static void OnCloseMsgLiveBox(object pArg)
        {
            // A non-string payload gives null here, and Contains then finds nothing to remove.
            string iotCode = pArg as string;
            if (videoBoxList.Contains(iotCode))
            {
                videoBoxList.Remove(iotCode);
            }
        }
        public static bool CheckCanOpen(string id)
        {
            // Returns true only while no key is recorded; the id passed in does not change the
            // result.
            return videoBoxList.Count <= 0;
        }
    }
}
