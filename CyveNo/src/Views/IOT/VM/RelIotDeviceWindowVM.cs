/*
 * Fetches the IOT devices associated with one device code and exposes them as a bindable list of
 * detail view models. Running LoadedCommand registers a listener for the
 * S_GetAssociatedbyDeviceCode event ID and posts the device code under that same ID. The callback
 * unregisters itself and either reports failure or builds one RelIotDetailVM per returned item.
 * For each item it requests an icon through IOTUtils, whose callback sets that item's Icon.
 * RelIotDetailVM and RelDeviceDetailVM hold values whose setters raise change notifications, and
 * their OnlineStatus setters also notify the derived OnlineStatusStr.
 */
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.Utils;

namespace CyveNo.Views.IOT.VM
{
    /// <summary>
    /// 关联IOT设备的VM
    /// </summary>
    public class RelIotDeviceWindowVM : ViewModelBase
    {

        /// <summary>
        /// Public field backing InfoList; assigning it directly skips the change notification. It
        /// stays null until a successful, non-empty response arrives.
        /// </summary>
        public List<RelIotDetailVM> _InfoList;

        /// <summary>
        /// A plain List raises no collection-change events, so adding items to the existing list
        /// would not be announced; only assigning a new list through this setter is.
        /// </summary>
        public List<RelIotDetailVM> InfoList
        {
            get
            {
                return this._InfoList;
            }
            set
            {
                this._InfoList = value;
                base.OnPropertyChanged<List<RelIotDetailVM>>(() => this.InfoList);
            }
        }

