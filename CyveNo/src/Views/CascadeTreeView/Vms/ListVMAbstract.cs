/*
 * Abstract base view model behind the device tree panels. It keeps three tree collections and the
 * selected node, and turns tree clicks and context-menu commands into playback, windows or HTTP
 * requests. Clicks come in through ExpandOrPlayNode and SelectNode, which set SelectItem. Most
 * menu handlers then read SelectItem, write a usage-log entry chosen by the current page and tree
 * tab, and either open a window, raise an EventMgr event or post through HttpMgr. Responses come
 * back through EventMgr listeners that are registered just before the post and removed in the
 * callback. Fast play maps online child devices onto free player or wall blocks, and a newer batch
 * cancels an older one through a token source kept on MultiLivePlayersCtr.Current.
 */
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.RunData;
using Ionic.Zip;
using Lierda.WPFHelper;
using Newtonsoft.Json;
using Stylet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.DecodingOnWall;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Live;
using CyveNo.Views.IOT;
using CyveNo.Views.SettingPage;
using CyveNo.Views.TipWindow;
using CyveNo.Models.DataModel.Patrol;
using CyveNo.Views.Patrol;
using CyveNo.Views.DevicePackage;
using CyveNo.Views.AIServicePackage;
using CyveNo.Actions;
using CyveNo.Event;
using System.ComponentModel;

namespace CyveNo.Views.CascadeTreeView.Vms
{
    /// <summary>
    /// Subclasses provide Init and own their tree contents. SelectItem and the three collections
    /// belong to each instance. The static fields (timestamps, secondsRemaining, _semaphore,
    /// m_doubleClickTime) are shared by every instance of every subclass, so a reboot countdown
    /// started from one tree panel also blocks the others.
    /// </summary>
    public abstract class ListVMAbstract : ViewModelBase
    {

        #region Bindings



        public static DateTime m_requestDataTime;
        public static DateTime m_responDataTime;
        public static DateTime m_endTime;

        /// <summary>
        /// 云录像播放请求要跳转到相应界面
        /// </summary>
        public static bool IsRequestBringIntoView { get; set; }

        /// <summary>
        /// This field is public, so code can assign it directly, but that skips OnPropertyChanged
        /// and bound views will not refresh. Assign through SelectItem so the change is announced.
        /// </summary>
        public CameraItemVM _selectItem;

        /// <summary>
        /// 当前选择
        /// </summary>
        public CameraItemVM SelectItem
        {
            get { return _selectItem; }
            set
            {
                _selectItem = value;
                // The notification is raised on every assignment, even when the same node is
                // assigned again, so bindings re-read the value each time.
                OnPropertyChanged(() => SelectItem);
            }
        }

        /// <summary>
        /// 跳转到界面，每个界面都要注册
        /// </summary>
        public List<System.Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<System.Action<CameraItemVM>>();

        /// <summary>
        /// 相机集合
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// Backing list for the tree that ExpandTree walks when treeType is "2". Replacing the
        /// whole collection through the property raises a change notification; adding or removing
        /// items relies on ObservableCollection's own events.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraItemCusDeviceTree =
            new ObservableCollection<CameraItemVM>(); //自定义树的设备列表

        /// <summary>
        /// Backing list for the tree that ExpandTree walks when treeType is "6".
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraItemCusGDDeviceTree =
            new ObservableCollection<CameraItemVM>(); //国标设备列表

        /// <summary>
        /// ExpandTree searches this tree when treeType is "1". Setting a new collection raises the
        /// notification so the bound TreeView rebinds to the new instance.
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get { return _cameraItemCollection; }
            set
            {
                _cameraItemCollection = value;
                OnPropertyChanged(() => CameraItemCollection);
            }
        }

        /// <summary>
        /// 自定义树设备列表
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraItemCusDeviceTree
        {
            get { return _cameraItemCusDeviceTree; }
            set
            {
                _cameraItemCusDeviceTree = value;
                OnPropertyChanged(() => CameraItemCusDeviceTree);
            }
        }

        /// <summary>
        /// 国标设备列表
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraItemCusGDDeviceTree
        {
            get { return _cameraItemCusGDDeviceTree; }
            set
            {
                _cameraItemCusGDDeviceTree = value;
                OnPropertyChanged(() => CameraItemCusGDDeviceTree);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Fills the shared CommonBase lazily. While base.MyBase is null, each read fetches
        /// CommonBase from the main window's MainWindowVM. Dispatcher.Invoke does this on the UI
        /// thread, so reads from background threads (callbacks, tasks) are allowed. If the
        /// DataContext is not a MainWindowVM, the value stays null and the next read tries again.
        /// </summary>
        public CommonBase MyBase
        {
            get
            {
                if (base.MyBase == null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CommonBase commonBase = ((Application.Current.MainWindow as RalleRel)!.DataContext as MainWindowVM)?.CommonBase;
                        base.MyBase = commonBase;
                    });
                }
                return base.MyBase;
            }
        }
        #endregion

        #region Constructor
        protected ListVMAbstract()
        {
        }
        #endregion

        #region Methods        

        /// <summary>
        /// Each subclass supplies its own setup; nothing in this class calls it.
        /// </summary>
        public abstract void Init();

        public void Destroy()
        {
        }

