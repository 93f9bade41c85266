/*
 * Hosts the share device tree and keeps the camera pan and focus-zoom pan panels in step with the
 * main window's selected workspace tab. Loaded registers for the lock-preview event, the list VM's
 * property changes and the main CommonBase's property changes, and Unloaded removes them again.
 * When the tab leaves the preview workspace, the panels' visibility is saved and they are hidden;
 * when the tab returns to preview, the saved visibility is restored. After a SelectedTab change,
 * any stored playback device is announced again as playing to the group and device trees.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views
{
    /// <summary>
    /// 分享设备树
    /// </summary>
    public partial class ShareTreeCtl : UserControl
    {
        /// <summary>
        /// Panel visibility saved when leaving the preview tab and restored on return; both start
        /// false.
        /// </summary>
        private bool isShowCameraPan;
        private bool isShowFocusZoomPan;

        public ShareTreeCtl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ShareTreeCtl_Loaded);
            this.Unloaded += new RoutedEventHandler(ShareTreeCtl_Unloaded);
            uc_ShareDeviceListView.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Uc_ShareDeviceListView_IsVisibleChanged);
        }

        private void Uc_ShareDeviceListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both show and hide, so the date picker is collapsed every time the list
            // view's visibility flips.
            uc_ShareDeviceListView.shareDatePickerCtrl.Visibility = Visibility.Collapsed;
        }

        private void ShareTreeCtl_Loaded(object sender, RoutedEventArgs e)
        {
            AddListener();
        }

        private void ShareTreeCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveListener();
        }

        /// <summary>
        /// 注册监听
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, new EventCallBack(HandleNotifyLockPreViewControl));
            uc_ShareDeviceListView.VM.PropertyChanged += new PropertyChangedEventHandler(VM_PropertyChanged);
            ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM).CommonBase.PropertyChanged += new PropertyChangedEventHandler(Mybase_PropertyChanged);
        }

        private void Mybase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                CommonBase mainBase = ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM).CommonBase;
                CommonBase senderBase = sender as CommonBase;
                // Copies a differing tab from the sender onto the main CommonBase and stops,
                // without touching the panels in this pass.
                if (senderBase != null && senderBase.SelectedTab != mainBase.SelectedTab)
                {
                    mainBase.SelectedTab = senderBase.SelectedTab;
                    return;
                }
                if (mainBase.SelectedTab != (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                {
                    // Visibility is saved only when leaving the preview tab itself; moving from
                    // one non-preview tab to another keeps the earlier saved values instead of
                    // overwriting them with the hidden state (false).
                    if (mainBase.OldSelectedTab == (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                    {
                        isShowCameraPan = cameraPanCtrl.IsShow;
                        isShowFocusZoomPan = focusZoomPanCtrl.IsShow;
                    }
                    cameraPanCtrl.IsShow = false;
                    focusZoomPanCtrl.IsShow = false;
                }
                else
                {
                    cameraPanCtrl.IsShow = isShowCameraPan;
                    focusZoomPanCtrl.IsShow = isShowFocusZoomPan;
                }
                string playBackDevice = CyveNo.SaveData.SaveDataPlayDevice.g_playBackDevice;
                if (!string.IsNullOrEmpty(playBackDevice))
                {
                    // Both events receive the same array: the literal "1" followed by the device
                    // string.
                    string[] args = new string[] { "1", playBackDevice };
                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, args);
                    EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, args);
                }
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {
            // Removal uses new delegates; for the two C# events, a delegate on the same target and
            // method matches the one added and removes it.
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, new EventCallBack(HandleNotifyLockPreViewControl));
            uc_ShareDeviceListView.VM.PropertyChanged -= new PropertyChangedEventHandler(VM_PropertyChanged);
            // The main window's CommonBase is read again here instead of being kept from
            // AddListener.
            CommonBase mainBase = ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM).CommonBase;
            if (mainBase != null)
            {
                mainBase.PropertyChanged -= new PropertyChangedEventHandler(Mybase_PropertyChanged);
            }
        }

        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void GrPlaybackDatePickerLayout_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private CameraItemVM GetCurrentSelectItem()
        {
            // Returns null if any link in the chain is missing or the tab content's DataContext is
            // not a ShareListVMAbstract.
            return (((LeftPanelTabControl?.SelectedItem as TabItem)?.Content as FrameworkElement)?.DataContext as CyveNo.Views.ShareTreeView.Vms.ShareListVMAbstract)?.SelectItem;
        }

        /// <summary>
        /// 锁定/解锁预览控制
        /// </summary>
        private void HandleNotifyLockPreViewControl(object obj)
        {
            // true enables the tab control and false disables it; Convert.ToBoolean turns a null
            // argument into false.
            bool isUnlock = Convert.ToBoolean(obj);
            // Dispatcher.Invoke lets this work when the event is raised off the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                LeftPanelTabControl.IsEnabled = isUnlock;
            }));
        }
    }
}
