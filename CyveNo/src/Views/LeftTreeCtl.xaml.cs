/*
 * Drives the left-hand panel of the main window: on load it subscribes to EventMgr events, to the
 * child list pages' view models and to the main window's CommonBase, and on unload it removes the
 * same subscriptions. LoginUserModel role values decide which tree tabs are collapsed.
 * CommonBase.SelectedTab decides the width of the layout's first grid column, which RootTabControl
 * tab is shown, and whether the TV wall and directory-tree tabs take any width. Tab switches also
 * write action logs through TalleViaLogHelper and, on the electronic map page, load device
 * dictionaries on worker tasks and pass them to the map through an event. Other components get the
 * selected camera by raising GetCurrentCamera with a callback, which is answered from the search
 * views first and then from the selected tab's list view model.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views
{
    /// <summary>
    /// LeftTreeCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftTreeCtl : UserControl
    {
        /// <summary>
        /// Show state of the pan control, saved when leaving the live video page. It stays null
        /// until the first such departure, so nothing is restored before then.
        /// </summary>
        bool? isShowCameraPan;
        /// <summary>
        /// Saved together with isShowCameraPan on the same transition away from live video.
        /// </summary>
        bool? isShowFocusZoomPan;
        /// <summary>
        /// RootTabControl index to restore when returning to live video. The value -1 means none is
        /// recorded, and the current index is then kept. It is set when another page forces index 1
        /// over a different selection, and on every selection change while the TV wall page is
        /// current.
        /// </summary>
        private int _lastSelectIndex = -1;

        public LeftTreeCtl()
        {
            InitializeComponent();

            // Subscriptions are added on Loaded and removed on Unloaded, so each load/unload cycle
            // adds and removes the same set of handlers.
            this.Loaded += LeftTreeCtl_Loaded;
            this.Unloaded += LeftTreeCtl_Unloaded;

        }

        private void LeftTreeCtl_Loaded(object sender, RoutedEventArgs e)
        {
            AddListener();

            //非厂家人员：隐藏监控目录
            if(LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }

            // Together with the registerRole check above, CascadeTabItem stays visible only when
            // registerRole is 2 or 4 and roleType is also 2 or 4. Neither check makes anything
            // visible; they only collapse.
            if (LoginUserModel.roleType == 4)//633总管理员  隐藏我的设备
            {
                DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if (LoginUserModel.roleType == 2)//用户管理员 不做处理
            {
            }
            else //其他用户 隐藏监控目录
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            // On the live video page the left column is 310 wide and the TV wall and directory
            // tree tabs get width 40. On any other page the column is 260, those two tabs shrink
            // to width 0, and RootTabControl is forced to index 1.
            if ((((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase?.SelectedTab == (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)//实时视频页面
            {
                // If no element named grContentLayout is found, or it is not a Grid, the column
                // width is left unchanged.
                if (VisualTreeExtensions.GetVisualChildByName(RalleRel.Instance.MyTabControl, "grContentLayout") is Grid grContentLayout)
                {
                    grContentLayout.ColumnDefinitions[0].Width = new GridLength(310);
                }

                // When the guide flag is set, the first tab is chosen. Otherwise the index saved
                // on leaving the page is restored, or the current index is kept while
                // _lastSelectIndex is still -1.
                if (SaveSettingData.IsGuideRead263)
                {
                    RootTabControl.SelectedIndex = 0;
                }
                else
                {
                    RootTabControl.SelectedIndex = _lastSelectIndex == -1 ? RootTabControl.SelectedIndex : _lastSelectIndex;
                }
                TvWallTabItem.Header = "电视墙";
                DirectoryTreeTabItem.Header = "目录树";
                TvWallTabItem.Width = 40;
                DirectoryTreeTabItem.Width = 40;
            }
            else
            {
                if (VisualTreeExtensions.GetVisualChildByName(RalleRel.Instance.MyTabControl, "grContentLayout") is Grid grContentLayout)
                {
                    grContentLayout.ColumnDefinitions[0].Width = new GridLength(260);
                }
                // Saves the current tab before forcing index 1, so live video can restore it
                // later. If index 1 is already selected, the previously saved value is kept.
                if (RootTabControl.SelectedIndex != 1)
                {
                    _lastSelectIndex = RootTabControl.SelectedIndex;
                    RootTabControl.SelectedIndex = 1;
                }

                // Width 0 rather than Collapsed hides the two headers while the tabs stay in the
                // control with their indexes unchanged.
                TvWallTabItem.Width = 0;
                DirectoryTreeTabItem.Width = 0;

            }
        }

        private void LeftTreeCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveListener();
        }

        private void AddListener()
        {
            // HandleCloudPageClick serves two event ids here. RemoveListener removes each
            // registration one for one, so any listener added here needs a matching removal there.
            EventMgr.AddListener(EventId.NotifyCloudPageClick, HandleCloudPageClick);
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.AddListener(EventId.NotifyDoubleClickItemToCloudSearch, HandleCloudPageClick);
            EventMgr.AddListener(EventId.GetCurrentCamera, HandleGetCurrentCamera);
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
            EventMgr.AddListener(EventId.NotifyTabPageChange, TabPageChange);
            EventMgr.AddListener(EventId.NotifyGroupManage, GroupManage);

            DeviceListViewPage.VM.PropertyChanged += VM_PropertyChanged;
            CascadeListViewPage.VM.PropertyChanged += VM_PropertyChanged;
            DevicesGroupViewPage.VM.PropertyChanged += VM_PropertyChanged;

            // Precondition: when the control loads, the main window's DataContext must be a
            // MainWindowVM with a CommonBase, because the result is dereferenced without a null
            // check.
            var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            commonBase.PropertyChanged += Mybase_PropertyChanged;
        }

        /// <summary>
        /// 在更改标签项可见性时，可以使用此方法
        /// </summary>
        /// <param name="isShow"></param>
        /// <param name="tabControl"></param>
        /// <param name="targetItemName"></param>
        public void SelectTabItemVisibleOrNot(bool isShow, TabControl tabControl,string targetItemName)
        {
            // A null or empty control and a blank name are logged and ignored rather than thrown.
            if(tabControl == null || tabControl.Items.IsEmpty)
            {
                LogHelper.WriteLog("tabControl不可用");
                return;
            }
            if (string.IsNullOrWhiteSpace(targetItemName))
            {
                LogHelper.WriteLog("targetItem不可用");
                return;
            }
            // foreach casts every item to TabItem, so an item of any other type throws
            // InvalidCastException. Only the first item whose Name matches changes; if no name
            // matches, nothing changes.
            foreach (TabItem tabItem in tabControl.Items)
            {
                if (tabItem.Name.ToString()==targetItemName)
                {
                    tabItem.Visibility = isShow == true ? Visibility.Visible : Visibility.Collapsed;
                    return;
                }
            }
        }

        /// <summary>
        /// For SelectedTab, it lays the panel out again for the new page, saves or restores the pan
        /// state, re-announces the playback device and, on the map, reloads devices for the map.
        /// For SelectedTreeTab, it logs which tree tab was opened and, on the map page, reloads
        /// devices too.
        /// </summary>
        private void Mybase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")//切换页面
            {
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                var _sender = sender as CommonBase;
                // When the notification comes from a different CommonBase whose SelectedTab
                // differs from the main window's, the value is copied to the main window's
                // instance. This call then returns and does no layout work itself.
                if (_sender != null && _sender.SelectedTab != commonBase.SelectedTab)
                {
                    commonBase.SelectedTab = _sender.SelectedTab;
                    return;
                }
                if (commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.ElectronicMapWorkSpace)//如果在电子地图
                {
                    // If the map page opens while the "我的分组" tab is selected, selection moves to
                    // index 0 when the cascade tab is visible and to 1 otherwise, because the
                    // group tab is hidden just below.
                    if ((LeftPanelTabControl.SelectedItem as TabItem)?.Header.ToString() == "我的分组")
                    {

                        LeftPanelTabControl.SelectedIndex = CascadeTabItem.Visibility == Visibility.Visible ? 0 : 1;
                    }
                }
                //电子地图页面隐藏我的分组
                SelectTabItemVisibleOrNot(!PageHelper.IsPage("ElectronicMapPage"), LeftPanelTabControl, "GroupTabItem");
                if (commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)//切换到实时视频页面,处理tabitem的名称
                {
                    if (VisualTreeExtensions.GetVisualChildByName(RalleRel.Instance.MyTabControl, "grContentLayout") is Grid grContentLayout)
                    {
                        grContentLayout.ColumnDefinitions[0].Width = new GridLength(310);
                    }
                    TvWallTabItem.Header = "电视墙";
                    DirectoryTreeTabItem.Header = "目录树";
                    // Unlike the Loaded path, the guide flag is not checked here; only the saved
                    // index or the current index is used.
                    RootTabControl.SelectedIndex = _lastSelectIndex == -1 ? RootTabControl.SelectedIndex : _lastSelectIndex;//实时视频页面，tabControl
                    TvWallTabItem.Width = 40;//实时视频页面，tabItem
                    DirectoryTreeTabItem.Width = 40;
                }
                else
                {
                    if (VisualTreeExtensions.GetVisualChildByName(RalleRel.Instance.MyTabControl, "grContentLayout") is Grid grContentLayout)
                    {
                        // The message center (SelectedTab 4) collapses the left column entirely.
                        grContentLayout.ColumnDefinitions[0].Width = commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.MessagesCenterWorkSpace ? new GridLength(0) : new GridLength(260);
                    }
                    // Index 1 is forced here without updating _lastSelectIndex, so the value saved
                    // earlier, on the TV wall page or in Loaded, survives for the return to live
                    // video.
                    RootTabControl.SelectedIndex = 1;
                    TvWallTabItem.Width = 0;
                    DirectoryTreeTabItem.Width = 0;
                }

                //处理云镜上下左右按钮的显示和隐藏
                if (commonBase.SelectedTab != (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                {
                    // State is captured only on the transition away from live video, so moving
                    // between two other pages does not overwrite it with false. Example: the pan
                    // control is shown on live video and the user opens the map, so
                    // isShowCameraPan becomes true and both controls are hidden; back on live
                    // video the pan control shows again.
                    if (commonBase.OldSelectedTab == (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                    {
                        isShowCameraPan = cameraPanCtrl.IsShow;
                        isShowFocusZoomPan = focusZoomPanCtrl.IsShow;
                    }
                    cameraPanCtrl.IsShow = false;
                    focusZoomPanCtrl.IsShow = false;
                }
                else if (isShowCameraPan != null)
                {
                    // Only the pan control is restored; focusZoomPanCtrl stays hidden as it was
                    // set on leaving.
                    cameraPanCtrl.IsShow = (bool)isShowCameraPan;
                }


                //处理播放列表和云镜的冲突
                var deviceId = CyveNo.SaveData.SaveDataPlayDevice.g_playBackDevice;

                // A non-empty g_playBackDevice is re-announced to the group tree and the device
                // tree, as the pair "1" and the device id, on every page switch.
                if (!string.IsNullOrEmpty(deviceId))
                {
                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", deviceId });

                    EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", deviceId });
                }

                //响应电子地图界面
                if (commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.ElectronicMapWorkSpace)
                {
                    // Tree tab 0 reads GetAllCusDeviceItem and tab 1 reads GetAllDeviceItem. Each
                    // read runs in a discarded Task.Run, so the map event is raised off the UI
                    // thread, exceptions are not observed here, and a null or empty result raises
                    // nothing.
                    switch (commonBase.SelectedTreeTab)
                    {
                        case 0:
                            //监控设备
                            _ = Task.Run(() =>
                            {
                                var allDic = CusDeviceMgr.GetAllCusDeviceItem();
                                if (allDic != null && allDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, allDic);
                                }
                            });
                            break;
                        case 1:
                            //我的设备
                            _ = Task.Run(() =>
                            {
                                var allDic = CusDeviceMgr.GetAllDeviceItem();
                                if (allDic != null && allDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, allDic);
                                }
                            });
                            break;
                        default:
                            break;
                    }
                }

            }
            else if (e.PropertyName == "SelectedTreeTab")//切换内部tab
            {
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                var _sender = sender as CommonBase;
                // Same rule as the SelectedTab branch: a change coming from another CommonBase is
                // copied over and handled no further here.
                if (_sender != null && _sender.SelectedTab != commonBase.SelectedTab)
                {
                    commonBase.SelectedTab = _sender.SelectedTab;
                    return;
                }
                // CurrentPage is compared as a plain string; pages other than these two log
                // nothing.
                var _currentPage = commonBase?.CurrentPage;
                if (_currentPage == "PreViewCtl")
                {
                    switch (commonBase.SelectedTreeTab)
                    {
                        case 0:
                            // The label depends on registerRole. For 2 or 4, indexes 0 and 1 are
                            // logged as the monitoring directory and my devices; for other values
                            // as my devices and my groups, in line with Loaded collapsing the
                            // cascade tab for those roles.
                            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
                            {
                                //0201	实时视频_我的设备
                                TalleViaLogHelper.AddTalleViaLogByAction("0201", "实时视频_我的设备");
                            }
                            else
                            {
                                //0201	实时视频_监控目录
                                TalleViaLogHelper.AddTalleViaLogByAction("0201", "实时视频_监控目录");
                            }
                            break;
                        case 1:
                            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
                            {
                                //0202	实时视频_我的分组
                                TalleViaLogHelper.AddTalleViaLogByAction("0202", "实时视频_我的分组");
                            }
                            else
                            {
                                //0202	实时视频_我的设备
                                TalleViaLogHelper.AddTalleViaLogByAction("0202", "实时视频_我的设备");
                            }
                            break;
                        case 2:
                            //0203	实时视频_我的分组
                            TalleViaLogHelper.AddTalleViaLogByAction("0203", "实时视频_我的分组");
                            break;
                    }
                }
                else if (_currentPage == "ElectronicMapPage")
                {
                    switch (commonBase.SelectedTreeTab)
                    {
                        // After the log entry, the same device reload as in the SelectedTab branch
                        // runs.
                        case 0:
                            //0401	电子地图_监控目录
                            TalleViaLogHelper.AddTalleViaLogByAction("0401", "电子地图_监控目录");
                            //监控设备
                            _ = Task.Run(() =>
                            {
                                var allDic = CusDeviceMgr.GetAllCusDeviceItem();
                                if (allDic != null && allDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, allDic);
                                }
                            });
                            break;
                        case 1:
                            //0402	电子地图_我的设备
                            TalleViaLogHelper.AddTalleViaLogByAction("0402", "电子地图_我的设备");
                            //我的设备
                            _ = Task.Run(() =>
                            {
                                var allDic = CusDeviceMgr.GetAllDeviceItem();
                                if (allDic != null && allDic.Count > 0)
                                {
                                    EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, allDic);
                                }
                            });
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyCloudPageClick, HandleCloudPageClick);
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.RemoveListener(EventId.NotifyDoubleClickItemToCloudSearch, HandleCloudPageClick);
            EventMgr.RemoveListener(EventId.GetCurrentCamera, HandleGetCurrentCamera);
            EventMgr.RemoveListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.RemoveListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
            EventMgr.RemoveListener(EventId.NotifyTabPageChange, TabPageChange);
            EventMgr.RemoveListener(EventId.NotifyGroupManage, GroupManage);

            DeviceListViewPage.VM.PropertyChanged -= VM_PropertyChanged;
            CascadeListViewPage.VM.PropertyChanged -= VM_PropertyChanged;
            DevicesGroupViewPage.VM.PropertyChanged -= VM_PropertyChanged;

            // Every step here is null-conditional, so unloading with no MainWindow, view model or
            // CommonBase removes nothing and does not throw.
            var commonBase = (((RalleRel)Application.Current.MainWindow)?.DataContext as MainWindowVM)?.CommonBase;
            if (commonBase != null)
            {
                commonBase.PropertyChanged -= Mybase_PropertyChanged;
            }

        }

        private void VM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { }

        /// <summary>
        /// The argument must be an Action&lt;CameraItemVM&gt;, which is called at once with the
        /// current selection (possibly null). Any other argument turns the cast into null and the
        /// call throws NullReferenceException.
        /// </summary>
        private void HandleGetCurrentCamera(object obj)
        {
            (obj as Action<CameraItemVM>).Invoke(GetCurrentSelectItem());
        }

        private void CallBacShowPatrolData(object pArgs)
        {
            // Hides both the patrol button and its border; CallBackHiddenPatrolControl shows them
            // again.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                DevicePatrolBtn.Visibility = Visibility.Collapsed;
                DevicePatrolBtnBorder.Visibility = Visibility.Collapsed;
            });
        }

        private void CallBackHiddenPatrolControl(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                DevicePatrolBtnBorder.Visibility = Visibility.Visible;
                DevicePatrolBtn.Visibility = Visibility.Visible;
            });
        }

        private void TabPageChange(object obj)
        {
            // Convert.ToInt32 throws on a non-numeric argument. The patrol button shows only for
            // page 1 (live video, its TV wall included).
            int pageNum = Convert.ToInt32(obj);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                if (pageNum == 1)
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
            // Convert.ToBoolean takes a bool or a "True"/"False" string and throws on other
            // strings; null gives false and disables the button.
            bool canManage = Convert.ToBoolean(obj);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                DevicePatrolBtn.IsEnabled = canManage;
            });
        }

        /// <summary>
        /// 获取左树当前选中的Item
        /// </summary>
        /// <returns></returns>
        private CameraItemVM GetCurrentSelectItem()
        {
            CameraItemVM cameraItemVM = null;

            //获取当前选中的摄像头
            if (LeftPanelTabControl.SelectedIndex == 0)
            {
                EventMgr.TriggerEvent(EventId.GetMonitorSearchCamera, new Action<CameraItemVM>(selected => cameraItemVM = selected));
            }
            else if (1 == LeftPanelTabControl.SelectedIndex)
            {
                EventMgr.TriggerEvent(EventId.GetDeviceSearchCamera, new Action<CameraItemVM>(selected => cameraItemVM = selected));
            }

            ///如果返回的CameraItem，就是我们需要的
            if (cameraItemVM != null)
            {
                return cameraItemVM;
            }

            // Fallback when the search views give nothing, or when the selected index is neither 0
            // nor 1: the SelectItem of the selected tab content's DataContext if that is a
            // ListVMAbstract, and null otherwise.
            return (LeftPanelTabControl?.SelectedItem as TabItem)?.Content is FrameworkElement frameworkElement
                && frameworkElement.DataContext is ListVMAbstract listVMAbstract
                ? listVMAbstract.SelectItem : null;
        }

        /// <summary>
        ///  处理全屏模式下禁止鼠标左键单击操作区
        /// </summary>
        /// <param name="obj"></param>
        private void HandleNotifyLockPreViewControl(object obj)
        {
            // A null argument converts to false, which locks the TV wall tab.
            bool isUnlock = Convert.ToBoolean(obj);
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("", () =>
            {
                TvWallTabItem.IsEnabled = isUnlock;
                // TvWallTabItem follows isUnlock in every case, but the left tree tabs are locked
                // or unlocked only when the running patrol's origin is Live.
                if (LivePatrol.PatrolOrigin == PatrolOriginType.Live)
                {
                    LeftPanelTabControl.IsEnabled = isUnlock;
                }
            });
        }

        /// <summary>
        /// 左侧轮巡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Prefix "01" logs action 0204, and "02" and "03" both log 0213. Any other prefix logs
            // nothing, but the button still works.
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0204", "实时视频_设备轮巡");
                    break;
                case "02":
                    TalleViaLogHelper.AddTalleViaLogByAction("0213", "实时视频_设备轮巡");
                    break;
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0213", "实时视频_设备轮巡");
                    break;
            }
            // A running patrol stops a new dialog from opening. The log entry above is written
            // before this check, so it is recorded even when the request is refused.
            if (LivePatrol.IsPlayPatroling)
            {
                MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                return;
            }
            PatrolModeWindow patrolModeWindow = new PatrolModeWindow(true);
            // ShowDialog blocks this handler until the patrol window closes.
            patrolModeWindow.ShowDialog();
        }

        private void RootTabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection is remembered only while the TV wall page is current. TvWallTree is
            // created the first time its tab is selected and then reused.
            if (PageHelper.IsPage("TvWallCtrl"))
            {
                _lastSelectIndex = RootTabControl.SelectedIndex;

                //电视墙树
                if (TvWallTabItem.IsSelected)
                {
                    if (TvWallTabItem.Content == null)
                    {
                        TvWallTabItem.Content = new TvWallTree();
                    }
                }
            }
        }

        // members carried over from LeftTreeCtl.2.xaml.cs, a repeat of this class left out of the build

        private void GrPlaybackDatePickerLayout_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Every visibility change, showing or hiding, copies the current selection into the
            // playback date picker.
            leftPalybackDatePickerCtrl.VM = this.GetCurrentSelectItem();
        }
        private void HandleCloudPageClick(object obj)
        {
            // Arguments that are not a CameraItemVM, null included, are ignored and leave the
            // picker's VM unchanged.
            if (!(obj is CameraItemVM vm))
            {
                return;
            }
            leftPalybackDatePickerCtrl.VM = vm;
        }
    }

    /// <summary>
    /// 为了指引功能增加的虚拟机
    /// </summary>
    public class LeftTreeCtlVM : ViewModelBase
    {
        /// <summary>
        /// Returns the shared GuidInstance263.Instance, so every LeftTreeCtlVM exposes the same
        /// guide object.
        /// </summary>
        public GuidInstance263 Guide
        {
            get { return GuidInstance263.Instance; }
        }
    }
}
