/*
 * Holds bindable state for an IoT motion sensor and queries its live status from the server.
 * GetLiveMsInfo resets the flags, registers PropertyStatusCallback with EventMgr under
 * S_PropertyStatus._ID, and posts the device code as JSON through HttpMgr. The callback moves to
 * the WPF dispatcher, unregisters itself, and maps each device's INFRA_DETC status to Move, Drop
 * and NoPerson. IsMsDevice must be true before GetLiveMsInfo is called, and each call adds a
 * listener that the reply removes. BullyInfo and RequestDevice are plain data shapes: the first is
 * for binding and the second is the request body.
 */
using System.Collections.Generic;
using System.Windows;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.VM;
using DrareTra.Event;
using System.Diagnostics;
using DrareTra.Helpers;
using DrareTra;
using IModelDataHandle;
using Newtonsoft.Json;
using IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.Views.IOT.Model
{
    /// <summary>
    /// Each setter raises a change notification on every assignment, even when the value is
    /// unchanged, so bound controls refresh. The three strings start as "" rather than null.
    /// </summary>
    public class BullyInfo: ViewModelBase
    {
        public bool IsBully
        {
            get
            {
                return _IsBully;
            }
            set
            {
                _IsBully = value;
                OnPropertyChanged(() => IsBully);
            }
        }

        private bool _IsBully;

        public string KeyWord
        {
            get
            {
                return _KeyWord;
            }
            set
            {
                _KeyWord = value;
                OnPropertyChanged(() => KeyWord);
            }
        }

        private string _KeyWord ="";

        public string SoundFileUrl
        {
            get
            {
                return _SoundFileUrl;
            }
            set
            {
                _SoundFileUrl = value;
                OnPropertyChanged(() => SoundFileUrl);
            }
        }

        private string _SoundFileUrl = "";

        public string BullyTime
        {
            get
            {
                return _BullyTime;
            }
            set
            {
                _BullyTime = value;
                OnPropertyChanged(() => BullyTime);
            }
        }

        private string _BullyTime="";
    }
    /// <summary>
    /// Serializes to {"deviceCode":"..."}.
    /// </summary>
    public class RequestDevice
    {
        public string deviceCode { get; set; }
    }

    /// <summary>
    /// Presence and fall flags from the motion sensor's INFRA_DETC state. Drop starts true until
    /// the first query clears it.
    /// </summary>
    public class MsDeviceInfo : ViewModelBase
    {
        /// <summary>
        /// Setting this only gates GetLiveMsInfo; it starts no request by itself.
        /// </summary>
        public bool IsMsDevice
        {
            get
            {
                return _IsMsDevice;
            }
            set
            {
                _IsMsDevice = value;
                OnPropertyChanged(() => IsMsDevice);
            }
        }

        public bool NoPerson
        {
            get
            {
                return _NoPerson;
            }
            set
            {
                _NoPerson = value;
                OnPropertyChanged(() => NoPerson);
            }
        }

        public bool Move
        {
            get
            {
                return _Move;
            }
            set
            {
                _Move = value;
                OnPropertyChanged(() => Move);
            }
        }

        public bool Drop
        {
            get
            {
                return _Drop;
            }
            set
            {
                _Drop = value;
                OnPropertyChanged(() => Drop);
            }
        }

        private bool _IsMsDevice;

        private bool _NoPerson;

        private bool _Move;

        private bool _Drop = true;

        public void GetLiveMsInfo(string iotDeviceID)
        {
            // No request is made unless IsMsDevice was set first.
            if (!IsMsDevice)
            {
                return;
            }
            // All flags read false until a reply arrives, and stay false if it fails.
            NoPerson = false;
            Move = false;
            Drop = false;
            // Registered before SendPost so the handler is already in place under the same ID that
            // the reply is raised with.
            EventMgr.AddListener(S_PropertyStatus._ID, PropertyStatusCallback);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            List<RequestDevice> devices = new List<RequestDevice>();
            devices.Add(new RequestDevice()
            {
                deviceCode = iotDeviceID
            });
            // reqParam carries a single object, e.g. {"deviceCode":"M1"}, not a list.
            string json = JsonConvert.SerializeObject(new RequestDevice() { deviceCode = iotDeviceID });
            dict.Add("reqParam", json);
            // The shared ID is what routes the reply to PropertyStatusCallback. reqParam is the
            // only form field sent.
            HttpMgr.SendPost(S_PropertyStatus._ID, S_PropertyStatus._URL, dict);
        }

        public void PropertyStatusCallback(object obj)
        {
            // Flag setters raise change events for bound controls, so the handler re-enters on the
            // UI thread before removing the listener.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Dispatcher.Invoke blocks the calling thread until the re-entered handler has
                // finished on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PropertyStatusCallback(obj);
                });
                return;
            }
            // Removed ahead of the code check so that a failed or mistyped reply also unregisters.
            // The next GetLiveMsInfo call adds the listener again.
            EventMgr.RemoveListener(S_PropertyStatus._ID, PropertyStatusCallback);
            S_PropertyStatus propertyStatus = obj as S_PropertyStatus;
            if (propertyStatus == null || propertyStatus.code != 0)
            {
                return;
            }

                   
            // With code 0, data and its propertyStatus list are read directly, so a successful
            // reply must carry both, along with each device's statusList.
            foreach (var dev in propertyStatus.data.propertyStatus)
            {
                foreach (var item in dev.statusList)
                {
                    // Only the first INFRA_DETC entry per device is read. With several devices,
                    // the last device's value wins.
                    if (item.key == "INFRA_DETC")
                    {
                        // "4" sets Move and Drop, "1" to "3" set Move only, and "0" sets NoPerson.
                        // Any other value leaves all three false.
                        if ("4" == item.value)
                        {
                            Move = true;
                            Drop = true;
                            NoPerson = false;
                        }
                        else if ("1" == item.value || "2" == item.value || "3" == item.value)
                        {
                            Move = true;
                            Drop = false;
                            NoPerson = false;

                        }
                        else if ("0" == item.value)
                        {
                            Move = false;
                            Drop = false;
                            NoPerson = true;
                        }
                        // A later device with an unrecognised value leaves the earlier device's
                        // flags in place. For example, devices reporting "0" and then "9" end with
                        // NoPerson true.
                        break;
                    }

                }
            }

        }
    }
}
