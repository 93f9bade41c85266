/*
 * Backs a detail view of one camera's video service package as a single shared view model,
 * exposing bindable text and image properties. Running the load command first copies any package
 * data already cached on the selected camera into those properties. It then sends a POST for the
 * device's bound video info, and the reply overwrites the same properties on the UI dispatcher.
 * The camera item must be assigned before loading. The cancel command closes the window that hosts
 * the clicked button.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Models;
using CyveNo.ViewModels;

namespace CyveNo.Views.DevicePackage.Vms
{
    /// <summary>
    /// One shared instance serves every detail view, so state left from one camera stays visible
    /// until the next load overwrites it.
    /// </summary>
    public class VideoServicePackageDetailVM :ViewModelBase
    {
        /// <summary>
        /// Marked volatile so a thread that sees a non-null value in the unlocked check also sees a
        /// fully constructed object.
        /// </summary>
        private static volatile VideoServicePackageDetailVM _instance = null;
        private static readonly object Obj = new object();

        private string _packageName;

        private string _packageType;

        private string _AccessNumber;
        private string _ProductAccessNumber;
        private string _OpeningDate;
        private string _EndingDate;
        private string _OpeningNumber;
        private string _AvailableNumber;

        private ImageSource _iconImageUrl;

        private System.Windows.Media.ImageSource _DeviceIconSource;
        private string _deviceName;
        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from creating two
        /// instances.
        /// </summary>
        public static VideoServicePackageDetailVM Instance()
        {
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                    {
                        _instance = new VideoServicePackageDetailVM();
                    }
                }
            }

            return _instance;
        }

        public string PackageName
        {
            get
            {
                return this._packageName;
            }

            set
            {
                this._packageName = value;
                this.OnPropertyChanged(() => this.PackageName);
            }
        }

        public string PackageType
        {
            get
            {
                return this._packageType;
            }
            set
            {
                this._packageType = value;
                this.OnPropertyChanged(() => this.PackageType);
            }
        }

        public string AccessNumber
        {
            get
            {
                return this._AccessNumber;
            }

            set
            {
                this._AccessNumber = value;
                this.OnPropertyChanged(() => this.AccessNumber);
            }
        }

        public string ProductAccessNumber
        {
            get
            {
                return this._ProductAccessNumber;
            }
            set
            {
                this._ProductAccessNumber = value;
                this.OnPropertyChanged(() => this.ProductAccessNumber);
            }
        }

        public string OpeningDate
        {
            get
            {
                return this._OpeningDate;
            }

            set
            {
                this._OpeningDate = value;
                this.OnPropertyChanged(() => this.OpeningDate);
            }
        }

        public string EndingDate
        {
            get
            {
                return this._EndingDate;
            }
            set
            {
                this._EndingDate = value;
                this.OnPropertyChanged(() => this.EndingDate);
            }
        }

        public string OpeningNumber
        {
            get
            {
                return this._OpeningNumber;
            }
            set
            {
                this._OpeningNumber = value;
                this.OnPropertyChanged(() => this.OpeningNumber);
            }
        }

        public string AvailableNumber
        {
            get
            {
                return this._AvailableNumber;
            }
            set
            {
                this._AvailableNumber = value;
                this.OnPropertyChanged(() => this.AvailableNumber);
            }
        }



        public ImageSource IconImageUrl
        {
            get
            {
                return this._iconImageUrl;
            }
            set
            {
                this._iconImageUrl = value;
                this.OnPropertyChanged(() => this.IconImageUrl);
            }
        }

        public ImageSource DeviceIconSource
        {
            get
            {
                return this._DeviceIconSource;
            }
            set
            {
                this._DeviceIconSource = value;
                this.OnPropertyChanged(() => this.DeviceIconSource);
            }
        }

        public CommandBase PackageDetailLoadCommand { get; set; }
        public CommandBase PackageDetailCheckCommand { get; set; }
        public CommandBase PackageDetailSearchCommand { get; set; }
        public CommandBase OpenBuyPackageCommand { get; set; }
        public CommandBase CancelCommand { get; set; }
        public CommandBase ConfirmUseCommand { get; set; }

        /// <summary>
        /// Input for loading: the caller sets the selected camera here before the load command
        /// runs, and every value shown comes from it or from the server reply keyed by its id.
        /// </summary>
        public CameraItemVM m_CameraItemVM { get; set; }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                this._deviceName = value;
                this.OnPropertyChanged(() => this.DeviceName);
            }
        }

        /// <summary>
        /// Private so that instances come only from the singleton accessor.
        /// </summary>
        private VideoServicePackageDetailVM()
        {
            CancelCommand = new CommandBase(this.CancelExcute, null);
            PackageDetailLoadCommand = new CommandBase(this.PackageDetailLoadExcute, null);
        }

        /// <summary>
        /// Fills the view in two stages: cached package data on the camera gives an immediate
        /// display, then a server request for bound video info refreshes the same properties when
        /// its reply arrives.
        /// </summary>
        private void PackageDetailLoadExcute(object obj)
        {
            if (m_CameraItemVM != null)
            {
                DeviceName = m_CameraItemVM.DisplayName;
                // The device icon is a fixed image under the current skin's directory prefix,
                // whatever the device's state.
                DeviceIconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Tree/iCON_Divers_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
                if (m_CameraItemVM.packageData != null)
                {
                    // A null package type becomes an empty string, which falls to the basic branch
                    // below.
                    PackageType =  m_CameraItemVM.packageData.PackageType==null?"": m_CameraItemVM.packageData.PackageType;
                    // Only the exact string "2" selects the smart-edition name and the upgrade
                    // icon; any other value, including empty, gets the basic name and icon.
                    if (PackageType == "2")
                    {
                        PackageName = "视频汇聚智能版服务月包";
                        IconImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Package/iCON_Service-Update.png", UriKind.RelativeOrAbsolute));

                    }
                    else
                    {
                        PackageName = "视频汇聚基础版服务月包";
                        IconImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Package/iCON_Service-Basic.png", UriKind.RelativeOrAbsolute));
                    }
                    // These values are copied as they are, so a null here stays null, while the
                    // two counts below are turned into empty strings.
                    AccessNumber = m_CameraItemVM.packageData.AccessNumber;
                    ProductAccessNumber = m_CameraItemVM.packageData.ProductAccessNumber;
                    OpeningDate = m_CameraItemVM.packageData.OpeningDate;
                    OpeningNumber = m_CameraItemVM.packageData.OpeningNumber==null? "" : m_CameraItemVM.packageData.OpeningNumber;
                    AvailableNumber = m_CameraItemVM.packageData.AvailableNumber==null ? "" : m_CameraItemVM.packageData.AvailableNumber;

                    EndingDate = m_CameraItemVM.packageData.EndingDate;
                }
            }

            // The listener is registered on every load and removed in the callback only once a
            // non-null reply arrives, so the callback and the request are paired through the
            // message id.
            EventMgr.AddListener(S_GetBindVideoInfo._ID, this.CallBackGetVideoGatherList);
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The server identifies the device by its id and tree type taken from the camera item.
            param.Add("deviceCode", m_CameraItemVM.id);
            param.Add("treeType", m_CameraItemVM.treeType);
            HttpMgr.SendPost(S_GetBindVideoInfo._ID, S_GetBindVideoInfo._URL, param);

        }

        /// <summary>
        /// Handles the bound-video-info reply: a code of 0 means success, and any other code is
        /// shown to the user through the shared network message helper.
        /// </summary>
        private void CallBackGetVideoGatherList(object pArg)
        {
            if (pArg != null)
            {
                EventMgr.RemoveListener(S_GetBindVideoInfo._ID, this.CallBackGetVideoGatherList);
                var pNetData = pArg as S_GetBindVideoInfo;
                if (pNetData.code == 0)
                {
                    // A successful reply without bound video info returns quietly, leaving the
                    // values filled from the cached package data.
                    if (pNetData.data == null || pNetData.data.bindVideoInfo == null)
                    {
                        return;
                    }

                    // Property updates are posted to the application UI dispatcher at Background
                    // priority, so they run on the UI thread after more urgent work.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("加载待绑定套餐信息列表", () =>
                    {
                        // The numeric gather type is turned into text, for example 2 becomes "2",
                        // so it reads the same as the cached package type set during load.
                        PackageType = (""+pNetData.data.bindVideoInfo.videoGatherType) == null ? "" : "" + pNetData.data.bindVideoInfo.videoGatherType;
                        // Same rule as during load: type 2 gets the smart-edition name and upgrade
                        // icon, and every other value gets the basic ones.
                        if (pNetData.data.bindVideoInfo.videoGatherType == 2)
                        {
                            PackageName = "视频汇聚智能版服务月包";
                            IconImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Package/iCON_Service-Update.png", UriKind.RelativeOrAbsolute));

                        }
                        else
                        {
                            PackageName = "视频汇聚基础版服务月包";
                            IconImageUrl = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Package/iCON_Service-Basic.png", UriKind.RelativeOrAbsolute));
                        }
                        AccessNumber = pNetData.data.bindVideoInfo.accNum;
                        ProductAccessNumber = pNetData.data.bindVideoInfo.subAccNum;
                        OpeningDate = pNetData.data.bindVideoInfo.createTime;
                        // Concatenating with an empty string turns the numeric counts into text,
                        // for example an open count of 5 becomes "5".
                        OpeningNumber = "" + pNetData.data.bindVideoInfo.openCount;
                        AvailableNumber = "" + pNetData.data.bindVideoInfo.noCount;

                        EndingDate = pNetData.data.bindVideoInfo.endTime;

                    }, DispatcherPriority.Background);

                }
                else
                {
                    NetDataCommon.ShowNetMsg(pNetData);
                }
            }
        }

        /// <summary>
        /// Expects the command parameter to be the clicked Button; it finds the window that hosts
        /// that button and closes it, and a null parameter does nothing.
        /// </summary>
        private void CancelExcute(object obj)
        {

            if (obj != null)
            {
                Window settingWindow = Window.GetWindow((Button)obj);
                settingWindow.Close();
            }
        }

    }
}
