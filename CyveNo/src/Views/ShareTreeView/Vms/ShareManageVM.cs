/*
 * Backs the share management window, which lists devices shared with the current user, and each
 * row shows a masked host phone, activation status and an icon. Rows come first from a
 * List<DeviceItem> passed to the constructor and later from refresh events, and SetDataList
 * converts both. The window's load and close commands add and remove three EventMgr listeners, so
 * the callbacks run only while the window is open. A row action either opens an activation dialog
 * or posts a removal request. Activation and removal replies show a tip and post a new share-list
 * request, and the NotifyRefreshDeviceShareWindow event hides the loading overlay and rebuilds the
 * rows.
 */
using IModelDataHandle.NetData.CloudEyes;
using Lierda.WPFHelper;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.DeviceShare;
using CyveNo.ViewModels;

namespace CyveNo.Views.ShareTreeView.Vms
{
    /// <summary>
    /// 分享管理ViewModel
    /// </summary>
    public class ShareManageVM : ViewModelBase
    {
        private Visibility _tipVisiable = Visibility.Collapsed;
        private string _tipContext = "";
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// The load command registers the event listeners and the closing command removes them, so
        /// both must run for the callbacks to stay limited to the window's lifetime.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        /// <summary>
        /// 列表数据
        /// </summary>
        public List<ShareManageModel> ShareDataList { get; set; } = new List<ShareManageModel>();
        public Visibility TipVisiable
        {
            get
            {
                return _tipVisiable;
            }
            set
            {
                this._tipVisiable = value;
                this.OnPropertyChanged(() => this.TipVisiable);
            }
        }
        public string TipContext
        {
            get
            {
                return _tipContext;
            }
            set
            {
                this._tipContext = value;
                this.OnPropertyChanged(() => this.TipContext);
            }
        }
        public Visibility LoadingVisiable
        {
            get
            {
                return _loadingVisiable;
            }
            set
            {
                this._loadingVisiable = value;
                this.OnPropertyChanged(() => this.LoadingVisiable);
            }
        }

        /// <summary>
        /// A non-null argument is expected to be a List&lt;DeviceItem&gt;, and any other type
        /// becomes null and yields an empty list.
        /// </summary>
        public ShareManageVM(object obj = null)
        {
            this.Window_LoadedCommand = new CommandBase(WindowsLoad_Excute);
            this.Window_ClosingCommand = new CommandBase(WindowsClose_Excute);
            if (obj != null)
            {
                List<DeviceItem> deviceItems = obj as List<DeviceItem>;
                SetDataList(deviceItems);
            }
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="obj"></param>
        private void WindowsLoad_Excute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyActivateDone, ActivateDoneCallBack);
            EventMgr.AddListener(EventId.NotifyRefreshDeviceShareWindow, RefreshDeviceShareCallBack);
            EventMgr.AddListener(S_RemoveShare._ID, RemoveShareCallBack);
        }

        /// <summary>
        /// 在窗口关闭前由 Windwos.Closing 事件触发。
        /// </summary>
        /// <param name="obj"></param>
        private void WindowsClose_Excute(object obj)
        {
            EventMgr.RemoveListener(S_RemoveShare._ID, RemoveShareCallBack);
            EventMgr.RemoveListener(EventId.NotifyActivateDone, ActivateDoneCallBack);
            EventMgr.RemoveListener(EventId.NotifyRefreshDeviceShareWindow, RefreshDeviceShareCallBack);
        }
        private void SetDataList(List<DeviceItem> inputData)
        {
            // A fresh list is built each time, so null input empties the grid instead of keeping
            // the old rows.
            List<ShareManageModel> shareManageModels = new List<ShareManageModel>();
            if (inputData != null)
            {
                foreach (var dItem in inputData)
                {
                    // HostPhoneIdHide masks the middle four digits of the first eleven-digit run,
                    // so 12345678901 becomes 123****8901, and blank ids are copied unchanged. The
                    // icon is built in its unselected form from the node type, online flag, cloud
                    // flag and source.
                    var item = new ShareManageModel()
                    {
                        DeviceCode = dItem.deviceCode,
                        HostPhoneId = dItem.hostPhoneId,
                        HostPhoneIdHide = !string.IsNullOrWhiteSpace(dItem.hostPhoneId) ?
                                             Regex.Replace(dItem.hostPhoneId, @"(\d{3})\d{4}(\d{4})", "$1****$2") :
                                             dItem.hostPhoneId,
                        Nickname = dItem.deviceName,
                        SharePhoneId = LoginUserModel.phone,
                        ActivateStatus = (ActivateStatus)Convert.ToInt32(dItem.activateStatus),
                        IconImage = DeviceTreeFunction.SetSelectedImg(false, dItem.treeNodeType, Convert.ToBoolean(dItem.onlineStatus), Convert.ToBoolean(dItem.cloudStatus), dItem.deviceSource.ToString())
                    };
                    shareManageModels.Add(item);
                }
            }
            this.ShareDataList = shareManageModels;
            // Raised by hand because the list property has no notifying setter and is replaced as
            // a whole.
            this.OnPropertyChanged(() => this.ShareDataList);
        }

