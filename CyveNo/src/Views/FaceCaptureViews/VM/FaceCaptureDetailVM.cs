/*
 * View model for a face capture detail window, which fetches one capture's details over HTTP and
 * shows them. SetFaceCaptureDetailCmd copies device code, name, time and object id from a capture
 * record. The loaded command then subscribes to the response event and posts a request built from
 * those values, and the closing command unsubscribes. A response is dropped unless it has a body
 * and this window's device code. On success it updates name, time and the configured flag on the
 * UI thread. The set command must run before load, or the request goes out with null fields.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceCaptureViews.VM
{
    public class FaceCaptureDetailVM: ViewModelBase
    {
        public FaceCaptureDetailVM()
        {
            // Each command only wraps a private method; none runs here, so nothing is requested
            // until the loaded command executes.
            Window_LoadedCommand = new CommandBase(new Action<object>(WindowLoad_Excute));
            Window_ClosingCommand = new CommandBase(new Action<object>(WindowClosing_Excute));
            RefleshDetailsCmd = new CommandBase(new Action<object>(RefleshDetailsExcute));
            SetFaceCaptureDetailCmd = new CommandBase(new Action<object>(SetFaceCaptureDetailExcute));
        }

        private string _deviceCode;
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set
            {
                _time = value;
                OnPropertyChanged(() => Time);
            }
        }

        private string _objectID;
        public string ObjectID
        {
            get { return _objectID; }
            set
            {
                _objectID = value;
                OnPropertyChanged(() => ObjectID);
            }
        }

        private bool _isConfig;
        public bool IsConfig
        {
            get { return _isConfig; }
            set
            {
                _isConfig = value;
                OnPropertyChanged(() => IsConfig);
            }
        }

        private string _addBtnContent;
        public string AddBtnContent
        {
            get { return _addBtnContent; }
            set
            {
                _addBtnContent = value;
                OnPropertyChanged(() => AddBtnContent);
            }
        }

        public CommandBase SetFaceCaptureDetailCmd { get; set; }
        public CommandBase RefleshDetailsCmd { get; set; }
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        /// <summary>
        /// Format applied to captureTime: four-digit year and a 24-hour clock, giving a
        /// 19-character string.
        /// </summary>
        string timeFormat = "yyyy-MM-dd HH:mm:ss";

        private void WindowLoad_Excute(object obj)
        {
            // The listener is added before the request is sent, so no reply can arrive before this
            // view model is subscribed.
            EventMgr.AddListener(S_CatchPatDetails._ID, CallBackCatchPatDetails);
            RefleshDetailsExcute(null);
        }

        private void WindowClosing_Excute(object obj)
        {
            // Removing the same delegate on close stops a closed window from reacting to later
            // replies with this event id.
            EventMgr.RemoveListener(S_CatchPatDetails._ID, CallBackCatchPatDetails);
        }


        //设置人脸抓拍详情数据
        private void SetFaceCaptureDetailExcute(object obj)
        {
            FaceCaptureAlarmDetailModel faceCapture = obj as FaceCaptureAlarmDetailModel;
            if (faceCapture != null)
            {
                DeviceCode = faceCapture.DeviceCode;
                DeviceName = faceCapture.DeviceName;
                Time = faceCapture.CaptureTime;
                ObjectID = faceCapture.ObjectID;
            }
        }

        //获取人脸抓拍详情
        private void RefleshDetailsExcute(object obj)
        {
            // Fields are read at call time, so a refresh after SetFaceCaptureDetailCmd uses the
            // new record; type is always sent as "1".
            Dictionary<string, string> dicRawData = new Dictionary<string, string>();
            dicRawData.Add("deviceCode", DeviceCode);
            dicRawData.Add("time", Time);
            dicRawData.Add("ObjectID", ObjectID);
            dicRawData.Add("type", "1");
            HttpMgr.SendPost(S_CatchPatDetails._ID, S_CatchPatDetails._URL, dicRawData);
        }

        //网络回调
        private void CallBackCatchPatDetails(Object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_CatchPatDetails catch_P_Details = pArg as S_CatchPatDetails;
 
            // Besides null checks, this discards any reply whose device code differs from the one
            // this window requested.
            if (catch_P_Details == null|| catch_P_Details?.body == null||  catch_P_Details?.deviceCode != DeviceCode)
            {
                return;
            }
            if (catch_P_Details.code == 0)
            {
                //主线程中更新界面上的抓拍详情
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸抓拍数据详情", () =>
                {
                    DeviceName = catch_P_Details.deviceName;
                    Time = catch_P_Details.body.captureTime.ToString(timeFormat);

                    if (catch_P_Details.body.SubItems != null && catch_P_Details.body.SubItems.Count > 0)
                    {

                        // Only the first sub-item decides: 0 sets IsConfig true, 1 sets it false,
                        // and any other value leaves it unchanged.
                        switch (catch_P_Details.body.SubItems[0].isConfig)
                        {
                            case 0:
                                IsConfig = true;
                                break;
                            case 1:
                                IsConfig = false;
                                break;
                        }
                    }
                });
            }
            else
            {
                // A non-zero code skips every field update and hands the whole response to the
                // shared message display.
                NetDataCommon.ShowNetMsg(pArg);
            }
        }
    }
}
