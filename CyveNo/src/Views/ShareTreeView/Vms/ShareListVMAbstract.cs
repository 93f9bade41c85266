/*
 * Tree view model for shared devices. It keeps two trees of CameraItemVM nodes, one searched when
 * the share type is myShare and one for all other share types, plus the currently selected node.
 * Double-clicks go through ExpandOrPlayNode: non-type-3 nodes just toggle, and type-3 nodes pass
 * activation and privilege checks before live video opens in the next player window. The
 * context-menu handlers act on SelectItem, so SelectNode must have run first. ExpandTree climbs
 * from a device to the tree root by recursion, expanding each node on the way, and falls back to
 * SearchDeviceTree when the device manager has no organisation entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Device = CyveNo.Device;
using Event = DrareTra.Event;
using IModelDataHandle;
using LogType = DrareTra.Helpers.LogType;
using CyveNo.ViewModels;

namespace CyveNo.Views.ShareTreeView.Vms
{
    public abstract class ShareListVMAbstract : ViewModelBase
    {
        public static bool IsRequestBringIntoView { get; set; }

        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();
        /// <summary>
        /// Static timestamps shared by every instance; of these, only m_doubleClickTime is written
        /// here, once per double-click that passes the null and type-99 guards.
        /// </summary>
        public static DateTime m_doubleClickTime;
        public static DateTime m_requestDataTime;
        public static DateTime m_responDataTime;
        public static DateTime m_endTime;

        /// <summary>
        /// Both trees start empty rather than null, so bindings and the searches below can
        /// enumerate them before Init fills them.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> _myShareCameraItemCollection = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// Public backing field; assigning it directly skips the change notification that the
        /// SelectItem setter raises.
        /// </summary>
        public CameraItemVM _selectItem;

        public abstract void Init();

        /// <summary>
        /// Hides the base property with new. The CommonBase is fetched once, from the main window's
        /// data context, and cached in base.MyBase. Dispatcher.Invoke blocks until the UI thread
        /// has run the lookup, so the value is in place before the getter returns, even on a
        /// background thread.
        /// </summary>
        public new  CommonBase MyBase
        {
            get
            {
                if (base.MyBase == null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CommonBase myBase = (((RalleRel)Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM).CommonBase;
                        base.MyBase = myBase;
                    }));
                }
                return base.MyBase;
            }
        }
        
        public CameraItemVM SelectItem
        {
            get => _selectItem;
            set
            {
                _selectItem = value;
                // Raised on every assignment, even when the same node is set again.
                OnPropertyChanged(() => SelectItem);
            }
        }

        public ObservableCollection<CameraItemVM> CameraItemCollection
        {
            get => _cameraItemCollection;
            set
            {
                _cameraItemCollection = value;
                OnPropertyChanged(() => CameraItemCollection);
            }
        }


		public ObservableCollection<CameraItemVM> MyShareCameraItemCollection
		{
			get => _myShareCameraItemCollection;
			set
			{
				_myShareCameraItemCollection = value;
				OnPropertyChanged(() => MyShareCameraItemCollection);
			}
		}



		public void Destroy()
        {

        }

        //展开节点事件
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            // Null and type-99 nodes are ignored here and in SelectNode alike.
            if (SelectedValue == null)
            {
                return;
            }
            if (SelectedValue.TreeNodeType == 99)
            {
                return;
            }

            // Recorded only after the guards pass, before any type or permission check.
            m_doubleClickTime = DateTime.Now;
            DrareTra.Helpers.LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectedValue.DisplayName), LogType.DEBUG);
            if (SelectedValue.TreeNodeType != 3)
            {
                // Nodes other than type 3 only toggle their expansion and never start video.
                SelectedValue.TreeViemItemExpanded(false);
                return;
            }
            else
            {
                // A status other than "1" blocks only when shareType is "1". For example, status
                // "2" with shareType "0" skips this block and goes on to the privilege check.
                if (string.IsNullOrWhiteSpace(SelectedValue.activateStatus) || SelectedValue.activateStatus != "1")
                {
                    if (SelectedValue.shareType == "1")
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
                }
                // Contains is a substring test, so "12" and "21" both grant live view, just as "1"
                // does.
                if (string.IsNullOrWhiteSpace(SelectedValue.ownedPrivilege) || !SelectedValue.ownedPrivilege.Contains("1"))
                {
                    MessageBox_Ext.Show("您暂无实时视频查看权限");
                    return;
                }
            }
            // The first player window that holds this uid is reported.
            var device = MultiLivePlay.MultiLivePlayersCtr.VlcPlayerBlockItems.FirstOrDefault((p) => p.PlayInfo?.uid == SelectedValue.id);
            if (device != null)
            {
                // Id + 1 turns the window index into a one-based number: Id 0 is reported as
                // window 1.
                MessageBox_Ext.Show($"设备【{device.PlayInfo?.currentDevice}】已在第{device.Id + 1}视窗中打开");
                return;
            }
            //默认开启实时视频
            DateTime now = DateTime.Now;
            // Set to today's date as an eight-digit yyyyMMdd string before the page check, so it
            // changes even when no video opens.
            RunData.RunDataMgr.CurrentCloudVideoDate = now.ToString("yyyyMMdd");
            MultiLivePlay.VlcPlayerBlockItemVM currentwindow;
            // If MyBase is null, the switch sees null, matches no case and opens nothing.
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                case "ShareViewCtrl":
                    {
                        RunData.RunDataMgr.CurrentDeviceCode = SelectedValue.id;
                        RunData.RunDataMgr.CurrentDeviceName = SelectedValue.DisplayName;
                        // The device code and name are already overwritten by this point, so a
                        // locked window aborts the open but leaves them changed.
                        currentwindow = MultiLivePlay.MultiLivePlayersCtr.Current.GetNextPlayBlockItem();
                        if (currentwindow.IsLock)
                        {
                            Console.WriteLine(currentwindow.PlayInfo?.uid + " 设备已锁定");
                            return;
                        }
                        currentwindow.FirstClick = true;
                        Function.LivePlayHelper.GetInstance().OpenDevice(SelectedValue, false);
                        break;
                    }
                // Playback page: nothing beyond the date already stored.
                case "PlayBackCtl":
                    {
                        break;
                    }
            }
        }
        //节点选择
        public void SelectNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null)
            {
                return;
            }
            if (SelectedValue.TreeNodeType == 99)
            {
                return;
            }
            // Goes through the property so bindings see the new selection that FindRecord,
            // DeviceDetail, FindLive and MotifyPoint read.
            SelectItem = SelectedValue;
        }

        //右键查看录像事件
        public bool FindRecord(object sender, RoutedEventArgs e)
        {
            // Returns true only when the cloud-playback event fires. Unlike ExpandOrPlayNode, an
            // activation status other than "1" blocks every share type, while the privilege "2"
            // check applies only to shareType "1".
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
                if (SelectItem.shareType == "1")
                {
                    if (string.IsNullOrWhiteSpace(SelectItem.ownedPrivilege) || !SelectItem.ownedPrivilege.Contains("2"))
                    {
                        MessageBox_Ext.Show("您暂无云回看查看权限");
                        return false;
                    }
                }
                Event.EventMgr.TriggerEvent(EventId.NotifyShareToCloudPageClick, SelectItem);
                return true;
            }
            return false;
        }
        //右键设备详情事件
        public void DeviceDetail(object sender, RoutedEventArgs e)
        {
            if (SelectItem != null)
            {
                SettingPage.DeviceDetailWindow deviceDetailWindow = new SettingPage.DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName, SelectItem.deviceSource.ToString(), null, null);
                // ShowDialog is modal and blocks this handler until the detail window closes.
                deviceDetailWindow.ShowDialog();
            }
        }

		//右键查看实时事件
		public void FindLive(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null)
            {
                return;
            }
            // The event carries the DeviceItem from ShareDeviceMgr for the selected id, not the
            // tree node.
            Device.DeviceItem deviceItem = Device.ShareDeviceMgr.GetDevice(SelectItem.id);
            Event.EventMgr.TriggerEvent(EventId.NotifyLivePageClick, deviceItem);
        }

        //右键修改坐标事件
        public void MotifyPoint(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null)
            {
                return;
            }
            Device.DeviceItem deviceItem = Device.ShareDeviceMgr.GetDevice(SelectItem.id);
            Event.EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageModifyPoint, deviceItem);
        }

        //加载树自动展开
        protected void ExpandTree(string deviceCode, string treeType, string shareType)
        {
            // Recursive climb: each call gets the organisation item the manager returns for
            // deviceCode, finds its node in the tree picked by shareType, expands it and recurses
            // with that node's id. It stops at id "0" or when no node is found. Example: device D
            // inside organisation A, whose entry in turn leads to root "0". The first call expands
            // A, the second expands the root and stops.
            Device.OrganizationDeviceItem organizationDeviceItem = Device.ShareDeviceMgr.GetOrganizationDeviceItemByDevice(deviceCode, shareType);
            if (organizationDeviceItem != null)
            {
                CameraItemVM cameraItem = null;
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
                    // Fallback when the manager has no organisation entry: search the tree itself
                    // by id.
                    cameraItem = SearchDeviceTree(MyShareCameraItemCollection, deviceCode);
                }
                else
                {
                    cameraItem = SearchDeviceTree(CameraItemCollection, deviceCode);
                }
                // SearchDeviceTree gives back a new blank CameraItemVM rather than null when
                // nothing matches.
                if (cameraItem == null)
                {
                    return;
                }
                // Only nodes with children are expanded; a leaf device keeps its state.
                if(cameraItem?.Children?.Count > 0)
                {
                    cameraItem.IsExpand = true;
                }
                // A probe carrying only an id, enough for GetCurrentCameraItem to locate the
                // parent node.
                Device.OrganizationDeviceItem OrganizationDeviceItem = new Device.OrganizationDeviceItem();
                if (cameraItem.parentId != null)
                {
                    OrganizationDeviceItem.id = cameraItem.parentId;
                    CameraItemVM cameraItemVM = null;
                    if (shareType == Device.ShareDeviceMgr.ShareType.myShare.ToString())
                    {
                        cameraItemVM = Function.DeviceTreeFunction.GetCurrentCameraItem(MyShareCameraItemCollection, OrganizationDeviceItem);
                    }
                    else
                    {
                        cameraItemVM = Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, OrganizationDeviceItem);
                    }
                    if (cameraItemVM != null)
					{
                        cameraItemVM.IsExpand = true;
                        Console.WriteLine(cameraItemVM.DisplayName);
                        // Id "0" ends the climb, as in the branch above.
                        if (cameraItemVM.id != "0")
                        {
                            ExpandTree(cameraItemVM.id, treeType, shareType);
                        }
                    }
                }
            }
        }
        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, string id)
        {
            // Depth-first, preorder search. It returns the first node whose id equals the argument
            // and descends only into nodes that are not type 3. When nothing matches, the blank
            // item created here comes back. Example: roots [A(type 1, children [B(type 3, id
            // "x")])] searched for "x": A misses, recursion into A's children returns B, and B's
            // non-null id stops the loop.
            CameraItemVM cameraItem = new CameraItemVM();
            foreach (CameraItemVM cameraItemVM in treeViewModel)
            {
                if (cameraItemVM.id == id)
                {
                    cameraItem = cameraItemVM;
                    break;
                }
                else
                {
                    if (cameraItemVM.TreeNodeType != 3 && cameraItemVM.Children.Count() > 0)
                    {
                        cameraItem = SearchDeviceTree(cameraItemVM.Children, id);
                        // A hit in the subtree is recognised by a non-null id on the result;
                        // otherwise the blank item is dropped and the loop goes on to the next
                        // sibling.
                        if (cameraItem.id != null)
                            break;
                    }
                }
            }
            return cameraItem;
        }

        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, bool isPlaying)
        {
            // Same walk as the id search, but it matches the IsPlaying flag. Called with true, it
            // returns the first playing node in preorder.
            CameraItemVM cameraItem = new CameraItemVM();
            foreach (CameraItemVM cameraItemVM in treeViewModel)
            {
                if (cameraItemVM.IsPlaying == isPlaying)
                {
                    cameraItem = cameraItemVM;
                    break;
                }
                else
                {
                    if (cameraItemVM.TreeNodeType != 3 && cameraItemVM.Children.Count() > 0)
                    {
                        cameraItem = SearchDeviceTree(cameraItemVM.Children, isPlaying);
                        // As above, a match is only accepted from recursion if its id is non-null,
                        // so a matching node with a null id does not end the search.
                        if (cameraItem.id != null)
                            break;
                    }
                }
            }
            return cameraItem;
        }
    }
}
