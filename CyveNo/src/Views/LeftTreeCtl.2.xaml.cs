/*
 * Drives the left panel of the main window. On load it hides tab items according to the logged-in
 * user's role values and subscribes to EventMgr events, to PropertyChanged on the three list
 * pages' view models and to the main window's CommonBase; on unload it removes the same handlers.
 * CommonBase changes switch the group tab's visibility, save and restore the pan controls around
 * tab 1, re-announce the playback device and push device dictionaries to the map page from
 * background tasks. The selected camera reaches leftPalybackDatePickerCtrl from events, from list
 * selection changes, or through GetCurrentSelectItem.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views
{
    /// <summary>
    /// LeftTreeCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftTreeCtl : UserControl
    {
        /// <summary>
        /// Remembers cameraPanCtrl.IsShow as it was when tab 1 was left; null means nothing has
        /// been saved yet, so the restore step is skipped.
        /// </summary>
        private bool? isShowCameraPan = null;
        /// <summary>
        /// Saved together with isShowCameraPan whenever tab 1 is left.
        /// </summary>
        private bool? isShowFocusZoomPan = null;
        public LeftTreeCtl()
        {
            this.InitializeComponent();
            // Listeners are tied to Loaded and Unloaded rather than the constructor, so each load
            // subscribes and each unload unsubscribes the same handlers.
            Loaded += LeftTreeCtl_Loaded;
            Unloaded += LeftTreeCtl_Unloaded;
        }

        private void LeftTreeCtl_Loaded(object sender, RoutedEventArgs e)
        {
            AddListener();
            // Trace of the two checks: registerRole other than 2 or 4 hides the cascade tab; then
            // roleType 4 hides the device tree while leaving the cascade tab as the first check
            // set it. Any roleType other than 2 or 4 hides the cascade tab regardless of
            // registerRole, and roleType 2 leaves both tabs as the first check decided.
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }

            if (LoginUserModel.roleType == 4)
            {
                DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }

        private void LeftTreeCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveListener();
        }

        private void AddListener()
        {
            // 监控页面与设备管理页面搜索，传接受数据后显示时显示搜索到的摄像头的云台控制中方向
            EventMgr.AddListener(EventId.NotifyCloudPageClick, HandleCloudPageClick);
            // The payload is converted to bool and enables or disables the whole left tab control
            // (see HandleNotifyLockPreViewControl).
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            // 监控页面与设备管理页面搜索，将选中的摄像头传过来
            EventMgr.AddListener(EventId.NotifyDoubleClickItemToCloudSearch, HandleCloudPageClick);
            // 监控页面与设备管理页面搜索，将当前选中的摄像头拿过来
            EventMgr.AddListener(EventId.GetCurrentCamera, HandleGetCurrentCamera);
            
            // Patrol start and hide events only toggle DevicePatrolBtn's visibility.
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
            //我的分组 页面的切换tab选择事件
            EventMgr.AddListener(EventId.NotifyTabPageChange, TabPageChange);
            EventMgr.AddListener(EventId.NotifyGroupManage, GroupManage);

            // Each time the playback layout is shown or hidden, the date picker is re-pointed at
            // the current camera.
            brPlaybackLayout.IsVisibleChanged += GrPlaybackDatePickerLayout_IsVisibleChanged;

            // All three list view models share one handler, which picks the view model to read by
            // the selected tab index, not by the sender.
            this.DeviceListViewPage.VM.PropertyChanged += VM_PropertyChanged;
            this.CascadeListViewPage.VM.PropertyChanged += VM_PropertyChanged;
            this.DevicesGroupViewPage.VM.PropertyChanged += VM_PropertyChanged;

            (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase.PropertyChanged += Mybase_PropertyChanged;

        }

        /// <summary>
        /// Matches on each TabItem's Name, not its header, and changes only the first match; a name
        /// that matches nothing changes nothing. Every item must be a TabItem, because the foreach
        /// casts each one. A null or empty tab control, or a blank name, is logged and ignored.
        /// </summary>
        public void SelectTabItemVisibleOrNot(bool isShow, TabControl tabControl, string targetItemName)
        {
            if (tabControl == null || tabControl.Items.IsEmpty)
            {
                LogHelper.WriteLog("tabControl不可用", LogType.Error);
                return;
            }
            if (string.IsNullOrWhiteSpace(targetItemName))
            {
                LogHelper.WriteLog("targetItem不可用", LogType.Error);
                return;
            }

            foreach (TabItem tabitem in tabControl.Items)
            {
                if (tabitem.Name.ToString() == targetItemName)
                {
                    tabitem.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                    break;
                }
            }
        }
        /// <summary>
        /// Handles two CommonBase properties, SelectedTab and SelectedTreeTab; any other property
        /// name is ignored.
        /// </summary>
        private void Mybase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                CommonBase currentMyBase = ((Application.Current.MainWindow as RalleRel)?.DataContext as MainWindowVM)?.CommonBase;
                CommonBase outMyBase = sender as CommonBase;
                // When the sender's SelectedTab differs from the main window CommonBase's, the
                // value is copied across and handling stops; the steps below run only when both
                // agree.
                if (outMyBase != null && outMyBase.SelectedTab != currentMyBase.SelectedTab)
                {
                    currentMyBase.SelectedTab = outMyBase.SelectedTab;
                    return;
                }
                else if(currentMyBase.SelectedTab == 3)
                {
                    // "我的分组" is hidden on tab 3, so if it is selected, move to the first tab the
                    // role can see: the cascade tab at index 0 when it is shown (role 4 has the
                    // device tree collapsed), otherwise the device tree at index 1.
                    if ((LeftPanelTabControl.SelectedItem as TabItem)?.Header.ToString() == "我的分组")
                    {
                        LeftPanelTabControl.SelectedIndex = CascadeTabItem.Visibility == Visibility.Visible ? 0 : 1;
                    }
                }
                // The group tab is visible for every SelectedTab except 3.
                SelectTabItemVisibleOrNot(currentMyBase.SelectedTab != 3, LeftPanelTabControl, "GroupTabItem");
                // Example: going from tab 1 to 2 saves both IsShow values, then hides both
                // controls; going on from 2 to 0 saves nothing, because OldSelectedTab is no
                // longer 1, and both stay hidden. Returning to 1 restores only cameraPanCtrl from
                // the saved value.
                if (currentMyBase.SelectedTab != 1)
                {
                    if (currentMyBase.OldSelectedTab == 1)
                    {
                        isShowCameraPan = cameraPanCtrl.IsShow;
                        isShowFocusZoomPan = focusZoomPanCtrl.IsShow;
                    }
                    cameraPanCtrl.IsShow = false;
                    focusZoomPanCtrl.IsShow = false;
                }
                else if (isShowCameraPan != null)
                {
                    cameraPanCtrl.IsShow = isShowCameraPan.Value;
                }

                //跳转到回放回来,如果有当前选中的回放设备,要发送通知给右键菜单
                string deviceCode = SaveDataPlayDevice.g_playBackDevice;
                // Runs on every SelectedTab change. A non-empty g_playBackDevice is sent as the
                // array ["1", code] to both the group and the device-tree listeners.
                if (!string.IsNullOrEmpty(deviceCode))
                {
                    string[] para = new string[] { "1", deviceCode };
                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, para);
                    EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, para);

                }
                //切换过来点位信息,位置信息在左侧节点树
                if (currentMyBase.SelectedTab == 3)
                {
                    // SelectedTreeTab 0 sends the custom-device dictionary and 1 sends all
                    // devices; null or empty dictionaries are not sent. The work runs inside
                    // Task.Run, so the event is raised off the UI thread.
                    switch (currentMyBase.SelectedTreeTab)
                    {
                        case 0:
                            Task.Run(() =>
                            {
                                var cusDeviceDic = CusDeviceMgr.GetAllCusDeviceItem();
                                if (cusDeviceDic != null && cusDeviceDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, cusDeviceDic);
                                }
                            });
                            break;
                        case 1:
                            Task.Run(() =>
                            {
                                var deviceDic = CusDeviceMgr.GetAllDeviceItem();
                                if (deviceDic != null && deviceDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, deviceDic);
                                }
                            });
                            break;
                        default:
                            break;
                    }

                }
            }
            else if (e.PropertyName == "SelectedTreeTab")
            {
                // Same copy-and-return step as in the SelectedTab branch.
                CommonBase currentMyBase = ((Application.Current.MainWindow as RalleRel)?.DataContext as MainWindowVM)?.CommonBase;
                CommonBase outMyBase = sender as CommonBase;
                if (outMyBase != null && outMyBase.SelectedTab != currentMyBase.SelectedTab)
                {
                    currentMyBase.SelectedTab = outMyBase.SelectedTab;
                    return;
                }
                // On ElectronicMapPage, tree tabs 0 and 1 push device dictionaries to the map the
                // same way as tab 3 does; on other pages only the log calls below are made.
                if (currentMyBase?.CurrentPage == "ElectronicMapPage")
                {
                    switch (currentMyBase.SelectedTreeTab)
                    {
                        case 0:
                            Task.Run(() =>
                            {
                                var cusDeviceDic = CusDeviceMgr.GetAllCusDeviceItem();
                                if (cusDeviceDic != null && cusDeviceDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, cusDeviceDic);
                                }
                            });
                            break;
                        case 1:
                            Task.Run(() =>
                            {
                                var deviceDic = CusDeviceMgr.GetAllDeviceItem();
                                if (deviceDic != null && deviceDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, deviceDic);
                                }
                            });
                            // For tree tab 1 the log entry is written only when registerRole is
                            // neither 2 nor 4; tree tab 2 always writes it.
                            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
                            {
                                TalleViaLogHelper.AddTalleViaLog(null, "10000", "", "pc_group");
                            }

                            break;
                        case 2:
                            TalleViaLogHelper.AddTalleViaLog(null, "10000", "", "pc_group");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Off the map page no device data is sent; tree tabs 1 and 2 follow the same
                    // logging rules as above.
                    switch (currentMyBase.SelectedTreeTab)
                    {
                        case 1:
                            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
                            {
                                TalleViaLogHelper.AddTalleViaLog(null, "10000", "", "pc_group");
                            }
                            break;
                        case 2:
                            TalleViaLogHelper.AddTalleViaLog(null, "10000", "", "pc_group");
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddListener handler for handler. The CommonBase unsubscription is skipped when
        /// the main window, its view model or CommonBase is null.
        /// </summary>
        private void RemoveListener()
        {
            // 监控页面与设备管理页面搜索，传接受数据后显示时显示搜索到的摄像头的云台控制中方向
            EventMgr.RemoveListener(EventId.NotifyCloudPageClick, HandleCloudPageClick);
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            // 监控页面与设备管理页面搜索，将选中的摄像头传过来
            EventMgr.RemoveListener(EventId.NotifyDoubleClickItemToCloudSearch, HandleCloudPageClick);
            // 监控页面与设备管理页面搜索，将当前选中的摄像头拿过来
            EventMgr.RemoveListener(EventId.GetCurrentCamera, HandleGetCurrentCamera);

            EventMgr.RemoveListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.RemoveListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
            //我的分组 页面的切换tab选择事件
            EventMgr.RemoveListener(EventId.NotifyTabPageChange, TabPageChange);
            EventMgr.RemoveListener(EventId.NotifyGroupManage, GroupManage);
            brPlaybackLayout.IsVisibleChanged -= GrPlaybackDatePickerLayout_IsVisibleChanged;
            this.DeviceListViewPage.VM.PropertyChanged -= VM_PropertyChanged;
            this.CascadeListViewPage.VM.PropertyChanged -= VM_PropertyChanged;
            this.DevicesGroupViewPage.VM.PropertyChanged -= VM_PropertyChanged;

            MainWindowVM mainWindowVM = (Application.Current.MainWindow as RalleRel)?.DataContext as MainWindowVM;
            CommonBase myBase = mainWindowVM?.CommonBase;
            if (myBase != null)
            {
                myBase.PropertyChanged -= Mybase_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to "SelectItem". Index 0 reads the cascade list, 1 the device list and 2 the
        /// group list, so this mapping must follow the tab order of LeftPanelTabControl. A null
        /// selection is ignored by HandleCloudPageClick.
        /// </summary>
        private void VM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectItem")
            {
                switch (LeftPanelTabControl.SelectedIndex)
                {
                    case 0:
                        this.HandleCloudPageClick(CascadeListViewPage.VM.SelectItem);
                        break;
                    case 1:
                        this.HandleCloudPageClick(DeviceListViewPage.VM.SelectItem);
                        break;
                    case 2:
                        this.HandleCloudPageClick(DevicesGroupViewPage.VM.SelectItem);
                        break;
                    default:
                        break;
                }
            }
        }

        private void GrPlaybackDatePickerLayout_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both show and hide and overwrites any camera set earlier by events.
            leftPalybackDatePickerCtrl.VM = this.GetCurrentSelectItem();
        }

        /// <summary>
        /// The payload must be an Action&lt;CameraItemVM&gt;; any other type makes the cast null
        /// and the Invoke call throws.
        /// </summary>
        private void HandleGetCurrentCamera(object obj)
        {
            (obj as Action<CameraItemVM>).Invoke(this.GetCurrentSelectItem());
        }

        private void CallBacShowPatrolData(object pArgs)
        {
            // Visibility changes are queued onto the UI thread through AsyncExecuteUIHelper, since
            // the event may be raised from another thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                DevicePatrolBtn.Visibility = Visibility.Collapsed;
            });
        }
        /// <summary>
        /// Shows the patrol button again after it was hidden by the start-patrol callback.
        /// </summary>
        private void CallBackHiddenPatrolControl(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                DevicePatrolBtn.Visibility = Visibility.Visible;
            });
        }
        /// <summary>
        /// tab切换控制轮播
        /// </summary>
        /// <param name="obj"></param>
        private void TabPageChange(object obj)
        {
            // A null payload converts to 0 and hides the button; a non-numeric payload throws
            // here, before anything is queued to the UI thread. Only index 1 shows the button.
            int index = Convert.ToInt32(obj);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                if (index == 1)
                {
                    DevicePatrolBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    DevicePatrolBtn.Visibility = Visibility.Collapsed;
                }
            });
        }
        private void GroupManage(object obj)
        {
            // A null payload converts to false and disables the patrol button.
            bool isShow = Convert.ToBoolean(obj);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                DevicePatrolBtn.IsEnabled = isShow;
            });
        }
        private void HandleCloudPageClick(object obj)
        {
            // Anything that is not a CameraItemVM, including null, leaves the picker on its
            // previous camera.
            if (!(obj is CameraItemVM vm))
            {
                return;
            }
            leftPalybackDatePickerCtrl.VM = vm;
        }

        /// <summary>
        /// Tabs 0 and 1 first ask the search pages for their camera through a callback event. vm is
        /// read right after TriggerEvent returns, so a reply counts only if the listener invokes
        /// the callback before that call returns. Tab 2 goes straight to the fallback.
        /// </summary>
        private CameraItemVM GetCurrentSelectItem()
        {
            CameraItemVM vm = null;
            if (LeftPanelTabControl.SelectedIndex == 0)
            {
                EventMgr.TriggerEvent(EventId.GetMonitorSearchCamera, new Action<CameraItemVM>((selected) =>
                {
                    vm = selected;
                }));
            }
            else if (1 == LeftPanelTabControl.SelectedIndex)
            {
                EventMgr.TriggerEvent(EventId.GetDeviceSearchCamera, new Action<CameraItemVM>((selected) =>
                {
                    vm = selected;
                }));
            }
            // Fallback: reads SelectItem from the selected tab content's DataContext when it is a
            // ListVMAbstract; a break anywhere in that chain returns null.
            if (vm != null)
            {
                return vm;
            }
            //返回当前选中摄像头
            return (((LeftPanelTabControl?.SelectedItem as TabItem)?.Content as FrameworkElement)?.DataContext as ListVMAbstract)?.SelectItem;
        }

        private void HandleNotifyLockPreViewControl(object obj)
        {
            bool isUnlock = Convert.ToBoolean(obj);
            // Dispatcher.Invoke is synchronous, so the caller waits until the UI thread has
            // applied the change; true enables the tab control and false locks it.
            this.Dispatcher.Invoke(() =>
            {
                LeftPanelTabControl.IsEnabled = isUnlock;
            });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opening the patrol mode window is refused while a patrol is running; otherwise
            // ShowDialog blocks this handler until the modal window closes.
            if (LivePatrol.IsPlayPatroling)
            {
                MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                return;
            }
            PatrolModeWindow wd = new PatrolModeWindow();
            wd.ShowDialog();
        }
    }
}