        /// <summary>
        /// Handles activation of a tree node. Folder-type nodes are expanded and asked to load
        /// their children. Camera nodes pass the wall, disable and IoT checks and then open
        /// according to the current page. Both GD and GDChannel nodes are ignored here, while
        /// SelectNode ignores only GD.
        /// </summary>
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null) return;
            if (SelectedValue.TreeNodeType == TreeNodeType.GD || SelectedValue.TreeNodeType == TreeNodeType.GDChannel)//国标设备
            {
                return;
            }
            LogHelper.WriteLog($"请求节点：{SelectedValue.DisplayName}", LogType.INFO);
            if (SelectedValue.TreeNodeType != TreeNodeType.Camera)
            {
                // The current IsExpand value is kept as is unless the node has no children yet. In
                // that case it is forced to true, so a first click on an empty folder always opens
                // it and starts loading.
                bool newValue = SelectedValue.IsExpand;//点击取反值
                if (SelectedValue.Children.Count < 1)
                {
                    newValue = true;
                }
                SelectedValue.IsExpand = newValue;
                // A root node (no parentId) of tree type "6" whose id equals its display name is
                // expanded with its isSearchInfo flag. Every other folder uses the parameterless
                // overload.
                if (SelectedValue.parentId == null && SelectedValue.treeType == "6" && SelectedValue.id == SelectedValue.DisplayName) //业务域通道转发——的业务域
                {
                    SelectedValue.TreeViemItemExpanded(SelectedValue.isSearchInfo);
                }
                else
                {
                    SelectedValue.TreeViemItemExpanded();
                }
                // The map page is told about folder nodes too. The return that follows means
                // folders never reach any of the playback code below.
                EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);
                return;
            }

            // On the wall page the checks run in a fixed order. A running live-device patrol ends
            // quietly. Next, no decoders at all gives a prompt whose button opens DecoderWindow.
            // Then an unconfigured decoder and a disconnected decoder each get their own message
            // and stop.
            if ((MyBase?.CurrentPage == "TvWallCtrl"))
            {
                //判断
                if (LivePatrol.IsPlayPatroling && LivePatrol.PatrolType == WallType.LiveDevice)
                {
                    return;
                }
                if (!DecoderService.Instance.HasDecoders())
                {
                    MessageBox_Ext.Show("你暂未添加解码器，请在添加解码器后进行设备上墙操作", "提示", "取消", "添加解码器", () =>
                    {

                        DecoderWindow decoderWindow = new DecoderWindow();
                        decoderWindow.Show();
                    });
                    return;
                }
                if (!MultiTvWallManager<IBlockGridItemSelector>.Instance.IsDecoderConfig())
                {
                    MessageBox_Ext.Show("无法播放，请选择解码器", "播放提示");
                    return;
                }
                if (!MultiTvWallManager<IBlockGridItemSelector>.Instance.IsAvailableDecoder())
                {
                    MessageBox_Ext.Show("无法播放，解码器未连接", "播放提示");
                    return;
                }
            }

            // A false result from TreeDataManager's CheckIsDisable ends the call. This method
            // shows nothing further in that case.
            if (!TreeDataManager.Instance().CheckIsDisable(SelectedValue))
            {
                return;
            }

            // Nodes with deviceSource 13 open the IoT detail dialog on the UI thread and never go
            // on to playback.
            if (SelectedValue.deviceSource == 13)
            {
                //IOT设备查看详情
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("双击设备节点打开iot设备详情窗口", () =>
                {
                    IoTDeviceDetailWindow iOTDeviceDetailWindow = new IoTDeviceDetailWindow(SelectedValue.id, "", SelectedValue.treeType);
                    iOTDeviceDetailWindow.ShowDialog();
                });

                return;
            }
            //双击回看时
            MyBase.JumpCloud = false;
            // This is the local clock at the moment of the click. It is used only to set the cloud
            // video date below.
            DateTime currentDate = DateTime.Now;

            // The cloud video date is stored as an eight-digit yyyyMMdd string for the current
            // day, so the playback page starts on today.
            RunDataMgr.CurrentCloudVideoDate = currentDate.ToString("yyyyMMdd");//设置云录像日期

            // SelectItem must be set before the switch, because every branch below reads
            // SelectItem rather than SelectedValue.
            SelectItem = SelectedValue; //设置选中设备
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    // The controller chooses which player block receives the next stream. If that
                    // block is locked, the click only writes a console note and nothing plays.
                    VlcPlayerBlockItemVM nextItem = MultiLivePlayersCtr.Current.GetNextPlayBlockItem();
                    if (nextItem.IsLock)
                    {
                        Console.WriteLine($"{nextItem.PlayInfo?.uid} 设备已锁定");
                        return;
                    }
                    // FirstClick is set on the target block before the duplicate check, so it
                    // stays set even when the duplicate check below stops the call.
                    nextItem.FirstClick = true;

                    //判断视频窗口是否已经打开了播放
                    VlcPlayerBlockItemVM OldVlcItem = MultiLivePlayersCtr.VlcPlayerBlockItems.FirstOrDefault(p => p.PlayInfo?.uid == SelectedValue.id); ;
                    // Prevents the same device from playing twice. The match compares each block's
                    // PlayInfo uid with the node id. Block Id is zero-based, so a device already
                    // in block Id 2 is reported as window 3.
                    if (OldVlcItem != null)
                    {
                        MessageBox_Ext.Show($"设备【{OldVlcItem.PlayInfo?.currentDevice}】已在第{OldVlcItem.Id + 1}视窗中打开");
                        return;
                    }
                    // RunDataMgr's current device code and name are updated before OpenDevice, so
                    // code that reads them during the open sees this device.
                    RunDataMgr.CurrentDeviceCode = SelectItem.id;
                    RunDataMgr.CurrentDeviceName = SelectItem.DisplayName;
                    LivePlayHelper.GetInstance().OpenDevice(SelectItem);
                    break;
                case "TvWallCtrl":
                    RunDataMgr.CurrentDeviceCode = SelectItem.id;
                    RunDataMgr.CurrentDeviceName = SelectItem.DisplayName;
                    SelectItem.isDoubleClick = true;
                    // On the wall page the item is marked with isDoubleClick and opened with the
                    // second argument set to false, unlike the preview branch, which uses the
                    // default.
                    LivePlayHelper.GetInstance().OpenDevice(SelectItem, false);
                    break;
                case "PlayBackCtl":
                    // The playback page does not open anything here; it raises an event with the
                    // selected node for the cloud playback view to handle.
                    EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudPlay, SelectItem);
                    break;
            }
        }

        /// <summary>
        /// Handles a plain selection. The node becomes SelectItem, the map page is notified, and
        /// every registered scroll action runs in the order it was added. Only camera nodes
        /// continue to the date and map-locate steps.
        /// </summary>
        public void SelectNode(CameraItemVM SelectedValue, string treeType)
        {
            if (SelectedValue == null ) return;
            if (SelectedValue.TreeNodeType == TreeNodeType.GD)//国标设备
            {
                return;
            }
            SelectItem = SelectedValue;

            EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);

            // The list is enumerated directly, so an action that adds to or removes from
            // ScrollToItemActions while running would make the foreach throw
            // InvalidOperationException.
            foreach (Action<CameraItemVM> action in ScrollToItemActions)
            {
                action(SelectedValue);
            }
            if (SelectedValue.TreeNodeType != TreeNodeType.Camera)
            {
                return;
            }
            // The cloud video date is reset to today only for camera nodes; folder selections
            // leave it unchanged.
            RunDataMgr.CurrentCloudVideoDate = DateTime.Now.ToString("yyyyMMdd");//设置云录像日期
            switch (MyBase?.CurrentPage)
            {
                case "ElectronicMapPage":
                    // The map locate event carries a different lookup per tree type. "1" uses
                    // GetDevice. "2" and "6" use GetCusDevice. Any other tree type raises nothing.
                    switch (treeType)
                    {
                        case "1":
                            var dev = CusDeviceMgr.GetDevice(SelectedValue.id);
                            EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode, dev);
                            break;
                        case "2":
                        case "6":
                            var cusDevice = CusDeviceMgr.GetCusDevice(SelectedValue.id);
                            EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode, cusDevice);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the cloud record view for SelectItem. The usage log entry depends on both the
        /// current page and SelectedTreeTab. Tab 2 is logged only on the preview page, and any
        /// other page or tab logs nothing but still raises the event below.
        /// </summary>
        public  void FindRecord(object sender, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.CurrentPage)
                        {
                            case "PreViewCtl":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02010201", "实时视频_监控目录_设备右键_查看云存");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02020201", "实时视频_我的设备_设备右键_查看云存");
                                        break;
                                    case 2:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02030501", "实时视频_我的分组_设备右键_查看云存");
                                        break;
                                }
                                break;
                            case "ElectronicMapPage":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04010401", "电子地图_监控目录_设备右键_查看云存");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04020401", "电子地图_我的设备_设备右键_查看云存");
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            if (SelectItem != null)
            {
                // The device is looked up for the selected id and tree type before the cloud page
                // event is raised with the tree node itself.
                DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id, SelectItem.treeType);
                EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, SelectItem);
            }
        }
        /// <summary>
        /// Same shape as FindRecord, but it logs the storage-card entries and raises the
        /// local-record event instead of the cloud one.
        /// </summary>
        public  void FindLocalRecord(object sender, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.CurrentPage)
                        {
                            case "PreViewCtl":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02010202", "实时视频_监控目录_设备右键_查看储存卡回看");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02020202", "实时视频_我的设备_设备右键_查看储存卡回看");
                                        break;
                                    case 2:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02030502", "实时视频_我的分组_设备右键_查看存储卡回看");
                                        break;
                                }
                                break;
                            case "ElectronicMapPage":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04010402", "电子地图_监控目录_设备右键_查看存储卡回看");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04020402", "电子地图_我的设备_设备右键_查看存储卡回看");
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            if (SelectItem != null)
            {
                DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id, SelectItem.treeType);
                EventMgr.TriggerEvent(EventId.NotifyLocalRecordToCloudPageClick, SelectItem);
            }
        }
        /// <summary>
        /// AI服务包更多
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowAiServicePackage(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(sender);
            // The view model is taken from the menu item's DataContext rather than from this
            // instance. The window therefore receives whichever list view model the menu is bound
            // to. Nothing opens unless that view model has a SelectItem.
            var menuItem = sender as MenuItem;
            if (menuItem is not null)
            {
                var listVM = menuItem.DataContext as ListVMAbstract;
                if (listVM is not null && listVM.SelectItem is not null)
                {
                    AIServicePackageWindow aiServicePackageWindow = new AIServicePackageWindow(listVM);
                    aiServicePackageWindow.Show();
                }
            }
        }
        /// <summary>
        /// 添加到我的分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddToGroup(object sender, RoutedEventArgs e)
        {
            // Everything runs inside the try, so any exception is only logged as an error and the
            // user sees nothing. If no group has the clicked name, myGroupItem is null and reading
            // its device list throws into that catch.
            try
            {
                //埋点数据上传
                if (Application.Current.MainWindow is RalleRel mainWindow)
                {
                    if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                    {
                        if (mainWindowVm.CommonBase is CommonBase commonBase)
                        {
                            // Unlike the other handlers, this log entry depends only on the tree
                            // tab, whatever the current page is.
                            switch (commonBase.SelectedTreeTab)
                            {
                                case 0:
                                    TalleViaLogHelper.AddTalleViaLogByAction("02010203", "实时视频_监控目录_设备右键_添加到分组");
                                    break;
                                case 1:
                                    TalleViaLogHelper.AddTalleViaLogByAction("02020203", "实时视频_我的设备_设备右键_添加到分组");
                                    break;

                            }
                        }
                    }
                }

                // The text of the clicked menu item is used as the group name, so the menu header
                // must match a groupName exactly. If two groups share a name, the first one the
                // dictionary yields is used.
                string groupName = (sender as MenuItem).Header.ToString();

                MyGroupItem myGroupItem = GroupDataMgr.GetAllMyGroupDataList().Where(t => t.Value.groupName == groupName).Select(t => t.Value).FirstOrDefault();

                List<NetDataDeviceList> myGroupDeviceModelList = myGroupItem.myGroupDeviceModelList;

                // A device that is already in the group ends the call without sending a request. A
                // null or empty device list goes on to the add.
                if (myGroupDeviceModelList != null)
                {
                    if (myGroupDeviceModelList.Count > 0)
                    {
                        if (myGroupDeviceModelList.Where(t => t.deviceCode == SelectItem.id).Count() > 0)
                        {
                            return; //已存在
                        }
                    }
                }

                // The edit request adds exactly one device code and deletes none, which is sent as
                // an empty deleDeviceCode. The response is not handled in this method.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("groupId", myGroupItem.groupId);
                parameters.Add("addDeviceCode", SelectItem.id);
                parameters.Add("deleDeviceCode", "");
                HttpMgr.SendPost(S_EditGroupDevice._ID, S_EditGroupDevice._URL, parameters);
            }
            catch (Exception error)
            {
                LogHelper.WriteLog(error.Message, LogType.ERROR);
            }

        }

        /// <summary>
        /// Logs the usage entry for the current page and tab, then opens the modal
        /// cascading-permission window for SelectItem. It passes the id, tree type and
        /// realRegionCode whatever the tree type is.
        /// </summary>
        public  void DeviceCascadingPermission(object sender, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.CurrentPage)
                        {
                            case "PreViewCtl":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02010204", "实时视频_监控目录_设备右键_设备级联权限");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02020204", "实时视频_我的设备_设备右键_设备级联权限");
                                        break;
                                    case 2:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02030503", "实时视频_我的分组_设备右键_设备级联权限");
                                        break;
                                }
                                break;
                            case "ElectronicMapPage":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04010404", "电子地图_监控目录_设备右键_设备级联权限");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04020404", "电子地图_我的设备_设备右键_设备级联权限");
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            if (SelectItem != null)
            {
                DeviceCascadingPermissionWindow window = new DeviceCascadingPermissionWindow(SelectItem.id, SelectItem.treeType, SelectItem.realRegionCode);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Same window pattern as DeviceCascadingPermission, but for plain device permissions and
        /// with no usage logging.
        /// </summary>
        public  void DevicePermission(object sender, RoutedEventArgs e)
        {

            if (SelectItem != null)
            {
                DevicePermissionWindow window = new DevicePermissionWindow(SelectItem.id, SelectItem.treeType, SelectItem.realRegionCode);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Starts three independent requests for the selected device: ability, config and network
        /// loss statistics. Only the ability response is handled here, by OnDeviceAbility2. It
        /// decides which detail window opens.
        /// </summary>
        public  void DeviceDetail(object sender, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.CurrentPage)
                        {
                            case "PreViewCtl":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02010205", "实时视频_监控目录_设备右键_获取设备信息");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02020205", "实时视频_我的设备_设备右键_获取设备信息");
                                        break;
                                    case 2:
                                        TalleViaLogHelper.AddTalleViaLogByAction("02030504", "实时视频_我的分组_设备右键_获取设备信息");
                                        break;
                                }
                                break;
                            case "ElectronicMapPage":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04010405", "电子地图_监控目录_设备右键_获取设备信息");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04020405", "电子地图_我的设备_设备右键_获取设备信息");
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            if (SelectItem != null)
            {
                // The listener is registered before the post so that a fast response cannot arrive
                // before anyone is listening.
                EventMgr.AddListener(S_GetDeviceAbility2._ID, OnDeviceAbility2);

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The ability request sends a JSON reqParam holding the device id and type 5. The
                // same parameters dictionary is reused for the config request below.
                string deviceReqParam = JsonConvert.SerializeObject(new RequestDevice() { deviceId = SelectItem.id, type = 5 });
                parameters.Add("reqParam", deviceReqParam);
                // SelectItem is passed as the extra argument so that it comes back as args[1] in
                // OnDeviceAbility2. That lets the callback open the window for the device the
                // request was made for.
                HttpMgr.SendPost(S_GetDeviceAbility2._ID, S_GetDeviceAbility2._URL, parameters, SelectItem);

                //获取 录像、抓拍、布撤防配置
                HttpMgr.SendPost(S_GetDeviceConfig2._ID, S_GetDeviceConfig2._URL, parameters, SelectItem.id);

                //获取 视频回传丢包统计、视频解码丢包统计
                Dictionary<string, string> netInfoParameters = new Dictionary<string, string>();
                // The network statistics request takes a list of device ids, here holding just the
                // selected one, and is serialized into its own reqParam.
                List<string> deviceIdsArr = new List<string>();
                deviceIdsArr.Add(SelectItem.id);
                string netInfoReqParam = JsonConvert.SerializeObject(new RequestDevice2() { deviceIds = deviceIdsArr });
                netInfoParameters.Add("reqParam", netInfoReqParam);
                HttpMgr.SendPost(S_GetNetInfo._ID, S_GetNetInfo._URL, netInfoParameters, SelectItem.id);
            }
        }

        /// <summary>
        /// Handles the ability response. The payload must be an object[] with the response at index
        /// 0 and the CameraItemVM at index 1. Any other shape returns before the listener is
        /// removed, so the listener stays registered for the next response.
        /// </summary>
        private static void OnDeviceAbility2(object pArg)
        {
            if (pArg == null)
                return;

            if (!(pArg is object[] args))
            {
                return;
            }

            if (args[0] is not S_GetDeviceAbility2 result)
            {
                return;
            }

            // This local SelectItem shadows the instance property. The window below always uses
            // the node sent with the request, even if the user has since selected another node.
            if (args[1] is not CameraItemVM SelectItem)
            {
                return;
            }

            // The listener is removed only after the payload is confirmed to be this request's
            // response, so one successful response unregisters one subscription.
            EventMgr.RemoveListener(S_GetDeviceAbility2._ID, OnDeviceAbility2);

            // A 10002 code shows the network message, writes a fatal log entry with the serialized
            // response and opens no window.
            if (result.code == 10002)
            {
                NetDataCommon.ShowNetMsg(result);
                LogHelper.WriteLog($"S_GetDeviceAbility接口请求异常！{JsonHelper.JsonSerializerByObj(result, false)}", LogType.FATAL);
                return;
            }


            // Tree type "1" uses realRegionCode and every other tree type uses regionCode, the
            // same rule as GetSelectedItemDetailRegionCode.
            string regioncode = "";
            if (SelectItem != null)
            {
                if ("1" == SelectItem.treeType)
                {
                    regioncode = SelectItem.realRegionCode;
                }
                else
                {
                    regioncode = SelectItem.regionCode;
                }

                //支持智能相机配置时，regionCode 传空值
                if (result.data?.getDeviceAbility2[0]?.ai?.aovAbility == 1)
                {
                    regioncode = "";
                }

                if (result.data?.getDeviceAbility2[0].ai?.aovAbility == 1)
                {
                    // Both windows are created through the UI helper, because this callback may
                    // run off the UI thread and WPF windows must be created on the dispatcher
                    // thread.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备详情",() =>
                    {
                        AOVDeviceDetailWindow aovDetailWindow = new AOVDeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, SelectItem.treeType, SelectItem.deviceSource.ToString(), regioncode);
                        aovDetailWindow.ShowDialog();
                    });

                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备详情",() =>
                    {

                        DeviceDetailWindow detailWindow = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, SelectItem.treeType, SelectItem.deviceSource.ToString(), regioncode);
                        detailWindow.ShowDialog();
                    });
                }
            }

        }

        /// <summary>
        /// Static, one slot, and shared by every list view model, so it serializes the reboot send
        /// across all tree panels.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// 倒计时时间
        /// </summary>
        public static int secondsRemaining = 0;

        /// <summary>
        /// 重启设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceReset(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selection or an initialized media SDK, and in those cases
            // the user gets no message.
            if (SelectItem == null)
            {
                return;
            }
            if (!MediaSdkHelper.GetInstance().CheckMediaSdkInit())
            {
                return;
            }
            // secondsRemaining is static and is set to 5 after each send. Any instance therefore
            // refuses a new reboot for about five seconds after the last one.
            if (secondsRemaining > 0)
            {
                MessageBox_Ext.Show("设备重启中，请稍后查看");
                return;
            }
            // MessageBox_Ext returns a nullable bool, and only an explicit true continues. Cancel
            // or closing the dialog ends the call.
            bool? a = MessageBox_Ext.Show("设备将重启，请确认", "提示", MessageBox_ExtButton.OKCancel,
                    MessageBox_ExtImage.Question);
            if (a == true)
            {
                _semaphore.WaitAsync();

                // Removing before adding keeps exactly one reboot listener, even when the user
                // reboots again before a response arrives.
                EventMgr.RemoveListener(S_RebootDevice._ID, CallBackRebootDevice);
                EventMgr.AddListener(S_RebootDevice._ID, CallBackRebootDevice);

                //SDK重启设备
                Dictionary<string, string> parameters = new Dictionary<string, string> { { "deviceCode", SelectItem.id }, { "type", SelectItem.treeType } };
                try
                {
                    // Failures while sending are shown and logged, and the finally releases the
                    // semaphore slot whether the send succeeded or threw.
                    HttpMgr.SendPost(S_RebootDevice._ID, S_RebootDevice._URL, parameters);
                }
                catch (Exception error)
                {
                    MessageBox_Ext.Show("发送设备重启指令时发生错误: " + error.Message);
                    LogHelper.WriteLog("发送设备重启指令时发生错误: " + error.Message, LogType.ERROR);
                }
                finally
                {
                    _semaphore.Release();
                }
                // The countdown starts after the send attempt even if it threw. The background
                // task lowers the value once per second, so it reaches 0 after about five seconds
                // and reboots are allowed again.
                secondsRemaining = 5;
                AsyncExecuteHelper.CreateTask("倒计时5秒，才可再次启用设备重启操作", async () =>
                {
                    while (secondsRemaining > 0)
                    {
                        await Task.Delay(1000); // 每秒钟等待
                        secondsRemaining--;
                    }
                });
            }
        }

        /// <summary>
        /// The listener is removed first, so it is gone even when the payload is not an
        /// S_RebootDevice. Any non-zero code shows the server message, and a zero code shows
        /// nothing.
        /// </summary>
        private void CallBackRebootDevice(object pArg)
        {
            EventMgr.RemoveListener(S_RebootDevice._ID, CallBackRebootDevice);
            if (pArg is not S_RebootDevice result)
            {
                return;
            }
            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
            }
        }

        /// <summary>
        /// Region code for the selected node: realRegionCode for tree type "1", regionCode
        /// otherwise, and an empty string when nothing is selected.
        /// </summary>
        private string GetSelectedItemDetailRegionCode()
        {
            if (SelectItem != null)
            {
                if ("1" == SelectItem.treeType)
                {
                    return SelectItem.realRegionCode;
                }
                else
                {
                    return SelectItem.regionCode;
                }
            }
            return "";
        }

        /// <summary>
        /// 设备播放开关（全部接收/接收并弹窗通知）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceSwitch(object sender, RoutedEventArgs e)
        {
            // Sends the receive switch for the selected device. The menu header decides the state:
            // exactly "接收并弹窗通知" sends 1 and any other header sends 0.
            if (SelectItem != null)
            {
                EventMgr.AddListener(S_UpdateRegionAllDeviceSwitchFromMenu._ID, OnDeviceSwitch);

                MenuItem menuItem = sender as MenuItem;

                //deviceInfoArr有两个值，其中第二个值状态 0 不再接收 1 接收并弹窗通知
                Dictionary<string, string> parameters = new Dictionary<string, string>();
               string receiveStatus="接收并弹窗通知"== menuItem.Header.ToString()? "1":"0";
                // The value is "id:status", so a device with id D and the notify option becomes
                // "D:1".
                parameters.Add("deviceInfoArr", $"{SelectItem.id}:{receiveStatus}");
                parameters.Add("treeType", SelectItem.treeType);
                //regionCode 是其他的需要传。
                if ("6" == SelectItem.treeType)
                {
                    parameters.Add("regionCode", SelectItem.realRegionCode);
                }

                HttpMgr.SendPost(S_UpdateRegionAllDeviceSwitchFromMenu._ID, S_UpdateRegionAllDeviceSwitchFromMenu._URL, parameters);
            }

        }

        /// <summary>
        /// Handles the switch response. ClearListener drops every listener on this id, including
        /// any added by repeated clicks, so one response ends all pending subscriptions.
        /// </summary>
        private void OnDeviceSwitch(object obj)
        {
            EventMgr.ClearListener(S_UpdateRegionAllDeviceSwitchFromMenu._ID);


            // Off the UI thread, the method queues itself on the dispatcher and returns. On the
            // second run the clear above runs again, which does nothing new, and the message boxes
            // then show on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    OnDeviceSwitch(obj);
                });
                return;
            }

            // A null payload is treated as a failed request and produces the generic network
            // failure message.
            if (obj == null)
            {
                MessageBox_Ext.Show("网络请求失败!");
                return;
            }

            S_UpdateRegionAllDeviceSwitchFromMenu result = obj as S_UpdateRegionAllDeviceSwitchFromMenu;

            // Only a non-zero code produces feedback; success is silent.
            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
            }
        }

        /// <summary>
        /// 录像包详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OpenPackageDetail(object sender, RoutedEventArgs e)
        {
            // Opens the package detail window as a modal dialog for the current selection.
            VideoServicePackageDetailWindow detailWindow = new VideoServicePackageDetailWindow(SelectItem);
            detailWindow.ShowDialog();
        }

        /// <summary>
        /// 人工巡检数据库管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PatrolDBManagementDaily(object sender, RoutedEventArgs e)
        {
            // Opens the daily patrol management dialog. It builds a model with the selected node's
            // display name and id, and does nothing when nothing is selected.
            if (SelectItem != null)
            {

                var newDBModel = new PatrolDBManagementModel()
                {
                    DeviceName = SelectItem.DisplayName,
                    UID = SelectItem.id
                };

                var newWindow = new DailyCtrl(newDBModel);
                newWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 快速播放操作,1屏播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FastPlay(object sender, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.SelectedTreeTab)
                        {
                            case 0:
                                TalleViaLogHelper.AddTalleViaLogByAction("02010103", "实时视频_监控目录_目录右键_快速播放");
                                break;
                            case 1:
                                TalleViaLogHelper.AddTalleViaLogByAction("02020103", "实时视频_我的设备_目录右键_快速播放");
                                break;
                            case 2:
                                TalleViaLogHelper.AddTalleViaLogByAction("02030405", "实时视频_我的分组_目录右键_快速播放");
                                break;
                        }
                    }
                }
            }

            // Both page-turn controls are hidden before a plain fast play, because paging applies
            // only to QuickPageFlippingPlayback.
            EventMgr.TriggerEvent(EventId.NotifyPrePageVis, false);
            EventMgr.TriggerEvent(EventId.NotifyNextPageVis, false);
            // false means no page-flip callbacks are sent to the player blocks.
            CirclePlay(false);
        }

        /// <summary>
        /// 快播翻页回看操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void QuickPageFlippingPlayback(object sender, RoutedEventArgs e)
        {
            // This entry point writes no usage log and does not hide the page-turn controls,
            // unlike FastPlay.
            CirclePlay(true);
        }

        /// <summary>
        /// 快速播放操作
        /// </summary>
        /// <param name="page">是否快播翻页</param>
        public void CirclePlay(bool page)
        {
            // SelectItem must be a folder with loaded children. Unexpanded folders have an empty
            // Children list and are refused with a message.
            if (SelectItem.Children == null || SelectItem.Children.Count < 1)
            {
                MessageBox_Ext.Show("分组未展开或没有设备");
                return;
            }
            //如果底下有IOT，保留
            if (SelectItem.Children.Where(t => t.deviceSource != 13).ToList().Count < 1)
            {
                MessageBox_Ext.Show($"分组下没有可播放设备");
                return;
            }
            // IoT devices (deviceSource 13) are left out of every list below, so a folder holding
            // only IoT devices never reaches playback.
            List<CameraItemVM> onLineDevicceList = SelectItem.Children.Where(t => t.onlineStatus && t.deviceSource != 13).ToList();
            if (onLineDevicceList.Count < 1)
            {
                MessageBox_Ext.Show($"分组下没有在线设备");
                return;
            }
            //判断摄像机是否允许播放
            onLineDevicceList = SelectItem.Children.Where(t => t.onlineStatus && (t.videoIsDisable == 1 || t.videoIsDisable == 4) && t.deviceSource != 13).ToList();
            // When no child is both online and marked playable (videoIsDisable 1 or 4),
            // CheckIsDisable on the folder decides. If it returns true, the call goes on with an
            // empty list and nothing is queued.
            if (onLineDevicceList.Count < 1)
            {
                if (!TreeDataManager.Instance().CheckIsDisable(SelectItem))
                {
                    return;
                }
            }

            //判断当前列表页面或者回放列表页面
            var mainWindow = Application.Current.MainWindow as RalleRel;

            // CurrentPage decides where the devices go. The preview page gets live play and the
            // playback page gets fast playback. Any other page does nothing.
            CommonBase commonBase = (mainWindow.DataContext as MainWindowVM).CommonBase;

            if (commonBase == null || commonBase?.CurrentPage == "PreViewCtl")
            {

                FastLivePlay(onLineDevicceList, page);

            }
            else if (commonBase == null || commonBase?.CurrentPage == "PlayBackCtl")
            {
                FastPlayback(onLineDevicceList);
            }
        }

        /// <summary>
        /// 快速播放回看
        /// </summary>
        /// <param name="onLineDevicceList"></param>
        private void FastPlayback(List<CameraItemVM> onLineDevicceList)
        {
            // Playback pages receive the whole online list through an event and place it
            // themselves.
            EventMgr.TriggerEvent(EventId.FastPlayback, onLineDevicceList);
        }

        /// <summary>
        /// 快速播放实况
        /// </summary>
        /// <param name="onLineDevicceList"></param>
        /// <param name="page">是否快播翻页</param>
        private void FastLivePlay(List<CameraItemVM> onLineDevicceList, bool page)
        {
            // nums starts as the number of online devices and is later capped by the number of
            // free windows.
            int nums = onLineDevicceList.Count;
            //当前播放窗口数
            var playBlockItems = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            //设备播放总屏数
            var modeNum = MultiLivePlayersCtr.Current.Mode;
            //空闲窗口数
            int emptyNum = 0;
            //已锁定设备UID数组
            List<string> emptyUid = new List<string>();
            //已锁定窗口数
            int lockNum = 0;
            //目录列表
            List<CameraItemVM> NoAudioCameraList = new List<CameraItemVM>();
            // The reference list comes from the singleton tree view model matching SelectItem's
            // tree type. "1" uses DeviceListVM, "2" and "6" use CascadeListVM, and anything else
            // uses GroupsTreeVM.
            if (SelectItem.treeType == "1")
            {
                NoAudioCameraList = GetCameraItemLists(DeviceListVM.GetInstance().SelectItem);
            }
            else if (SelectItem.treeType == "2" || SelectItem.treeType == "6")
            {
                NoAudioCameraList = GetCameraItemLists(CascadeListVM.GetInstance().SelectItem);
            }
            else
            {
                NoAudioCameraList = GetCameraItemLists(GroupsTreeVM.GetInstance().SelectItem);
            }
            //遍历所有播放窗口
            foreach (var item in playBlockItems)
            {
                // lockNum counts player blocks whose last uid matches a locked child in that
                // reference list. It is passed on only in page mode.
                var tempNoAudioDevice = NoAudioCameraList.FirstOrDefault(p => p.id == item.LastUid);

                if (tempNoAudioDevice != null)
                {
                    if (tempNoAudioDevice.isLock)
                    {
                        lockNum += 1;//所有锁定的
                    }
                }

                // Every unlocked block is closed. Only blocks inside the current layout (Id below
                // Mode) count as empty. Locked blocks keep playing, and their uids are recorded so
                // the same devices are not queued again.
                if (!item.IsLock)
                {
                    //将窗口销毁
                    item.CloseView();
                    if (item.Id < modeNum)
                    {
                        emptyNum += 1;
                    }
                }
                else
                {
                    emptyUid.Add(item.PlayInfo.uid);
                }
            }

            //在线的快速播放设备
            foreach (var item in playBlockItems)
            {
                // FirstClick is set on every block. In page mode each block also receives the
                // device count, tree type, layout size, empty count and lock count.
                item.FirstClick = true;
                if (page)
                {
                    item.QuickPageFlippingSquareCountPlaybackCallBack(nums, SelectItem.treeType, modeNum, emptyNum, lockNum);
                }
            }


            // Each fast play cancels the batch still running and puts a fresh token source on the
            // shared controller. RunLoadLive and the loop below hold this local reference.
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay?.Cancel();
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay = new CancellationTokenSource();

            var cancellationTokenSourceByFastPlay =
                MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay;

            // More online devices than free windows caps the batch. For example, 10 online devices
            // with 4 empty windows set nums to 4.
            if (onLineDevicceList.Count > emptyNum)
            {
                nums = emptyNum;
            }
            //循环播放
            var i = 0;
            List<LivePlayData> tmpList = new List<LivePlayData>();
            // j walks the devices in order. A device already playing in a locked block raises nums
            // by one, so it does not use up one of the free slots. The loop still stops when the
            // devices run out.
            for (int j = 0; j < nums; j++)
            {
                if (j >= onLineDevicceList.Count)
                {
                    break;
                }
                if (emptyUid.Contains(onLineDevicceList[j].id))
                {
                    nums += 1;
                }
                else
                {
                    //找到空闲的播放窗口
                    for (int k = i; k < modeNum; k++)
                    {
                        // i skips past locked blocks. For example, with a four-window layout where
                        // blocks 0 and 1 are locked and i starts at 0, i moves to 2, the device
                        // gets square 2, and i becomes 3.
                        if (!MultiLivePlayersCtr.Current.GetPlayBlockItem(k).IsLock)
                        {
                            break;
                        }
                        else
                        {
                            i += 1;
                        }
                    }
                    LivePlayData livePlayData = new LivePlayData();
                    livePlayData.deviceItem = onLineDevicceList[j];
                    livePlayData.playCode = 1;
                    // The square index is taken before the increment, so the next device starts
                    // its search one block further on.
                    livePlayData.squaredIndex = i++;
                    tmpList.Add(livePlayData);
                    // Filling stops once i passes the last block of the layout. The queued list,
                    // the adjusted nums and this call's token source then go to
                    // LiveMgr.RunLoadLive.
                    if (i > modeNum - 1)
                    {
                        break;
                    }
                }
            }

            //播放视频
            LiveMgr.RunLoadLive(tmpList, nums, cancellationTokenSourceByFastPlay);

        }
        /// <summary>
        /// Pairs the parent's children with player blocks by position. It returns the first
        /// min(children, blocks) children: 4 children and 9 blocks give 4 items, 12 children and 9
        /// blocks give 9. A null parent gives an empty list.
        /// </summary>
        public List<CameraItemVM> GetCameraItemLists(CameraItemVM parentCamera)
        {
            var playBlockItems = MultiLivePlayersCtr.Current.GetAllPlayBlocks();

            List<CameraItemVM> NoAudioCameraList = new List<CameraItemVM>();
            if (parentCamera != null)
            {
                var children = parentCamera.Children;

                //将能回放的窗口放入列表，准备回放
                var i = 0;
                foreach (var vlcItem in playBlockItems)
                {
                    if (children.Count() - 1 < i)
                    {
                        break;
                    }

                    NoAudioCameraList.Add(children[i]);
                    i++;
                }
            }

            return NoAudioCameraList;
        }

        /// <summary>
        /// Fast play onto the video wall. This is an async void handler, so exceptions after the
        /// first await are not returned to the caller. It logs the same usage entries as FastPlay,
        /// and unlike CirclePlay it does not exclude IoT children.
        /// </summary>
        public async void OnKeyOnWall(object sender, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.SelectedTreeTab)
                        {
                            case 0:
                                TalleViaLogHelper.AddTalleViaLogByAction("02010103", "实时视频_监控目录_目录右键_快速播放");
                                break;
                            case 1:
                                TalleViaLogHelper.AddTalleViaLogByAction("02020103", "实时视频_我的设备_目录右键_快速播放");
                                break;
                            case 2:
                                TalleViaLogHelper.AddTalleViaLogByAction("02030405", "实时视频_我的分组_目录右键_快速播放");
                                break;
                        }
                    }
                }
            }

            if (SelectItem.Children == null || SelectItem.Children.Count < 1)
            {
                MessageBox_Ext.Show("分组未展开或没有设备");
                return;
            }
            //判断摄像机是否在线
            List<CameraItemVM> onLineDevicceList = SelectItem.Children.Where(t => t.onlineStatus).ToList();
            if (onLineDevicceList.Count < 1)
            {
                MessageBox_Ext.Show($"分组下没有在线设备");
                return;
            }
            //判断摄像机是否允许播放
            onLineDevicceList = SelectItem.Children.Where(t => t.onlineStatus && (t.videoIsDisable == 1 || t.videoIsDisable == 4)).ToList();
            // When no online child is marked playable, users with roleType 2 get the device count
            // tip with RunDataMgr.convergeNum and the call stops. Other roles continue with an
            // empty list.
            if (onLineDevicceList.Count < 1)
            {
                if (LoginUserModel.roleType == 2)
                {
                    //弹出检查在线设备数量窗口
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () =>
                    {
                        CheckDeviceCountTip countTip = new CheckDeviceCountTip(RunDataMgr.convergeNum);
                        countTip.ShowDialog();
                    });
                    return;
                }
            }
            // The same decoder checks, in the same order, as in ExpandOrPlayNode's wall branch.
            if (!DecoderService.Instance.HasDecoders())
            {
                MessageBox_Ext.Show("你暂未添加解码器，请在添加解码器后进行设备上墙操作", "提示", "取消", "添加解码器", () =>
                {
                    DecoderWindow decoderWindow = new DecoderWindow();
                    decoderWindow.Show();
                });
                return;
            }
            if (!MultiTvWallManager<IBlockGridItemSelector>.Instance.IsDecoderConfig())
            {
                MessageBox_Ext.Show("无法播放，请选择解码器", "播放提示");
                return;
            }
            if (!MultiTvWallManager<IBlockGridItemSelector>.Instance.IsAvailableDecoder())
            {
                MessageBox_Ext.Show("无法播放，解码器未连接", "播放提示");
                return;
            }
            //停止全部播放
            MultiTvWallManager<IBlockGridItemSelector>.Instance.StopAll(false);
            await Task.Delay(200);
            //释放解码能力
            await TvManagerRemoteService.Instance.BatchReleaseAbilityAsync(TvWallManage.Instance.CurrentSelectItem.TvId);
            //重新申请解码能力
            await TvManagerRemoteService.Instance.BatchApplyAbilityAsync(TvWallManage.Instance.CurrentSelectItem.TvId);
            int nums = onLineDevicceList.Count;
            //分屏的个数
            int blockNum = MultiTvWallManager<IBlockGridItemSelector>.Instance.AvailableBlockCount();

            //播放视频
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay?.Cancel();
            MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay = new CancellationTokenSource();
            var cancellationTokenSourceByFastPlay =
                MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay;

            // The batch is capped at the number of available blocks, and squaredIndex is simply
            // the device's position in that capped list.
            if (onLineDevicceList.Count > blockNum)
            {
                nums = blockNum;
            }
            var vm = MultiTvWallFormsViewModel.Instance;
            List<LivePlayData> tmpList = new List<LivePlayData>();
            for (int j = 0; j < nums; j++)
            {
                LivePlayData livePlayData = new LivePlayData();
                livePlayData.deviceItem = onLineDevicceList[j];
                livePlayData.playCode = 1;
                livePlayData.squaredIndex = j;
                tmpList.Add(livePlayData);
            }

            //按解码器分组的窗口
            var blockSplitByDecoders = MultiTvWallManager<IBlockGridItemSelector>.Instance.BlockSplitByDecoder();

            //将每个播放数据按照顺序分割
            List<List<LivePlayData>> splitLivePlayDatas = new List<List<LivePlayData>>();
            // The play list is cut into consecutive slices, one per decoder group, each as long as
            // the first block's squareCount. For example, groups with counts 4 and 9 and 6 devices
            // get devices 0 to 3 and devices 4 to 5.
            var tmpSqureCount = 0;
            var startIndex = 0;
            for (int k = 0; k < blockSplitByDecoders.Count; k++)
            {
                tmpSqureCount = blockSplitByDecoders[k][0].DeviceFormItem.squareCount;
                // A token is allocated on each group's decoder before preview starts.
                blockSplitByDecoders[k][0].DecoderItem.AllocToken();
                splitLivePlayDatas.Add(tmpList.
                    Skip(startIndex)
                    .Take(tmpSqureCount).
                    ToList());
                startIndex += tmpSqureCount;
            }
            MultiTvWallFormsViewModel.Instance.PreviewOnWall();

            // The groups are handed out one at a time after the 400 passed to the helper. The
            // cancellation check between groups means a newer fast play stops the groups not yet
            // sent.
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("快速播放设备操作", async () =>
            {

                for (int i = 0; i < blockSplitByDecoders.Count; i++)
                {
                    if (cancellationTokenSourceByFastPlay.IsCancellationRequested)
                    {
                        //停止操作
                        break;
                    }
                    vm.HandleNotifyFastPlay(blockSplitByDecoders[i], splitLivePlayDatas[i]);
                }
            }, 400);

        }

        /// <summary>
        /// 查看直播
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        public void FindLive(object obj, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.CurrentPage)
                        {
                            case "ElectronicMapPage":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04010403", "电子地图_监控目录_设备右键_实时视频");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04020403", "电子地图_我的设备_设备右键_实时视频");
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            // The usage log is written before this guard, so it is written even when nothing is
            // selected.
            if (SelectItem == null) {
                return;
            };
            // The event carries the device record looked up by id and tree type, not the tree
            // node.
            var dev = DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id, SelectItem.treeType);
            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, dev);
        }

        /// <summary>
        /// 信息纠偏
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        public void MotifyPoint(object obj, RoutedEventArgs e)
        {
            //埋点数据上传
            if (Application.Current.MainWindow is RalleRel mainWindow)
            {
                if (mainWindow.DataContext is MainWindowVM mainWindowVm)
                {
                    if (mainWindowVm.CommonBase is CommonBase commonBase)
                    {
                        switch (commonBase.CurrentPage)
                        {
                            case "ElectronicMapPage":
                                switch (commonBase.SelectedTreeTab)
                                {
                                    case 0:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04010406", "电子地图_监控目录_设备右键_调整坐标");
                                        break;
                                    case 1:
                                        TalleViaLogHelper.AddTalleViaLogByAction("04020406", "电子地图_我的设备_设备右键_调整坐标");
                                        break;
                                }
                                break;
                        }
                    }
                }
            }

            // Both coordinates must be present and must have non-blank text before the map enters
            // point-adjust mode. Otherwise the user is told to enter coordinates in the admin
            // console first.
            if (SelectItem == null) return;

            var dev = DeviceTreeFunction.GetCurrentDeviceItem(SelectItem.id, SelectItem.treeType);
            if (dev.latitude != null && dev.longitude != null &&
                !string.IsNullOrWhiteSpace(dev.latitude.ToString()) &&
                !string.IsNullOrWhiteSpace(dev.longitude.ToString()))
            {
                EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageModifyPoint, dev);
            }
            else
            {
                MessageBox_Ext.Show("该设备无经纬度坐标数据，请在管理后台提前录入");
            }
        }




        /// <summary>
        /// 打开设备
        /// </summary>
        /// <param name="item"></param>
        protected void OpenCameras(CameraItemVM item)
        {
            // Builds the player's UserInfor from the tree node. Without a CommonBase it does
            // nothing.
            if (MyBase == null)
            {
                return;
            }
            var userInfor = new UserInfor();
            // userName and ddns both get the same new GUID string, so each open has its own
            // identity even for the same device.
            string id = Guid.NewGuid().ToString();
            userInfor.userName = id;
            userInfor.ddns = id;
            userInfor.uid = item.id;
            userInfor.currentDevice = item.DisplayName;
            userInfor.treeType = item.treeType;
            //用户在线状态
            userInfor.onlineStatus = item.onlineStatus;
            //长短视频
            userInfor.cloudStatus = item.cloudStatus;
            userInfor.deviceSource = item.deviceSource.ToString() ?? "";
            userInfor.fwVersion = item.fwVersion;
            // The PTZ, focus and zoom permissions are looked up per id and tree type at open time,
            // not read from the node.
            userInfor.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType);
            userInfor.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType);
            userInfor.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType);
            // SourceTypeFlag is converted with Convert.ToInt32; a null flag gives 0.
            userInfor.deviceBind = item.SourceTypeFlag != null ? Convert.ToInt32(item.SourceTypeFlag) : 0;
            userInfor.actionType = 1;
            // The same region rule as elsewhere: realRegionCode for tree type "1" and regionCode
            // for the rest.
            userInfor.regionId = item.treeType == "1" ? item.realRegionCode : item.regionCode;
            userInfor.videoIsDisable = item.videoIsDisable;
            // 01-国标设备 02-自建设备
            userInfor.gbType = item.gbType;
            // The duplicate-play check runs only on the preview page and only while no patrol is
            // playing; during a patrol the same device may open again.
            if (!LivePatrol.IsPlayPatroling)
            {
                if (MyBase?.CurrentPage == "PreViewCtl")
                {
                    foreach (var vlcItem in MultiLivePlayersCtr.VlcPlayerBlockItems)
                    {
                        //重复播放拦截
                        if (vlcItem.PlayInfo?.uid == userInfor.uid)
                        {
                            Console.WriteLine($"设备【{userInfor.currentDevice}】已在第{vlcItem.Id + 1}-{userInfor.uid}中打开");
                            if (vlcItem.PlayInfo == null)
                            {
                                Debugger.Break();
                            }
                            MessageBox_Ext.Show($"设备【{userInfor.currentDevice}】已在第{vlcItem.Id + 1}视窗中打开");
                            return;
                        }
                    }
                }
            }
            userInfor.currentDevice = item.DisplayName;

            // The assembled info is handed to SquaredAction with -1 as the target index.
            SquaredAction.UserToMultiPlay(userInfor, -1);
        }
        #endregion


        #region Tree目录处理方法
        /// <summary>
        /// 定位设备节点
        /// </summary>
        /// <param name="deviceCode">设备ID</param>
        /// <param name="treeType"></param>
        protected void ExpandTree(string deviceCode, string treeType)
        {
            // Expands the path down to a device by walking upward. When the device has an
            // organization entry, the matching tree node is expanded and the walk repeats from
            // that node's id. Otherwise the device node is found directly and its parent is
            // expanded and walked. Tree types other than "1", "2" and "6" do nothing.
            OrganizationDeviceItem OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItemByDevice(deviceCode, treeType);
            if (OrganizationDeviceItem != null)
            {
                switch (treeType)
                {
                    case "1":
                        {
                            //相机树
                            CameraItemVM cameraItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, OrganizationDeviceItem);
                            if (cameraItem != null)
                            {
                                cameraItem.IsExpand = true;
                                // Id "0" ends the upward walk. A lookup that returns null ends it
                                // as well.
                                if (cameraItem.id != "0")
                                {
                                    ExpandTree(cameraItem.id, treeType);
                                }
                            }
                        }
                        break;
                    case "2":
                        {
                            CameraItemVM cameraItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, OrganizationDeviceItem);
                            if (cameraItem != null)
                            {
                                cameraItem.IsExpand = true;
                                if (cameraItem.id != "0")
                                {
                                    ExpandTree(cameraItem.id, treeType);
                                }
                            }
                        }
                        break;
                    case "6":
                        {
                            CameraItemVM cameraItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusGDDeviceTree, OrganizationDeviceItem);
                            if (cameraItem != null)
                            {
                                cameraItem.IsExpand = true;
                                if (cameraItem.id != "0")
                                {
                                    ExpandTree(cameraItem.id, treeType);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (treeType)
                {
                    case "1":
                        {
                            CameraItemVM item = SearchDeviceTree(CameraItemCollection, deviceCode);
                            // The found node is expanded only if it has children; an empty leaf is
                            // left alone.
                            if (item?.Children?.Count > 0)
                            {
                                item.IsExpand = true;
                            }

                            // Only the id is set, because it is all that GetCurrentCameraItem
                            // needs to find the parent node in this tree.
                            OrganizationDeviceItem parentOrgItem = new OrganizationDeviceItem();
                            if (item != null)
                            {
                                if (item.parentId != null)
                                {
                                    parentOrgItem.id = item.parentId;
                                    CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, parentOrgItem);
                                    if (parentItem != null)
                                    {
                                        parentItem.IsExpand = true;
                                        Console.WriteLine(parentItem.DisplayName);
                                        if (parentItem.id != "0")
                                        {
                                            ExpandTree(parentItem.id, treeType);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "2":

                        {
                            CameraItemVM item = SearchDeviceTree(CameraItemCusDeviceTree, deviceCode);
                            if (item?.Children?.Count > 0)
                            {
                                item.IsExpand = true;
                            }
                            OrganizationDeviceItem parentOrgItem = new OrganizationDeviceItem();
                            if (item != null)
                            {
                                if (item.parentId != null)
                                {
                                    parentOrgItem.id = item.parentId;
                                    CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, parentOrgItem);
                                    if (parentItem != null)
                                    {
                                        parentItem.IsExpand = true;
                                        Console.WriteLine(parentItem.DisplayName);
                                        if (parentItem.id != "0")
                                        {
                                            ExpandTree(parentItem.id, treeType);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "6":

                        {
                            CameraItemVM item = SearchDeviceTree(CameraItemCusGDDeviceTree, deviceCode);
                            if (item?.Children?.Count > 0)
                            {
                                item.IsExpand = true;
                            }
                            OrganizationDeviceItem parentOrgItem = new OrganizationDeviceItem();
                            if (item != null)
                            {
                                if (item.parentId != null)
                                {
                                    parentOrgItem.id = item.parentId;
                                    CameraItemVM parentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusGDDeviceTree, parentOrgItem);
                                    if (parentItem != null)
                                    {
                                        parentItem.IsExpand = true;
                                        Console.WriteLine(parentItem.DisplayName);
                                        if (parentItem.id != "0")
                                        {
                                            ExpandTree(parentItem.id, treeType);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }

            }
        }
        #endregion

        #region 网络请求时统计状态
        /// <summary>
        /// 统计在线和告警摄像机数
        /// </summary>
        /// <param name="GbCameraList"></param>
        /// <param name="NoGbCameraList"></param>
        /// <param name="treeTypeName"></param>
        public void GatherStateInfo(List<CameraItemVM> GbCameraList, List<CameraItemVM> NoGbCameraList, string treeTypeName)
        {
            // Sends state queries in up to two batches, GB and non-GB, each with the same infoType
            // list. The camera list and tree name go with each post so the response handler can
            // match results back.
            string deviceCodeGbString = "";
            string deviceCodeNoGbString = "";

            // The count guard matters. Ids are joined with a trailing comma that Substring then
            // removes, for example "A,B," becomes "A,B". On an empty list Substring would be
            // called with a length of -1 and throw.
            if (GbCameraList.Count != 0)
            {
                foreach (var item in GbCameraList)
                {
                    deviceCodeGbString += item.id + ",";
                }
                //国标
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("infoType", "2,6,9,12,13,15,19");
                parameters.Add("deviceCodeList", deviceCodeGbString.Substring(0, deviceCodeGbString.Length - 1));
                HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, parameters, GbCameraList, treeTypeName);
            }

            if (NoGbCameraList.Count != 0)
            {
                foreach (var item in NoGbCameraList)
                {
                    deviceCodeNoGbString += item.id + ",";
                }
                //非国标
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("infoType", "2,6,9,12,13,15,19");
                parameters.Add("deviceCodeList", deviceCodeNoGbString.Substring(0, deviceCodeNoGbString.Length - 1));
                HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, parameters, NoGbCameraList, treeTypeName);
            }
        }
        #endregion

        #region 递归查找方法
        /// <summary>
        /// 递归查找指定id的相机（设备树）
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, string id)
        {
            // Depth-first search in tree order, where the first node with the id wins. Camera
            // nodes are not searched into. The result is null when no node matches.
            foreach (CameraItemVM item in treeViewModel)
            {
                if (item.id == id)
                {
                    return item;
                }
                else
                {
                    if (item.TreeNodeType != TreeNodeType.Camera)
                    {
                        if (item.Children.Any() == true)
                        {
                            CameraItemVM nextItem = SearchDeviceTree(item.Children, id);
                            // A child result counts only when its id is non-null; otherwise the
                            // search goes on with the next sibling.
                            if (nextItem?.id != null)
                            {
                                return nextItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 递归查找指定播放状态的相机（设备播放）
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="isPlaying"></param>
        /// <returns></returns>
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, bool isPlaying)
        {
            // Returns a blank CameraItemVM instead of null when nothing matches, so callers must
            // test the result's id. Folders are compared too, so a folder whose IsPlaying equals
            // the flag is returned before its children are searched.
            CameraItemVM resultItem = new CameraItemVM() { };
            foreach (CameraItemVM item in treeViewModel)
            {
                //如果当前摄像机属于摄像机列表就直接返回不进入递归查找子数据了
                if (item.IsPlaying == isPlaying)
                {
                    resultItem = item;
                    break;
                }
                else
                {
                    if (item.TreeNodeType != TreeNodeType.Camera)
                    {
                        if (item.Children.Count > 0)
                        {
                            // Each recursive result replaces resultItem, so a miss leaves a blank
                            // item there and the loop moves on to the next sibling.
                            resultItem = SearchDeviceTree(item.Children, isPlaying);
                            if (resultItem.id != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return resultItem;
        }
        #endregion

        // members carried over from ListVMAbstract.2.cs, a repeat of this class left out of the build
        public static DateTime m_doubleClickTime = new DateTime();

        /// <summary>
        /// 双击节点，打开设备
        /// </summary>
        /// <param name="obj">选中的节点</param>
        public void OpenDevice(object obj)
        {
            // The node is highlighted before the open, so it stays highlighted even when
            // OpenCameras refuses a duplicate.
            CameraItemVM SelectedValue = obj as CameraItemVM;
            SelectedValue.IsHighlight = true;
            OpenCameras(SelectedValue);
        }

        /// <summary>
        /// 回放设备
        /// </summary>
        public void PlaybackDevice(CameraItemVM item)
        {
            // Only raises the cloud search event with the node; the receiving page does the
            // playback.
            EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudSearch, item);
        }
    }
}
