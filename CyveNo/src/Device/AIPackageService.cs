/*
 * Asks the server which AI packages are bound to a set of camera view models, and marks the
 * matching cameras when the reply arrives. Init must run first: it builds the event id from the
 * fixed package id plus a suffix, binds the response type to that id and subscribes CallBack.
 * GetPackageByDeviceCodeAsync remembers the camera list and posts the request. CallBack then
 * matches each returned key to a camera id in that list and sets the camera's AI fields on the UI
 * dispatcher.
 */
using IModelDataHandle.NetData.CloudEyes.AIPackageSearch;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    /// <summary>
    /// AI套餐服务
    /// </summary>
    class AiPackageService
    {
        /// <summary>
        /// The list from the latest request; CallBack looks cameras up here, so a newer request
        /// replaces the set that a pending reply is matched against.
        /// </summary>
        private List<CyveNo.ViewModels.CameraItemVM> _currentCameraItemVms;
        private string _sufix;
        private string _id;

        public void Init(string suffix)
        {
            _sufix = suffix;
            // The suffix keeps each instance's event id distinct, so replies reach only the
            // instance that sent the request.
            _id = S_GetPackageByDeviceCode._ID + _sufix;
            HttpMgr.BindDataType(_id, typeof(S_GetPackageByDeviceCode));
            EventMgr.AddListener(_id, CallBack);
        }
        
        private void CallBack(object obj)
        {
            // The listener removes itself on the first reply, so each Init handles one response.
            EventMgr.RemoveListener(_id, CallBack);
            S_GetPackageByDeviceCode result = obj as S_GetPackageByDeviceCode;
            if (result != null)
            {
                if (result == null || result.data == null)
                    return;
                if(_currentCameraItemVms == null)
                    return;
                foreach (var dataItem in result.data)
                {
                    if (dataItem.Value is null || dataItem.Value.Count==0) continue;
                    // Keys are device ids. The first camera with that id gets the packages, and
                    // ids with no matching camera are skipped.
                    var cameraItemVm = _currentCameraItemVms.FirstOrDefault(camera => camera.id == dataItem.Key);
                    if (cameraItemVm is null) continue;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表AI数据", () =>
                    {
                        cameraItemVm.IsAiBind = true;
                        cameraItemVm.PackageInfos = dataItem.Value;
                    }, DispatcherPriority.ContextIdle);
                }
            }
        }

        public void GetPackageByDeviceCodeAsync(List<CyveNo.ViewModels.CameraItemVM> devices)
        {
            if (!devices.Any()) return;
            // Ids are joined with commas, so cameras "a" and "b" give "a,b".
            var deviceCodes = string.Join(",", devices.Select(obj => obj.id).ToArray());
            Dictionary<string, string> dic = GetTokenRequestDic();
            dic.Add("deviceCodes", deviceCodes);
            _currentCameraItemVms = devices;
            HttpMgr.SendPost(_id, S_GetPackageByDeviceCode._URL, dic);
        }


        static Dictionary<string, string> GetTokenRequestDic()
        {
            return new Dictionary<string, string>
            {
                { "accessToken", HttpMgr.accessToken }
            };
        }
    }
}
