/*
 * Serves as the shared view-model behind the device tree panel. It holds the tree's root
 * collection and selected node, and it handles double-clicks, single clicks and right-click menu
 * commands on nodes. Most actions branch on the current page name read from MyBase and then raise
 * EventMgr events or open play, playback or detail windows. A static search cache is shared by
 * every instance: the matching device nodes, a cursor, the last keyword and a stale flag that is
 * set whenever CameraItemCollection is replaced. Because of it, repeating a keyword steps through
 * the matches one at a time. The recursive tree lookups descend into group nodes' Children and
 * report "not found" with a new CameraItemVM whose id is null, not with null.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.SettingPage;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    [Obsolete]
    public abstract class TreeVMAbstractOld : ViewModelBase
    {
        /// <summary>
        /// Static and shared by all instances; ExpandOrPlayNode stamps it on every call with a
        /// non-null node.
        /// </summary>
        public static DateTime m_doubleClickTime;

        public static DateTime m_requestDataTime;

        public static DateTime m_responDataTime;

        public static DateTime m_endTime;
        /// <summary>
        /// Cursor into m_searchCameraItemCollection; LocateSearchCameraItemVM returns the element
        /// at this index, then advances it, wrapping to 0 once it passes the end.
        /// </summary>
        private static int m_searchNameIndex = 0;
        /// <summary>
        /// Stale flag for the search cache: the CameraItemCollection setter sets it and resetSearch
        /// clears it. While it is true, the next search rebuilds the matches even if the keyword is
        /// unchanged.
        /// </summary>
        private static bool m_bUpdateCameraItemCollection = false;
        /// <summary>
        /// Device nodes matching the current keyword, in depth-first tree order, shared by all
        /// instances.
        /// </summary>
        private static ObservableCollection<CameraItemVM> m_searchCameraItemCollection = new ObservableCollection<CameraItemVM>();
        public static bool IsRequestBringIntoView { get; set; }
        /// <summary>
        /// Keyword used for the last rebuild, compared case-insensitively, so "Cam" and "cam" count
        /// as the same search.
        /// </summary>
        private static string m_lastSearchName;
        public CameraItemVM _selectItem;
        private ObservableCollection<CameraItemVM> _cameraItemCollection = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// SelectNode invokes each callback, in list order, with the node it has just selected.
        /// </summary>
        public List<Action<CameraItemVM>> ScrollToItemActions { get; set; } = new List<Action<CameraItemVM>>();

        public CommonBase MyBase
        {
            get
            {
                // Filled lazily from the main window's data context on first read. If that context
                // is not a MainWindowVM the value stays null and the lookup is retried on the next
                // read.
                if (base.MyBase == null)
                {
                    base.MyBase = ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM)?.CommonBase;

                }

                return base.MyBase;
            }
        }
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
            get { return this._cameraItemCollection; }
            set
            {
                this._cameraItemCollection = value;
                // Replacing the whole collection marks the search cache stale, so the next keyword
                // search rescans the new tree instead of returning nodes from the old one.
                m_bUpdateCameraItemCollection = true;
                OnPropertyChanged(() => CameraItemCollection);
            }
        }
        public abstract void Init();

        #region 右击菜单

        /// <summary>
        /// 刷新缓存
        /// </summary>
        public void Destroy()
        {
        }

        /// <summary>
        /// 展开或者播放分组/设备
        /// </summary>
        /// <param name="SelectedValue"></param>
        public void ExpandOrPlayNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null) return;

            m_doubleClickTime = DateTime.Now;
            LogHelper.WriteLog($"请求展开节点：{SelectedValue.DisplayName}");
            // Every node type other than TreeNodeItem is handled as a group: it is expanded and,
            // on some pages, passed on for cloud search or to the group-call list.
            if (SelectedValue.TreeNodeType != DeviceTreeNodeCategory.TreeNodeItem)
            {
                SelectedValue.TreeViemItemExpanded();

                EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);

                if (MyBase?.CurrentPage == "PlayBackCtl")
                {
                    EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudSearch, SelectedValue);
                }
                else if (MyBase?.CurrentPage == "MoreAppCtrl")
                {
                    // A group whose only child has node type 99 is not passed to the group-call
                    // list.
                    if (SelectedValue.Children.Count == 1 && SelectedValue.Children[0].TreeNodeType == 99) return;
                    EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToGroupCallList, SelectedValue);
                }
            }
            else
            {
                // While patrol playback runs, a device is neither played nor announced to the map;
                // the user gets a message instead.
                if (LivePatrol.IsPlayPatroling)
                {
                    MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                    return;
                }

                EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);

                var t_CurrentDate = DateTime.Now;
                // Stored as eight digits: year, month and day, with no separators.
                RunDataMgr.CurrentCloudVideoDate = t_CurrentDate.ToString("yyyyMMdd");
                // On pages other than these two, a device double-click only raises the
                // map-selection event.
                switch (MyBase?.CurrentPage)
                {
                    case "PreViewCtl":
                        {
                            TalleViaLogHelper.actionType = 1;
                            OpenDevice(SelectedValue);

                            // The current device code and name are recorded only after the preview
                            // request has been made.
                            RunDataMgr.CurrentDeviceCode = SelectedValue.id;
                            RunDataMgr.CurrentDeviceName = SelectedValue.DisplayName;
                            break;
                        }
                    case "PlayBackCtl":
                        TalleViaLogHelper.actionType = 2;
                        PlaybackDevice(SelectedValue);
                        break;
                }
            }
        }

        /// <summary>
        /// 直接选中设备（切换图片），不展开树
        /// </summary>
        /// <param name="SelectedValue"></param>
        public void SelectNode(CameraItemVM SelectedValue)
        {
            if (SelectedValue == null) return;

            // SelectItem is set first so the right-click commands below act on this node. Unlike
            // ExpandOrPlayNode, nothing is expanded and the patrol check is not made.
            SelectItem = SelectedValue;

            EventMgr.TriggerEvent(EventId.NotifyToLeftMapSelectedNode, SelectedValue);
            foreach (var action in ScrollToItemActions)
            {
                action(SelectedValue);
            }

            // Groups stop here and are forwarded only on the playback page.
            if (SelectedValue.TreeNodeType != DeviceTreeNodeCategory.TreeNodeItem)
            {
                if (MyBase?.CurrentPage == "PlayBackCtl")
                {
                    EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudSearch, SelectedValue);
                }
                return;
            }

            var t_CurrentDate = DateTime.Now;
            RunDataMgr.CurrentCloudVideoDate = t_CurrentDate.ToString("yyyyMMdd");

            switch (MyBase?.CurrentPage)
            {
                case "PlayBackCtl":
                    PlaybackDevice(SelectedValue);
                    break;
                case "ElectronicMapPage":
                    // On the map page the node's id is resolved to a DeviceItem before the locate
                    // event is raised.
                    EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode, DeviceMgr.GetDevice(SelectedValue.id));
                    break;
            }
        }
        #endregion
        #region 右击菜单

        /// <summary>
        /// 回放页设备右键项， 云服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FindRecord(object sender, RoutedEventArgs e)
        {
            if (SelectItem == null) return;
            var t_DeviceItem = DeviceMgr.GetDevice(SelectItem.id);

            // The event carries the selected tree node itself.
            EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, SelectItem);
        }

        /// <summary>
        /// 分组设备，通过右键菜单触发添加到组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddToGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                // The target group is the first one whose groupName equals the clicked menu item's
                // header text. A sender that is not a MenuItem, or no group with that name, ends
                // in the catch below and is only logged.
                string groupName = (sender as MenuItem).Header.ToString();
                var group = GroupDataMgr.GetAllMyGroupDataList().Where(t => t.Value.groupName == groupName).Select(t => t.Value).FirstOrDefault();
                List<NetDataDeviceList> devices = group.myGroupDeviceModelList;
                // Returns without a request if the selected device is already in the group.
                if (devices != null && devices.Count > 0 && devices.Where(t => t.deviceCode == SelectItem.id).Count() > 0) return;

                // The request adds one device and removes none, which is why deleDeviceCode is
                // empty.
                Dictionary<string, string> dicArg = new Dictionary<string, string>();
                dicArg.Add("addDeviceCode", SelectItem.id);
                dicArg.Add("groupId", group.groupId);
                dicArg.Add("deleDeviceCode", "");
                HttpMgr.SendPost(S_GroupUpdateDevice_Pro._ID, S_GroupUpdateDevice_Pro._URL, dicArg);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"添加到分组{ex.Message}", LogType.Error);
            }

        }

        /// <summary>
        /// 设备详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeviceDetail(object sender, RoutedEventArgs e)
        {
            if (SelectItem == null) return;

            // Opened modally, so this call does not return until the window closes.
            DeviceDetailWindow deviceDetailWindow = new DeviceDetailWindow(SelectItem.id, SelectItem.DisplayName);

            deviceDetailWindow.ShowDialog();
        }

        #region 打开设备

        /// <summary>
        /// 单机打开设备
        /// </summary>
        /// <param name="obj"></param>
        public void OpenDevice(object obj)
        {
            // Expects a CameraItemVM; the node is highlighted before playback is requested.
            CameraItemVM item = obj as CameraItemVM;
            item.IsHighlight = true;
            OpenCameras(item);
        }

        /// <summary>
        /// 单机打开设备
        /// </summary>
        /// <param name="obj"></param>
        public void PlaybackDevice(CameraItemVM item)
        {
            // Playback on the tree side only raises this event, which carries the node.
            EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToCloudSearch, item);
        }
        #endregion

        /// <summary>
        /// 快速播
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FastPlay(object sender, RoutedEventArgs e)
        {
            //判定展开节点有没设备，没有直接返回
            if (SelectItem.Children == null || SelectItem.Children.Count < 1)
            {
                // The message is queued through AsyncExecuteUIHelper under a label, then FastPlay
                // returns without closing any player.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("快速播放弹窗提示", () =>
                {
                    MessageBox_Ext.Show("分组未展开或没有设备！");
                });
                return;
            }
            // Every open player is closed before a group's devices are played.
            foreach (var player in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
            {
                player.CloseView();
            }

            // Only online children are played, in child order, starting at square 0. For example,
            // 10 online devices with Mode 4 fill squares 0–3, and 3 online devices with Mode 9
            // fill squares 0–2.
            var listDevice = SelectItem.Children.Where(t => t.onlineStatus == true).ToList();
            if (listDevice.Count < 1) return;

            int count = listDevice.Count;
            int mode = MultiLivePlayersCtr.Current.Mode;
            if (listDevice.Count > mode) { count = mode; }
            //从空闲格子开始播直播
            for (int i = 0; i < count; i++)
            {
                LivePlayData data = new LivePlayData();
                data.deviceItem = listDevice[i];
                data.playCode = 1;
                data.squaredIndex = i;
                data.isPatrol = false;

                EventMgr.TriggerEvent(EventId.NotifyLiveToFastPlay, data);
            }
        }

        public void FindLive(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null) return;
            // Resolves the selected node to its DeviceItem and asks the live page to open it.
            DeviceItem t_device = DeviceMgr.GetDevice(SelectItem.id);
            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, t_device);
        }

        public void MotifyPoint(object obj, RoutedEventArgs e)
        {
            if (SelectItem == null) return;
            // Resolves the selected node to its DeviceItem and asks the map page to edit its
            // point.
            DeviceItem t_device = DeviceMgr.GetDevice(SelectItem.id);
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageModifyPoint, t_device);
        }

        #endregion

        protected void OpenCameras(CameraItemVM item)
        {
            // Builds a snapshot of the node for SquaredAction.UserToMultiPlay. Its PTZ, focus and
            // zoom flags come from DeviceTreeFunction using the node's id and treeType. Without
            // MyBase nothing is played.
            if (MyBase == null) return;
            SquaredAction.UserToMultiPlay(new UserInfor()
            {
                uid = item.id,
                treeType = item.treeType,
                onlineStatus = item.onlineStatus,
                cloudStatus = item.cloudStatus,
                deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType),
                focusControlStatus = DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType),
                zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType),
                deviceSource = item.deviceSource.ToString() ?? "",
                fwVersion = item.fwVersion,
                currentDevice = item.DisplayName,
                latitude = item.Latitude,
                longitude = item.Longitude
            }, -1);
        }

        protected void ExpandTree(string deviceCode)
        {
            // Expands every ancestor of a device, walking upward one level per recursive call. If
            // the code maps to an organization item, that tree node is expanded and the walk
            // continues from its id. The walk stops at id "0" or when no tree node is found.
            OrganizationDeviceItem orgItem = DeviceMgr.GetOrganizationDeviceItemByDevice(deviceCode);
            if (orgItem!=null)
            {
                var cameraItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, orgItem);
                if (cameraItem == null) return;
                cameraItem.IsExpand = true;
                Console.WriteLine(cameraItem.DisplayName);
                if (cameraItem.id != "0")
                {
                    ExpandTree(cameraItem.id);
                }
            }
            else
            {
                //没查询到数据,遍历树层级,通过设备uid查找对应的分组uid如:'local://XXX_111' 定位通道--->'local:///XXX'
                CameraItemVM deviceItem = SearchDeviceTree(CameraItemCollection, deviceCode);
                // SearchDeviceTree returns an empty CameraItemVM, not null, when nothing matches,
                // so deviceItem can be read below. The null-conditional here guards only Children.
                if (deviceItem?.Children?.Count > 0)
                {
                    deviceItem.IsExpand = true;
                }
                // A bare OrganizationDeviceItem with only id set serves as the lookup key for the
                // parent node.
                OrganizationDeviceItem parentOrgItem = new OrganizationDeviceItem();
                if (deviceItem.parentId!=null) {
                    parentOrgItem.id = deviceItem.parentId;
                    var parentItem = CyveNo.Function.DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, parentOrgItem);
                    if (parentItem!=null)
                    {
                        parentItem.IsExpand = true;
                        Console.WriteLine(parentItem.DisplayName);
                        if (parentItem.id != "0")
                        {
                            ExpandTree(parentItem.id);
                        }
                    }
                }
            }
        }

        private bool GetHadCameraPan(string id)
        {
            // True when the fourth character is 'B'; an id shorter than four characters makes
            // Substring throw ArgumentOutOfRangeException.
            return id.Substring(3, 1) == "B";
        }

        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, string id)
        {
            // Depth-first search where the first node whose id equals id wins, group nodes
            // included. A result from a subtree counts as found only when its id is non-null.
            CameraItemVM item = new CameraItemVM();
            foreach (var t_Childrens in treeViewModel)
            {
                if (t_Childrens.id == id)
                {
                    item = t_Childrens;
                    break;
                }
                else if (t_Childrens.TreeNodeType != DeviceTreeNodeCategory.TreeNodeItem && t_Childrens.Children.Count() > 0)
                {
                    item = SearchDeviceTree(t_Childrens.Children, id);
                    if (item.id != null)
                    {
                        break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// 根据搜索关键字查找匹配自带实体
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public static CameraItemVM SearchDeviceTreeBySearchName(ObservableCollection<CameraItemVM> treeViewModel, string searchName)
        {
            CameraItemVM item = new CameraItemVM();
            // The cache is rebuilt when it is stale or the keyword changed, but the cursor resets
            // only on a new keyword. For example, with 3 matches for "cam", successive calls
            // return matches 0, 1 and 2, and a fourth call wraps back to 0.
            if (m_bUpdateCameraItemCollection || (searchName.Equals(m_lastSearchName, StringComparison.OrdinalIgnoreCase) == false))
            {
                resetSearch();
                if (searchName.Equals(m_lastSearchName, StringComparison.OrdinalIgnoreCase) == false)
                {
                    m_searchNameIndex = 0;
                    m_lastSearchName = searchName;
                }
                SearchCamearItemCollection(treeViewModel, searchName);
            }

            item = LocateSearchCameraItemVM();
            // No match yields the empty item, and the tree is swapped for the "no data" view; a
            // match restores the tree.
            if (string.IsNullOrWhiteSpace(item.id))
            {
                DevicesTreeVM.GetInstance().NoSearchDataViewVisiable = Visibility.Visible;
                EventMgr.TriggerEvent(EventId.HideTreeViewReginWithGroup, true);
                return item;
            }

            DevicesTreeVM.GetInstance().NoSearchDataViewVisiable = Visibility.Collapsed;
            EventMgr.TriggerEvent(EventId.HideTreeViewReginWithGroup, false);
            return item;
        }

        private static void SearchCamearItemCollection(ObservableCollection<CameraItemVM> treeViewModel, string searchName)
        {
            foreach (var t_Childrens in treeViewModel)
            {
                // Matching is a case-insensitive substring test on DisplayName and applies only to
                // device nodes. Every group with children is expanded while being scanned, even if
                // it holds no match.
                if (t_Childrens.TreeNodeType == DeviceTreeNodeCategory.TreeNodeItem && t_Childrens.DisplayName.IndexOf(searchName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    m_searchCameraItemCollection.Add(t_Childrens);
                }
                else if (t_Childrens.TreeNodeType != DeviceTreeNodeCategory.TreeNodeItem && t_Childrens.Children.Count() > 0)
                {
                    t_Childrens.IsExpand = true;
                    SearchCamearItemCollection(t_Childrens.Children, searchName);
                }
            }
        }

        private static CameraItemVM LocateSearchCameraItemVM()
        {
            CameraItemVM t_item = new CameraItemVM();

            // With no matches, an empty item with null id is returned and the cursor is left
            // alone.
            if (m_searchCameraItemCollection.Count() > 0)
            {
                if (m_searchNameIndex >= m_searchCameraItemCollection.Count())
                {
                    m_searchNameIndex = 0;
                }
                t_item = m_searchCameraItemCollection.ElementAt(m_searchNameIndex);
                m_searchNameIndex++;
            }
            return t_item;
        }

        public static CameraItemVM SearchDeviceTree(ObservableCollection<CameraItemVM> treeViewModel, bool isPlaying)
        {
            // Depth-first search for the first node whose IsPlaying equals isPlaying. Group nodes
            // are tested before being descended into, so a group can be returned.
            CameraItemVM item = new CameraItemVM();
            foreach (var t_Childrens in treeViewModel)
            {
                if (t_Childrens.IsPlaying == isPlaying)
                {
                    item = t_Childrens;
                    break;
                }
                else if (t_Childrens.TreeNodeType != DeviceTreeNodeCategory.TreeNodeItem && t_Childrens.Children.Count() > 0)
                {
                    item = SearchDeviceTree(t_Childrens.Children, isPlaying);
                    if (item.id != null)
                    {
                        break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// 清空搜索缓存对象
        /// </summary>
        public static void resetSearch()
        {
            // Clears the stale flag and the match list but keeps the last keyword and the cursor.
            m_bUpdateCameraItemCollection = false;
            m_searchCameraItemCollection.Clear();
        }
    }
}
