/*
 * Abstract view model behind a vehicle-recognition device tree. It holds the tree's node
 * collection and the selected node, and turns node clicks and double-clicks into events for
 * whichever page is current. Derived classes fill the tree through Init. MyBase borrows the shared
 * CommonBase from the main window's view model, and its CurrentCarAIPage and CurrentCarSearchPage
 * strings decide which event, if any, is raised. The plate-capture status of the selected device
 * is requested by HTTP post and answered through an event callback that shows a message box on the
 * UI thread.
 */
using IModelDataHandle;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Net;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage;
using DrareTra.Helpers;
using HandyControl.Data;
using System.Windows.Interop;
using CyveNo.Helpers;
using System.Collections.ObjectModel;
using NetData = IModelDataHandle.NetData;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    public abstract class CarAITreeVMAbstract : ViewModelBase
    {
		//最近双击时间
		public static DateTime m_doubleClickTime;
		//最近请求协同数据时间
		public static DateTime m_requestDataTime;
		//最近响应协同数据时间
		public static DateTime m_responDataTime;
		//结束时间
		public static DateTime m_endTime;
		//检查是否有滚动节点请求
		public static bool IsRequestBringIntoView { get; set; } = false;

		public CommonBase MyBase
        {
            get
            {
                // Resolved lazily on first read: the main window is cast directly to RalleRel, so
                // this getter needs that window type. If its DataContext is not a MainWindowVM,
                // MyBase stays null and the lookup is retried on the next read.
                if (base.MyBase == null)
                {
                    CommonBase commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    base.MyBase = commonBase;
                }
                return base.MyBase;
            }
        }

        //设备树中当前被选中的设备
        public CameraItemVM _selectItem;
        public CameraItemVM SelectItem
        {
            get => _selectItem;
            set
            {
                _selectItem = value;
                OnPropertyChanged(() => SelectItem);
            }
        }

        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        #region 按车辆逻辑树
        private ObservableCollection<CameraItemVM> _cameraItemCollection =
             new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 左树列表
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get => _cameraItemCollection;
            set
            {
                _cameraItemCollection = value;
                OnPropertyChanged(() => CameraItemCollection);
            }
        }

        /// <summary>
        /// Derived classes populate CameraItemCollection here.
        /// </summary>
        public abstract void Init();

        public void Destroy()
        {
        }

        //展开节点
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null)
                return;
            // Stores the double-click time in a static field, so the value is shared by every
            // instance.
            m_doubleClickTime = DateTime.Now;
            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectedValue.DisplayName));

            // Non-leaf nodes only toggle expansion and stop here. Only leaf nodes reach the page
            // switch.
            if (SelectedValue.TreeNodeType != (int)DeviceTreeType.LeafNode)
            {
                SelectedValue.TreeViemItemExpanded();
                return;
            }

            // When MyBase is null the switch value is null and falls to default, so nothing
            // happens. Only the alarm-event page reacts, asking for alarms of the node's id.
            switch (MyBase?.CurrentCarAIPage)
            {
                case "CarDBManagementCtrl":
                    {

                        break;
                    }
                case "CarSettingCtrl":
                    {

                        break;
                    }
                case "CarAlarmEventCtrl":
                    {
                        EventMgr.TriggerEvent(EventId.NotifySearchCarAIAlarmMsg, SelectedValue.id, false);
                        break;
                    }
                default:
                    break;
            }
        }

        //选中节点
        public void SelectNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null)
                return;
            // SelectItem is set first because the events below read SelectItem.id and
            // SelectItem.DisplayName, which now equal the clicked node's values.
            SelectItem = SelectedValue;
            switch (MyBase?.CurrentCarAIPage)
            {
                case "CarDBManagementCtrl":
                    {

                        break;
                    }
                case "CarSettingCtrl":
                    {
                        // On the settings page only child (group) nodes publish their id; leaf and
                        // other nodes are ignored.
                        if (SelectedValue.TreeNodeType == (int)DeviceTreeType.ChildNode)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyCarControlGroupIdMsg, SelectItem.id, false);
                        }
                        break;
                    }
                case "CarAlarmEventCtrl":
                    {

                        break;
                    }
                default:
                    break;
            }
            // Checked separately from the AI page switch, so both branches can fire for one click.
            // A leaf sends its display name, and any other node sends null.
            if (MyBase?.CurrentCarSearchPage == "CarSearchCtrl")
            {
                if (SelectedValue.TreeNodeType == (int)DeviceTreeType.LeafNode)
                    EventMgr.TriggerEvent(EventId.NotifyCarSearchToShowDevice, SelectItem.DisplayName, false);
                else
                    EventMgr.TriggerEvent(EventId.NotifyCarSearchToShowDevice, null, false);
            }
        }

        /// <summary>
        /// 查看设备详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceDetail(object sender, RoutedEventArgs e)
        {
            // With nothing selected, no dialog is opened.
            if (SelectItem != null)
            {
                var deviceDetailWindow = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, null);
                deviceDetailWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 查看车牌抓拍抓拍状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceSwitchState(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                // The response listener is registered before the post so that the reply to
                // S_GetCarSwitch reaches CallBackGetCarSwitch.
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetCarSwitch._ID, CallBackGetCarSwitch);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("deviceCode", SelectItem.id);
                // The extra object array carries the device id and the tag "treeEvent". The
                // callback expects its argument as the response object followed by these two
                // values.
                HttpMgr.SendPost(NetData.CloudEyes.S_GetCarSwitch._ID,
                             NetData.CloudEyes.S_GetCarSwitch._URL,
                             dic,
                             new object[] { SelectItem.id, "treeEvent" }
                            );
            }
        }
        /// <summary>
        /// 车牌抓拍状态事件回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetCarSwitch(object pArg)
        {
            if (pArg == null)
                return;
            // Expected layout: [0] the response, [1] the device id, [2] the tag. Only replies
            // tagged "treeEvent" produce a message.
            var args = pArg as object[];
            NetData.CloudEyes.S_GetCarSwitch stateResponData = args[0] as NetData.CloudEyes.S_GetCarSwitch;
            var devID = args[1];
            var type = args[2] as string;
            var status = stateResponData.status;
            if (type == "treeEvent")
            {
                // Invoke runs the message box on the WPF dispatcher thread, which owns the UI.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Status 1 reports capture on and 0 reports it off; any other value shows
                    // nothing.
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
        #endregion
    }
}
