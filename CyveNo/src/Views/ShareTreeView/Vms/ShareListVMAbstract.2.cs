/*
 * Shared base for the share-tree view models: it holds the tree nodes in CameraItemCollection and
 * MyShareCameraItemCollection and the node last chosen in SelectItem. Single clicks store a node
 * through SelectNode, while double clicks go to ExpandOrPlayNode, which expands non-camera nodes
 * or, after activation and privilege checks, opens a camera according to MyBase.CurrentPage. The
 * menu actions FindRecord, DeviceDetail, FindLive and MotifyPoint all act on SelectItem. The
 * ExpandTree overloads start at a device node and keep expanding the nodes they resolve from it.
 */
using IModelDataHandle.RunData;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Device;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IModelDataHandle;

namespace CyveNo.Views.ShareTreeView.Vms
{
    public abstract class ShareListVMAbstract : ViewModelBase
    {
        /// <summary>
        /// Static, so all share-tree view models share one value; ExpandOrPlayNode stamps it on
        /// each double click that passes the null and type-99 checks.
        /// </summary>
        public static DateTime m_doubleClickTime;

        public static DateTime m_requestDataTime;
        public static DateTime m_responDataTime;
        public static DateTime m_endTime;
        public static bool IsRequestBringIntoView { get; set; } = false;

        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();

        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        public CameraItemVM _selectItem;