        /// <summary>
        /// Sent as the deviceCode form value when the command runs; the empty default keeps the
        /// request value non-null unless the constructor is given null.
        /// </summary>
        private string deviceCode = "";
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return deviceCode;
            }
            set
            {
                deviceCode = value;
                base.OnPropertyChanged<string>(() => this.DeviceCode);
            }
        }


        private string deviceName = "";
        /// <summary>
        /// 设备名字
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                base.OnPropertyChanged<string>(() => this.DeviceName);
            }
        }


        /// <summary>
        /// Collapsed by default, but the constructor always overwrites it with its optional
        /// argument, which also defaults to Collapsed.
        /// </summary>
        private Visibility isReletedIOT = Visibility.Collapsed;
        /// <summary>
        /// 关联IOT显示状态
        /// </summary>
        public Visibility IsReleatedIOT
        {
            get
            {
                return isReletedIOT;
            }
            set
            {
                isReletedIOT = value;
                base.OnPropertyChanged<Visibility>(() => this.IsReleatedIOT);
            }
        }

        /// <summary>
        /// Assigned once in the constructor; executing it starts the associated-device query.
        /// </summary>
        public CommandBase LoadedCommand { get; set; }


        /// <summary>
        /// Values go through the property setters, so notifications are raised even during
        /// construction; the command is created last and wraps LoadedCommand_Excute.
        /// </summary>
        public RelIotDeviceWindowVM(string deviceCode,string deviceName,Visibility _isReleated=Visibility.Collapsed)
        {
            this.DeviceCode = deviceCode;
            this.DeviceName = deviceName;
            this.IsReleatedIOT = _isReleated;
            LoadedCommand =new CommandBase(LoadedCommand_Excute);

        }

        /// <summary>
        /// The listener is added before the post, so a reply dispatched under this ID has a handler
        /// attached. The command parameter is ignored.
        /// </summary>
        private void LoadedCommand_Excute(object obj)
        {
            // The single form field reads DeviceCode at execution time, so a code changed after
            // construction is the one sent.
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                { "deviceCode", this.DeviceCode }
            };

            EventMgr.AddListener(IModelDataHandle.NetData.S_GetAssociatedbyDeviceCode._ID, CallBackQueryDevice);
            HttpMgr.SendPost(IModelDataHandle.NetData.S_GetAssociatedbyDeviceCode._ID, IModelDataHandle.NetData.S_GetAssociatedbyDeviceCode._URL, dict);

        }


        /// <summary>
        /// Removes itself first, so each registration handles a single reply; running the command
        /// again registers a new listener.
        /// </summary>
        private void CallBackQueryDevice(object pArgs)
        {
            EventMgr.RemoveListener(IModelDataHandle.NetData.S_GetAssociatedbyDeviceCode._ID, CallBackQueryDevice);

            // Any argument that is not this response type becomes null, and the callback then does
            // nothing more.
            IModelDataHandle.NetData.S_GetAssociatedbyDeviceCode s_GetAssociatedbyDeviceCode = pArgs as IModelDataHandle.NetData.S_GetAssociatedbyDeviceCode;
            if (s_GetAssociatedbyDeviceCode != null)
            {
                // A nonzero code is treated as failure: the message is shown, an error is logged
                // and InfoList is left unchanged.
                if (s_GetAssociatedbyDeviceCode.code != 0)
                {
                    NetDataCommon.ShowNetMsg(s_GetAssociatedbyDeviceCode);
                    LogHelper.WriteLog("根据查询关联IOT设备失败", LogType.ERROR, "", "");
                    return;
                }
                else
                {
                    // A null or empty data list also leaves InfoList as it was, so an earlier
                    // result stays in place.
                    if (s_GetAssociatedbyDeviceCode.data != null && s_GetAssociatedbyDeviceCode.data.Count > 0)
                    {
                        // A new list is filled and then replaces the old one, so the property
                        // change is raised once, after the items are added.
                        List<RelIotDetailVM> list = new List<RelIotDetailVM>();

                        foreach (var item in s_GetAssociatedbyDeviceCode.data)
                        {
                            // Each response item is copied field by field; deviceSource is stored
                            // as text via ToString.
                            var model = new RelIotDetailVM
                            {
                                 DeviceCode= item.deviceCode,
                                  OnlineStatus= item.onlineStatus,
                                   DeviceName= item.deviceName,
                                   DeviceSource= item.deviceSource.ToString(),
                                   CategoryId= item.categoryId
                            };

                            // A separate IOTUtils per item; the callback closes over this item's
                            // model, so each icon lands on its own row.
                            IOTUtils iotUtils = new IOTUtils();

                            iotUtils.GetIcon(item.deviceCode, url =>
                            {
                                // Icon raises its own change notification, so an icon delivered
                                // after InfoList is assigned still reaches a bound row.
                                model.Icon = url;

                            });

                            // The model is added whether or not its icon has been set yet.
                            list.Add(model);
                        }

                        this.InfoList = list;
                    }

                }
            }
        }

    }

    /// <summary>
    /// 关联设备的详情
    /// </summary>
    public class RelIotDetailVM : ViewModelBase
    {

        /// <summary>
        /// Holds the string passed back by IOTUtils.GetIcon; it stays null until that callback
        /// runs.
        /// </summary>
        private string _Icon;
        /// <summary>
        /// 图标
        /// </summary>
        public string Icon
        {
            get
            {
                return this._Icon;
            }
            set
            {
                this._Icon = value;
                base.OnPropertyChanged<string>(() => this.Icon);
            }
        }


        private string deviceCode;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return deviceCode;
            }
            set
            {
                deviceCode = value;
                base.OnPropertyChanged<string>(() => this.DeviceCode);
            }
        }

        private string deviceName;
        /// <summary>
        /// 设备名字
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                base.OnPropertyChanged<string>(() => this.DeviceName);
            }
        }


        /// <summary>
        /// False by default, so OnlineStatusStr reads offline until a value is set.
        /// </summary>
        private bool onlineStatus = false;
        /// <summary>
        /// 在线状态
        /// </summary>
        public bool OnlineStatus
        {
            get
            {
                return onlineStatus;
            }
            set
            {
                onlineStatus = value;
                base.OnPropertyChanged<bool>(() => this.OnlineStatus);
                // OnlineStatusStr has no field or setter, so notifying it here is the only way its
                // displayed text is refreshed when the status changes.
                base.OnPropertyChanged<string>(() => this.OnlineStatusStr);
            }
        }

        /// <summary>
        /// 状态显示
        /// </summary>
        public string OnlineStatusStr
        {
            get
            {
                // False maps to the offline text and true to the online text; for example,
                // onlineStatus true from the response makes this return 在线.
                if (OnlineStatus == false)
                {
                    return "离线";
                }
                else
                {
                    return "在线";
                }
            }
        }


        /// <summary>
        /// Holds the text form of the response's deviceSource, filled by CallBackQueryDevice.
        /// </summary>
        private string deviceSource;
        /// <summary>
        /// 设备来源
        /// </summary>
        public string DeviceSource
        {
            get
            {
                return deviceSource;
            }
            set
            {
                deviceSource = value;
                base.OnPropertyChanged<string>(() => this.DeviceSource);
            }
        }

        /// <summary>
        /// Copied straight from the response's categoryId when the list is built.
        /// </summary>
        private string categoryId;

        /// <summary>
        /// 设备类别
        /// </summary>
        public string CategoryId
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
                base.OnPropertyChanged<string>(() => this.CategoryId);
            }
        }
    }

    /// <summary>
    /// Follows the same notifying-property pattern as RelIotDetailVM, with capture and video pop-up
    /// flags in place of icon, source and category; nothing in this file creates it.
    /// </summary>
    public class RelDeviceDetailVM : ViewModelBase
    {


        private string deviceCode;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return deviceCode;
            }
            set
            {
                deviceCode = value;
                base.OnPropertyChanged<string>(() => this.DeviceCode);
            }
        }

        /// <summary>
        /// False by default, like the other flags here; setting it only stores the value and
        /// notifies.
        /// </summary>
        private bool openCapture = false;
        /// <summary>
        /// 入口布控标记
        /// </summary>
        public bool OpenCapture
        {
            get
            {
                return openCapture;
            }
            set
            {
                openCapture = value;
                base.OnPropertyChanged<bool>(() => this.OpenCapture);
            }
        }

        private bool openVideoPopUp = false;
        /// <summary>
        /// 摄像头弹出标记
        /// </summary>
        public bool OpenVideoPopUp
        {
            get
            {
                return openVideoPopUp;
            }
            set
            {
                openVideoPopUp = value;
                base.OnPropertyChanged<bool>(() => this.OpenVideoPopUp);
            }
        }


        private bool onlineStatus = false;
        /// <summary>
        /// 在线状态
        /// </summary>
        public bool OnlineStatus
        {
            get
            {
                return onlineStatus;
            }
            set
            {
                onlineStatus = value;
                base.OnPropertyChanged<bool>(() => this.OnlineStatus);
                // As in RelIotDetailVM, the derived status text is notified together with the flag
                // it depends on.
                base.OnPropertyChanged<string>(() => this.OnlineStatusStr);
            }
        }

        /// <summary>
        /// 状态显示
        /// </summary>
        public string OnlineStatusStr
        {
            get
            {
                if (OnlineStatus == false)
                {
                    return "离线";
                }
                else
                {
                    return "在线";
                }
            }
        }

        private string deviceName;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                base.OnPropertyChanged<string>(() => this.DeviceName);
            }
        }

        /// <summary>
        /// A public field rather than a property, so changes to it raise no notification.
        /// </summary>
        public int deviceTreeType;
    }
}