        /// <summary>
        /// 激活/续期分享回调
        /// </summary>
        /// <param name="obj"></param>
        private void ActivateDoneCallBack(object obj)
        {
            //收到激活分享回复后，判断业务码是不是已被激活，提示信息；如果不是，并刷新列表；
            S_ActivateShare ackObj = obj as S_ActivateShare;
            // Any non-zero code is a failure. Code 40005 shows its message in the tip bar, and
            // other codes go through the shared network message display.
            if (ackObj.code != 0)
            {
                if (ackObj.code == 40005)//已分享
                {
                    //展示提示
                    MessageTips(ackObj.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(ackObj);
                }
                if (this.LoadingVisiable != Visibility.Collapsed)
                {
                    this.LoadingVisiable = Visibility.Collapsed;
                }
            }
            else
            {
                MessageTips("激活成功");
            }
            // Whatever the outcome, the overlay is shown and a new friend-share list is requested,
            // and the refresh event hides the overlay again.
            if (this.LoadingVisiable != Visibility.Visible)
            {
                this.LoadingVisiable = Visibility.Visible;
            }
            HttpMgr.SendPost(S_GetShareDeviceList._ID, S_GetShareDeviceList._URL, "", ShareDeviceMgr.ShareType.friendShare.ToString());
        }

        /// <summary>
        /// 删除分享回调
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveShareCallBack(object obj)
        {
            S_RemoveShare ackObj = obj as S_RemoveShare;
            // On failure the overlay is hidden. On success it stays visible from the removal
            // request until the refresh event hides it, and the list is requested again in both
            // cases.
            if (ackObj.code != 0)
            {
                NetDataCommon.ShowNetMsg(ackObj);
                if (this.LoadingVisiable != Visibility.Collapsed)
                {
                    this.LoadingVisiable = Visibility.Collapsed;
                }
            }
            else
            {
                MessageTips("删除成功");
            }
            HttpMgr.SendPost(S_GetShareDeviceList._ID, S_GetShareDeviceList._URL, "", ShareDeviceMgr.ShareType.friendShare.ToString());
        }
        /// <summary>
        /// 刷新分享管理界面回调
        /// </summary>
        /// <param name="cbData"></param>
        private void RefreshDeviceShareCallBack(object cbData)
        {
            // The overlay is hidden even when the payload is null, so an empty refresh still
            // clears it.
            if (this.LoadingVisiable != Visibility.Collapsed)
            {
                this.LoadingVisiable = Visibility.Collapsed;
            }
            if (cbData == null)
            {
                return;
            }
            OrganizationDeviceItem orgItem = cbData as OrganizationDeviceItem;
            // When deviceModelList is null the current rows are kept unchanged.
            if (orgItem.deviceModelList != null)
            {
                SetDataList(orgItem.deviceModelList);
            }
        }
        /// <summary>
        /// 操作事件，接收UI点击操作
        /// </summary>
        /// <param name="obj"></param>
        public void ViewOpeartorExcute(object obj, Window parentWindow)
        {
            // Acts on the grid's selected row. A pending share opens the verification dialog,
            // owned by the parent window, and an active share is removed by posting its device
            // code, the host phone and the logged-in user's phone.
            System.Windows.Controls.DataGrid dataGrid = obj as System.Windows.Controls.DataGrid;
            if (dataGrid != null)
            {
                var dataModel = dataGrid.SelectedItem as ShareManageModel;
                if (dataModel.ActivateStatus == ActivateStatus.待激活)
                {
                    VerifyActivateShareWindow activateWindow = new VerifyActivateShareWindow(dataModel);
                    activateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    activateWindow.Owner = parentWindow;
                    activateWindow.ShowDialog();
                }
                else if (dataModel.ActivateStatus == ActivateStatus.已激活)//分享已激活，执行删除操作
                {
                    LoadingVisiable = Visibility.Visible;
                    var dic = new Dictionary<string, string>
                    {
                        {"deviceCode",dataModel.DeviceCode },
                        {"hostPhoneId",dataModel.HostPhoneId },
                        {"sharePhoneList",LoginUserModel.phone }
                    };
                    HttpMgr.SendPost(S_RemoveShare._ID, S_RemoveShare._URL, dic);
                }
            }
        }
        private void MessageTips(string tips)
        {
            // The tip is shown on the UI thread, then a pool thread waits two seconds and hides
            // it. The null-conditional on Application.Current skips the update when there is no
            // application object.
            Task.Run(async () =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    TipVisiable = Visibility.Visible;
                    TipContext = tips;
                });
                await Task.Delay(2000);
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    TipVisiable = Visibility.Collapsed;
                });
            });
        }
    }
}