        /// <summary>
        /// The new modifier hides the base property, so the lazy lookup below runs only when the
        /// property is read through this class or a subclass, not through a ViewModelBase
        /// reference.
        /// </summary>
        public new CommonBase MyBase
        {
            get
            {
                // The main window's CommonBase is fetched on the UI thread through the dispatcher,
                // so this getter works from any thread; once set, later reads return the stored
                // base value.
                if (base.MyBase == null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // This assumes the main window is a RalleRel whose DataContext is a
                        // MainWindowVM; otherwise the cast throws or returns null.
                        base.MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase;
                    }));
                }
                return base.MyBase;
            }
        }

        public CameraItemVM SelectItem
        {
            get
            {
                return _selectItem;
            }

            set
            {
                // The change notification fires on every set, even when the same node is assigned
                // again.
                _selectItem = value;
                this.OnPropertyChanged(() => this.SelectItem);
            }
        }

        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get
            {
                return _cameraItemCollection;
            }
            set
            {
                _cameraItemCollection = value;
                this.OnPropertyChanged(() => this.CameraItemCollection);
            }
        }

        public void Destroy()
        {
        }

        //双击树形节点
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            // Null and type-99 nodes are dropped before any state changes, so neither the
            // timestamp nor the log entry is written for them.
            if (SelectedValue == null)
            {
                return;
            }
            if (SelectedValue.TreeNodeType == 99)//空数据
            {
                return;
            }
            m_doubleClickTime = DateTime.Now;

            LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectedValue.DisplayName), LogType.Info);

            // Every non-camera node is only expanded; the checks and playback below apply to
            // cameras alone.
            if (SelectedValue.TreeNodeType != (int)eTreeNodeType.TYPE_CAMERA)
            {
                SelectedValue.TreeViemItemExpanded();
                return;
            }
            else if (SelectedValue.TreeNodeType == (int)eTreeNodeType.TYPE_CAMERA)
            {
                // Only activateStatus "1" may play; "2" and "4" get their own messages, and any
                // other value, empty included, gets the generic one.
                if (string.IsNullOrWhiteSpace(SelectedValue.activateStatus) || SelectedValue.activateStatus != "1")
                {
                    if (SelectedValue.activateStatus == "2")
                    {
                        MessageBox_Ext.Show("该设备状态未激活，请先激活设备");
                    }
                    else if (SelectedValue.activateStatus == "4")
                    {
                        MessageBox_Ext.Show("该设备状态已失效，无法操作设备");
                    }
                    else
                    {
                        MessageBox_Ext.Show("该设备状态不正确，无法操作设备");
                    }
                    return;
                }
                // Contains is a substring test, so an ownedPrivilege of "12" passes this
                // live-video check for "1" and also the cloud-playback check for "2" in
                // FindRecord.
                if (string.IsNullOrWhiteSpace(SelectedValue.ownedPrivilege) || !SelectedValue.ownedPrivilege.Contains("1"))
                {
                    MessageBox_Ext.Show("您暂无实时视频查看权限");
                    return;
                }
            }

            DateTime dt = DateTime.Now;
            // On every accepted play request, the cloud-video date is reset to today as an
            // eight-digit year-month-day string.
            RunDataMgr.CurrentCloudVideoDate = dt.ToString("yyyyMMdd");
            if (MyBase?.CurrentPage != null)
            {
                string control = MyBase?.CurrentPage;
                // The preview and share pages open live video and record the device as current,
                // the playback page goes to PlaybackDevice, and any other page ignores the double
                // click.
                switch (control)
                {
                    case "PreViewCtl":
                        OpenDevice(SelectedValue);
                        RunDataMgr.CurrentDeviceCode = SelectedValue.id;
                        RunDataMgr.CurrentDeviceName = SelectedValue.DisplayName;
                        break;
                    case "PlayBackCtl":
                        PlaybackDevice(SelectedValue);
                        break;
                    case "ShareViewCtrl":
                        OpenDevice(SelectedValue);
                        RunDataMgr.CurrentDeviceCode = SelectedValue.id;
                        RunDataMgr.CurrentDeviceName = SelectedValue.DisplayName;
                        break;
                    default:
                        break;
                }
            }
        }

        //单击树形节点
        public void SelectNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null)
            {
                return;
            }
            if (SelectedValue.TreeNodeType == 99)//空数据
            {
                return;
            }
            // Null and type-99 selections leave SelectItem on its previous node, so later menu
            // actions still target that node.
            SelectItem = SelectedValue;
        }

        //查找云端录像
        public bool FindRecord(object sender, RoutedEventArgs e)
        {
            // Returns true only when a node is selected, its activateStatus is "1" and its
            // ownedPrivilege contains "2"; the cloud page event is raised only in that case.
            if (SelectItem != null)
            {
                if (string.IsNullOrWhiteSpace(SelectItem.activateStatus) || SelectItem.activateStatus != "1")
                {
                    if (SelectItem.activateStatus == "2")
                    {
                        MessageBox_Ext.Show("该设备状态未激活，请先激活设备");
                    }
                    else if (SelectItem.activateStatus == "4")
                    {
                        MessageBox_Ext.Show("该设备状态已失效，无法操作设备");
                    }
                    else
                    {
                        MessageBox_Ext.Show("该设备状态不正确，无法操作设备");
                    }
                    return false;
                }
                if (string.IsNullOrWhiteSpace(SelectItem.ownedPrivilege) || !SelectItem.ownedPrivilege.Contains("2"))
                {
                    MessageBox_Ext.Show("您暂无云回看查看权限");
                    return false;
                }
                EventMgr.TriggerEvent(EventId.NotifyShareToCloudPageClick, SelectItem);
                return true;
            }
            return false;
        }

        //获取设备详情
        public void DeviceDetail(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                DeviceDetailWindow device = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName);
                // ShowDialog is modal, so this call returns only after the details window closes.
                device.ShowDialog();
            }
        }

        //打开选中的设备
        public void OpenDevice(object obj)  //打开单击选中的设备
        {
            var item = obj as CameraItemVM;
            // obj must be a CameraItemVM; it is highlighted before the playback request is sent.
            item.IsHighlight = true;
            OpenCameras(item);
        }

        //回放选中的设备
        public void PlaybackDevice(CameraItemVM item)  //回放单击选中的设备
        {
        }

        //查找实况
        public void FindLive(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null)
            {
                return;
            }
            // The live page receives the ShareDeviceMgr record for the selected id, not the tree
            // node itself.
            var device = ShareDeviceMgr.GetDevice(SelectItem.id);
            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, device);
        }

        /// <summary>
        /// 点位修正
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        public void MotifyPoint(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null)
            {
                return;
            }
            // As in FindLive, the map page gets the manager's device record for the selected id.
            var shareDevice = ShareDeviceMgr.GetDevice(SelectItem.id);
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageModifyPoint, shareDevice);
        }

        #region Tree Expand

        protected void OpenCameras(CameraItemVM item)  //打开视频
        {
            // Without a CommonBase from the main window, no playback request is sent.
            if (MyBase == null)
            {
                return;
            }
            // Online, cloud and firmware fields are copied from the node, while PTZ support is
            // worked out by DeviceTreeFunction.CanPtzControlNew from the id and tree type.
            SquaredAction.UserToMultiPlay(new UserInfor()
            {
                uid = item.id,
                treeType = item.treeType,
                //是否在线
                onlineStatus = item.onlineStatus,
                //是否有存储权限
                cloudStatus = item.cloudStatus,
                //是否进行支持PTZ控制
                deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType),
                deviceSource = item.deviceSource.ToString() ?? "",
                fwVersion = item.fwVersion,
                currentDevice = item.DisplayName
            }, -1, false);
        }

        /// <summary>
        /// Expands nodes of CameraItemCollection, starting from a device. With an organization
        /// entry for the device, the matching tree node is expanded and the walk repeats from that
        /// node's id; without one, the device node is found by id, expanded if it has children, and
        /// the walk repeats from the node named by its parentId. It stops at id "0" or when no node
        /// is found.
        /// </summary>
        protected void ExpandTree(string deviceCode, string treeType) //展开树
        {
            var data = ShareDeviceMgr.GetOrganizationDeviceItemByDevice(deviceCode, treeType);
            if (data != null)
            {
                var parentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, data);
                if (parentItem == null) return;
                parentItem.IsExpand = true;
                Console.WriteLine(parentItem.DisplayName);
                if (parentItem.id != "0")
                {
                    ExpandTree(parentItem.id, treeType);
                }
            }
            else
            {
                // SearchDeviceTree returns a newly created CameraItemVM instead of null on a miss,
                // so cItem is never null here.
                var cItem = SearchDeviceTree(CameraItemCollection, deviceCode);
                if (cItem?.Children?.Count > 0)
                {
                    cItem.IsExpand = true;
                }

                var node = new OrganizationDeviceItem();
                if (cItem.parentId != null)
                {
                    node.id = cItem.parentId;
                    var cur = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, node);
                    if (cur != null)
                    {
                        cur.IsExpand = true;
                        Console.WriteLine(cur.DisplayName);
                        // Id "0" ends the recursion.
                        if (cur.id != "0")
                        {
                            ExpandTree(cur.id, treeType);
                        }
                    }
                }
            }
        }

        #endregion

        #region 查找属性为isPlaying的项

        /// <summary>
        /// Depth-first search by id that descends only into non-camera nodes with children. A miss
        /// returns a newly created CameraItemVM rather than null; after a recursive call, the loop
        /// stops only if the returned item's id is not null.
        /// </summary>
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, string id)
        {
            CameraItemVM result = new CameraItemVM();
            foreach (var item in treeViewModel)
            {
                if (item.id == id)
                {
                    result = item;
                    break;
                }
                else if (item.TreeNodeType != (int)eTreeNodeType.TYPE_CAMERA && item.Children.Count() > 0)
                {
                    result = SearchDeviceTree(item.Children, id);
                    if (result.id != null)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same walk as the id search, but returns the first node whose IsPlaying equals the flag;
        /// a nested hit still counts only when its id is not null. Passing false matches the first
        /// node that is not playing.
        /// </summary>
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, bool isPlaying)
        {
            CameraItemVM result = new CameraItemVM();
            foreach (var item in treeViewModel)
            {
                if (item.IsPlaying == isPlaying)
                {
                    result = item;
                    break;
                }
                else if (item.TreeNodeType != (int)eTreeNodeType.TYPE_CAMERA && item.Children.Count() > 0)
                {
                    result = SearchDeviceTree(item.Children, isPlaying);
                    if (result.id != null)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each concrete subclass implements this; nothing in this class calls it.
        /// </summary>
        public abstract void Init();

        #endregion Tree Expand

        // members carried over from ShareListVMAbstract.cs, a repeat of this class left out of the build
        private ObservableCollection<CameraItemVM> _myShareCameraItemCollection = new ObservableCollection<CameraItemVM>();


		/// <summary>
		/// The tree that the three-argument ExpandTree searches when shareType equals
		/// ShareType.myShare; any other shareType uses CameraItemCollection.
		/// </summary>
		public ObservableCollection<CameraItemVM> MyShareCameraItemCollection
		{
			get => _myShareCameraItemCollection;
			set
			{
				_myShareCameraItemCollection = value;
				OnPropertyChanged(() => MyShareCameraItemCollection);
			}
		}

        //加载树自动展开
        protected void ExpandTree(string deviceCode, string treeType, string shareType)
        {
            // Here the manager lookup takes shareType, while treeType is only passed on to the
            // recursive calls.
            Device.OrganizationDeviceItem organizationDeviceItem = Device.ShareDeviceMgr.GetOrganizationDeviceItemByDevice(deviceCode, shareType);
            if (organizationDeviceItem != null)
            {
                CameraItemVM cameraItem = null;
                // The comparison uses the enum name from ToString, so shareType must be exactly
                // "myShare" to pick MyShareCameraItemCollection.
                if (shareType == Device.ShareDeviceMgr.ShareType.myShare.ToString())
				{
                    cameraItem = Function.DeviceTreeFunction.GetCurrentCameraItem(MyShareCameraItemCollection, organizationDeviceItem);
                }
                else
				{
                    cameraItem = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                }
                if (cameraItem == null)
                {
                    return;
                }
                // Each resolved node is expanded, and the walk repeats from its id until it
                // reaches id "0".
                cameraItem.IsExpand = true;
                Console.WriteLine(cameraItem.DisplayName);
                if (cameraItem.id != "0")
                {
                    ExpandTree(cameraItem.id, treeType, shareType);
                }
            }
            else
            {
                CameraItemVM cameraItem = null;
                if (shareType == Device.ShareDeviceMgr.ShareType.myShare.ToString())
                {
                    cameraItem = SearchDeviceTree(MyShareCameraItemCollection, deviceCode);
                }
                else
                {
                    cameraItem = SearchDeviceTree(CameraItemCollection, deviceCode);
                }
                if (cameraItem == null)
                {
                    return;
                }
                // A device node is expanded only if it has children; its parent is then looked up
                // by parentId in the same collection.
                if(cameraItem?.Children?.Count > 0)
                {
                    cameraItem.IsExpand = true;
                }
                Device.OrganizationDeviceItem parentNode = new Device.OrganizationDeviceItem();
                if (cameraItem.parentId != null)
                {
                    parentNode.id = cameraItem.parentId;
                    CameraItemVM cameraItemVM = null;
                    if (shareType == Device.ShareDeviceMgr.ShareType.myShare.ToString())
                    {
                        cameraItemVM = Function.DeviceTreeFunction.GetCurrentCameraItem(MyShareCameraItemCollection, parentNode);
                    }
                    else
                    {
                        cameraItemVM = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, parentNode);
                    }
                    if (cameraItemVM != null)
					{
                        cameraItemVM.IsExpand = true;
                        Console.WriteLine(cameraItemVM.DisplayName);
                        if (cameraItemVM.id != "0")
                        {
                            ExpandTree(cameraItemVM.id, treeType, shareType);
                        }
                    }
                }
            }
        }
    }
}
