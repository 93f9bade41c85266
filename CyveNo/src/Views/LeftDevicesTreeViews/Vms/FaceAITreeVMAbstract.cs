using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using CefSharp.Wpf;
using HandyControl.Controls;
using Lierda.WPFHelper;
using Newtonsoft.Json.Linq;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.SettingPage;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    public abstract class FaceAITreeVMAbstract : ViewModelBase
    {
        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// 双击之前的时间
        /// </summary>
        public static DateTime m_doubleClickTime = new DateTime();

        /// <summary>
        /// 发起请求数据时间
        /// </summary>
        public static DateTime m_requestDataTime = new DateTime();

        /// <summary>
        /// 响应请求数据时间
        /// </summary>
        public static DateTime m_responDataTime = new DateTime();

        /// <summary>
        /// 请求数据响应时间
        /// </summary>
        public static DateTime m_endTime = new DateTime();

        /// <summary>
        /// 滚动
        /// 请求BringIntoView
        /// </summary>
        public static bool IsRequestBringIntoView { get; set; }

        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        /// <summary>
        /// Hides the base MyBase and fills it on first read from the main window's view model.
        /// Application.Current.MainWindow must be a RalleRel or the cast throws; if its
        /// DataContext is not a MainWindowVM, the value stays null and the lookup is retried on the
        /// next read.
        /// </summary>
        public new CommonBase MyBase {
            get
            {
                if (base.MyBase == null)
                {
                    var vm = ((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM;
                    base.MyBase = vm?.CommonBase;                  
                }

                return base.MyBase;
            }
        }

        public CameraItemVM _selectItem;
        public CameraItemVM SelectItem
        {
            get { return _selectItem; }
            set
            {
                _selectItem = value;
                OnPropertyChanged(() => SelectItem);
            }
        }

        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get { return _cameraItemCollection; }
            set
            {
                _cameraItemCollection = value;
                OnPropertyChanged(() => CameraItemCollection);
            }
        }

        public abstract void Init();

        /// <summary>
        /// 组件销毁时注销
        /// </summary>
        public void Destroy()
        {
        }

        /// <summary>
        /// 通知树展开节点
        /// </summary>
        /// <param name="SelectedValue"></param>
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            // A null node is ignored before the timestamp and log, so it leaves no trace.
            if(SelectedValue == null)
            {
                return;
            }

            // Stamped before the node type check, so double clicks on nodes that go no further
            // still update it.
            m_doubleClickTime = DateTime.Now;

            LogHelper.WriteLog($"请求展开节点：{SelectedValue.DisplayName}");

            // Only nodes of type 3 go on to the page switch; others load their children through
            // the face recognition request path.
            if (SelectedValue.TreeNodeType != (int)DeviceTreeType.LeafNode)
            {
                SelectedValue.TreeViemItemExpandedByFaceAI(SelectedValue.id, SelectedValue.TreeNodeLevel, SelectedValue.IsExpand, false, new List<string>() { "1" });
                return;
            }

            // A null MyBase or an unlisted page name falls to default, so nothing is sent.
            switch (MyBase?.CurrentFaceAIPage)
            {
                case "FaceDBManagementCtrl":
                    break;
                case "FaceSettingCtrl":
                    break;
                case "FaceAlarmEventCtrl":

                    EventMgr.TriggerEvent(EventId.NotifySearchFaceAIAlarmMsg, SelectedValue.id);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 通知跳转至选中节
        /// </summary>
        /// <param name="SelectedValue"></param>
        public void SelectNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null)
            {
                return;
            }

            // Set on every page, not only the settings page, so DeviceDetail always opens the last
            // selected node.
            SelectItem = SelectedValue;

            switch (MyBase?.CurrentFaceAIPage)
            {
                case "FaceDBManagementCtrl":

                    break;
                case "FaceSettingCtrl":

                    // The group id is only announced for type 2 nodes while the settings page is
                    // current.
                    if(SelectedValue.TreeNodeType == (int)DeviceTreeType.ChildNode)
                    {
                        EventMgr.TriggerEvent(EventId.NotifyFaceControlGroupIdMsg, SelectItem.id);
                    }

                    break;
                case "FaceAlarmEventCtrl":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        ///设备详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceDetail(object sender, RoutedEventArgs e)
        {
            // With nothing selected, no dialog opens.
            if (SelectItem != null)
            {
                DeviceDetailWindow DeviceDetail = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, null, null, null);

                // Modal; returns only after the dialog is closed.
                DeviceDetail.ShowDialog();
            }
        }
    }
}
