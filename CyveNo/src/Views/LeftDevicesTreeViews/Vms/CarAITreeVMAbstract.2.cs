/*
 * Shared base for the car AI device trees. It holds the bound root collection and the selected
 * node, looks up MyBase lazily from the main window, and turns tree clicks into EventMgr events
 * chosen by the current car AI page. Subclasses implement Init and fill CameraItemCollection from
 * their own notifications. DeviceDetail and DeviceSwitchState act on SelectItem, so a node must
 * have been selected through SelectNode first; the switch query's answer comes back through
 * CallBackGetCarSwitch, which DeviceSwitchState registers as a listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Config;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    public abstract class CarAITreeVMAbstract : ViewModelBase
    {
        /// <summary>
        /// These times are static, so they are shared by every tree view model of any subclass.
        /// ExpandOrPlayNode stamps m_doubleClickTime on each double-click of a non-null node.
        /// </summary>
        public static DateTime m_doubleClickTime;
        public static DateTime m_requestDataTime;
        public static DateTime m_responDataTime;
        public static DateTime m_endTime;
        /// <summary>
        /// Writing this field directly skips the PropertyChanged that the SelectItem setter raises.
        /// </summary>
        public CameraItemVM _selectItem;


        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        public static bool IsRequestBringIntoView { get; set; }

        #region MyBase
        /// <summary>
        /// This hides base.MyBase and fills it lazily from the main window's view model. It assumes
        /// the main window is a RalleRel and throws an invalid cast if it is not.
        /// </summary>
        public new CommonBase MyBase
        {
            get
            {
                if (base.MyBase == null)
                {
                    // Once set, the value is reused. If the main window's DataContext is not a
                    // MainWindowVM, the result is null and the lookup runs again on the next read.
                    CommonBase commonBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as VM.MainWindowVM)?.CommonBase;
                    base.MyBase = commonBase;
                }
                return base.MyBase;
            }
        }
        #endregion

        #region CameraItemVM SelectItem
        public CameraItemVM SelectItem
        {
            get { return _selectItem; }
            set
            {
                // The notification is raised on every assignment, even when the same node is set
                // again.
                _selectItem = value;
                this.OnPropertyChanged(() => SelectItem);
            }
        }
        #endregion

        #region ObservableCollection<CameraItemVM> CameraItemCollection
        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();
        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get
            {
                return _cameraItemCollection;
            }

            set
            {
                // Subclasses reassign this after each bind helper call, and each reassignment
                // raises PropertyChanged for the bound tree.
                _cameraItemCollection = value;
                this.OnPropertyChanged(() => CameraItemCollection);
            }
        }
        #endregion


        /// <summary>
        /// 初始化
        /// </summary>
        public abstract void Init();


        public void Destroy()
        {


        }


        /// <summary>
        /// 双击
        /// </summary>
        /// <param name="SelectedValue"></param>
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            // Non-device nodes are just expanded and the method returns. A device node only raises
            // NotifySearchCarAIAlarmMsg with its id when the current car AI page is
            // "CarAlarmEventCtrl"; on any other page, or when MyBase is null, nothing else
            // happens.
            if (SelectedValue == null) return;
            m_doubleClickTime = DateTime.Now;
            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectedValue.DisplayName), LogType.Debug);
            if (SelectedValue.TreeNodeType != 3)
            {
                SelectedValue.TreeViemItemExpanded(false);
                return;
            }
            switch (MyBase?.CurrentCarAIPage)
            {
                case "CarDBManagementCtrl":
                    break;
                case "CarSettingCtrl":
                    break;
                case "CarAlarmEventCtrl":
                    EventMgr.TriggerEvent(EventId.NotifySearchCarAIAlarmMsg, SelectedValue.id);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 单机节点
        /// </summary>
        /// <param name="SelectedValue"></param>
        public void SelectNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null) return;
            // Set first, so the events below and the context menu handlers all see the clicked
            // node.
            SelectItem = SelectedValue;

            // Only "CarSettingCtrl" does anything here, raising the group id for type 2 nodes.
            switch (MyBase?.CurrentCarAIPage)
            {
                case "CarDBManagementCtrl":
                    break;
                case "CarSettingCtrl":
                    if (SelectedValue.TreeNodeType == 2)//单击区域
                    {
                        EventMgr.TriggerEvent(EventId.NotifyCarControlGroupIdMsg, SelectItem.id);
                    }
                    break;
                case "CarAlarmEventCtrl":
                    break;
                default: break;
            }
            // Checked separately from the page switch above: on "CarSearchCtrl" a device node
            // sends its display name and any other node sends null.
            if (MyBase?.CurrentCarSearchPage == "CarSearchCtrl")
            {
                if (SelectedValue.TreeNodeType == 3)
                {
                    EventMgr.TriggerEvent(EventId.NotifyCarSearchToShowDevice, SelectItem.DisplayName);
                }
                else
                {
                    EventMgr.TriggerEvent(EventId.NotifyCarSearchToShowDevice, null);
                }
            }
        }


        /// <summary>
        /// 设备详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceDetail(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                // ShowDialog blocks until the detail window closes; nothing opens while no node is
                // selected.
                DeviceDetailWindow detailWindow = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, null);
                detailWindow.ShowDialog();
            }
        }

        /// <summary>
        /// EventMgr ignores a listener that is already registered, so repeated clicks do not stack
        /// the callbacks.
        /// </summary>
        public void DeviceSwitchState(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetCarSwitch._ID, CallBackGetCarSwitch);
                Dictionary<string, string> paramDic = new Dictionary<string, string>();
                paramDic.Add("deviceCode", SelectItem.id);
                // The extra state carries the device id and the tag "treeEvent";
                // CallBackGetCarSwitch shows a message only when its option tag equals
                // "treeEvent".
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetCarSwitch._ID, IModelDataHandle.NetData.CloudEyes.S_GetCarSwitch._URL, paramDic, new object[] { SelectItem.id, "treeEvent" });
            }
        }

        private void CallBackGetCarSwitch(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] pArgs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.S_GetCarSwitch data = pArgs[0] as IModelDataHandle.NetData.CloudEyes.S_GetCarSwitch;
            var deviceCode = pArgs[1];
            var optionType = pArgs[2] as string;
            // Status 1 and status 0 each show their own message on the UI thread; any other status
            // shows nothing.
            int status = data.status;
            if (optionType == "treeEvent")
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (status == 1)
                    {
                        MessageBox_Ext.Show("车牌抓拍已打开");
                    }
                    else if (status == 0)
                    {
                        MessageBox_Ext.Show("车牌抓拍已关闭");
                    }
                });
            }
        }

    }
}
