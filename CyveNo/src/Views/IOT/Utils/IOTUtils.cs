/*
 * Fetches a device model icon URL from the cloud service and passes it to a caller's callback on
 * the UI thread. GetIcon builds a fresh sequence id, binds the response type to it, registers
 * OnBatchGetDeviceModelIcon under that id and posts the device code. It also passes the device
 * code and callback, which the handler reads back as the second and third items of its argument
 * array. The handler drops the listener, moves itself onto the dispatcher thread if needed, and
 * looks up the icon for that device code in the response data.
 */
using IModelDataHandle;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using NetData = IModelDataHandle.NetData;

namespace CyveNo.Views.IOT.Utils
{
    class IOTUtils
    {
        /// <summary>
        /// Holds the id of the latest GetIcon request, so the handler clears the listener
        /// registered under it.
        /// </summary>
        private string seqid = "";
        static long index = 0;

        /// <summary>
        /// 批量获取设备型号图标
        /// </summary>
        internal void GetIcon(string deviceCode, Action<string> callback)
        {
            // The static counter keeps ids unique across instances, e.g.
            // "CyveNo.Views.IOT.Utils.IOTUtils0", then "...1".
            seqid = this.GetType()?.ToString() + (index++).ToString();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCodes", deviceCode);
            HttpMgr.BindDataType(seqid, typeof(NetData.CloudEyes.S_BatchGetDeviceModelIcon));
            EventMgr.AddListener(seqid, OnBatchGetDeviceModelIcon);
            HttpMgr.SendPost(seqid, NetData.CloudEyes.S_BatchGetDeviceModelIcon._URL, dict,deviceCode, callback);
        }
        private void OnBatchGetDeviceModelIcon(object pArg)
        {
            // Cleared first, before the thread switch, so a re-entered call on the dispatcher does
            // not depend on the listener still existing.
            EventMgr.ClearListener(seqid);
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnBatchGetDeviceModelIcon(pArg);
                });
                return;
            }
            object[] args = pArg as object[];
            NetData.CloudEyes.S_BatchGetDeviceModelIcon data = args[0] as NetData.CloudEyes.S_BatchGetDeviceModelIcon;
            string key = args[1] as string;
            Action<string> callback = args[2] as Action<string>;
            if (data != null && data.code == 0)
            {
               // The response data is parsed as a JSON object keyed by device code. For
               // deviceCodes "A1", the callback gets the string under "A1", or null if absent.
               // When code is not 0 the callback is never called.
               var json_data = Newtonsoft.Json.Linq.JObject.Parse(data.data.ToString());
                callback?.Invoke((string)json_data[key]);
            }
        }
    }

}
