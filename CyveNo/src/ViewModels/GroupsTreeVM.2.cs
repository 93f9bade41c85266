/*
 * Drives a tree of user groups, each holding camera devices, and a three-step selection mode for
 * deleting groups or removing devices from them. Init creates the commands, subscribes the
 * callbacks through AddListener and asks GroupDataMgr for the group list. Results arrive as
 * events: group nodes are rebuilt in CameraItemCollection and each group's device children are
 * filled in on the UI thread. MyGroupDownStyle moves 0→1 when checkboxes are shown and 1→2 once
 * something is checked, and setting it to 0 empties the static m_CheckedDic. In mode 2,
 * RightBtnExcute turns m_CheckedDic into edit and delete posts, and their response callbacks clear
 * the tree and reload it.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.Views.CascadeTreeView;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// ViewModel层：我的分组树
    /// </summary>
    public class GroupsTreeVM : ListVMAbstract 
    {
        // 字典是根据分组来存储数据的
        static Dictionary<string, List<CheckBoxParas>> m_CheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// Does no setup; commands and subscriptions start only when Init runs.
        /// </summary>
        public GroupsTreeVM()
        {

        }
        /// <summary>
        /// Subscribes each callback to EventMgr and hooks the collection handler. RemoveListener
        /// takes off all of these except the checkbox-update listener and the CollectionChanged
        /// handler.
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);

            EventMgr.AddListener(EventId.SendMyGroupUpdateToMyGroup, UpdateMyGroupDevice);
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.AddListener(EventId.NotifyMyGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyWaitLoadingMyGroupData, CallBackWaitLoadingData);


            // ClearListener runs on the checkbox-update event before this handler is added, unlike
            // the other events here.
            EventMgr.ClearListener(EventId.NotifyMyGroupDataChekBoxUpdate);
            EventMgr.AddListener(EventId.NotifyMyGroupDataChekBoxUpdate, CallBackCheckBoxUpdate);

            EventMgr.AddListener(EventId.NotifyMyGroupDevicePlaying, CallBackDevicePlayingStatus);


            EventMgr.AddListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);

            EventMgr.AddListener(S_DeleteGroup._ID, CallBackCheckDataDel);
            EventMgr.AddListener(S_EditGroupDevice._ID, CallBackEditGroupDevice);


            // Keeps the empty-tree add-group button in step with the number of top-level group
            // nodes.
            CameraItemCollection.CollectionChanged += CameraItemCollection_CollectionChanged;
        }
        private void RemoveListener()
        {

            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);

            EventMgr.RemoveListener(EventId.SendMyGroupUpdateToMyGroup, UpdateMyGroupDevice);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyWaitLoadingMyGroupData, CallBackWaitLoadingData);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDevicePlaying, CallBackDevicePlayingStatus);

            EventMgr.RemoveListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);

            EventMgr.RemoveListener(S_DeleteGroup._ID, CallBackCheckDataDel);
            EventMgr.RemoveListener(S_EditGroupDevice._ID, CallBackEditGroupDevice);

        }
        /// <summary>
        /// The window-closing event drops the subscriptions through UnloadExcute, which ignores its
        /// argument.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
            UnloadExcute(true);
        }
        /// <summary>
        /// Expects an ObservableCollection of CameraItemVM and does nothing when it is empty.
        /// Otherwise it requests a full reload and returns to mode 0, and the MyGroupDownStyle
        /// setter then empties m_CheckedDic.
        /// </summary>
        private void UpdateMyGroupDevice(object pArgs)
        {
            if ((pArgs as ObservableCollection<CameraItemVM>).Count < 1)
            {
                return;
            }
            GroupDataMgr.RefreshAllMyGroupData();
            if (MyGroupDownStyle != 0)
            {
                MyGroupDownStyle = 0;
            }
        }
        /// <summary>
        /// The argument is a string array: [0] is "0" when a device starts playing and anything
        /// else when it stops, [1] is the device code, and an optional [2] names the page that sent
        /// it. For example, {"0","abc","PreViewCtl"} is ignored while the current page is
        /// PlayBackCtl.
        /// </summary>
        private void CallBackDevicePlayingStatus(object obj)
        {

            string[] pArgs = obj as string[];
            bool isAdd = pArgs[0] == "0" ? true : false;
            string deviceCode = pArgs[1];
            string curPage = MyBase?.CurrentPage;
            if (pArgs.Count() > 2)
            {
                curPage = pArgs[2];
            }

            // 跨页面发送摄像头播放状态 
            if (curPage != MyBase?.CurrentPage)
            {
                return;
            }
            // Tree nodes are bound to the UI, so the whole scan runs through the app UI invoke
            // helper.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组通知设备是否播放操作回调", () =>
            {
                // A device can appear in several groups, so every group with loaded children is
                // scanned and each group's match is updated.
                foreach (CameraItemVM parent in CameraItemCollection)
                {
                    if (parent.Children != null && parent.Children.Count > 0)
                    {
                        // 如果是回放，且是加载数据，把之前正在播放的那个的状态清楚
                        if (MyBase?.CurrentPage == "PlayBackCtl" & isAdd)
                        {
                            // On the playback page, a start notification first clears every
                            // playing child of the group, so only the newly reported device stays
                            // marked.
                            foreach (CameraItemVM childItem in parent.Children.Where(t => t.IsPlaying))
                            {
                                childItem.IsPlaying = false;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(deviceCode))
                        {
                            if (parent.Children.Where(t => t.id == deviceCode).Count() > 0)
                            {
                                // Only the first child with the matching id in each group is
                                // updated.
                                var device = parent.Children.Where(t => t.id == deviceCode).FirstOrDefault();
                                if (device != null)
                                {
                                    string currentPage = MyBase?.CurrentPage;
                                    // Playing marks are kept only on the preview, playback and
                                    // electronic map pages; other pages leave IsPlaying unchanged.
                                    if (currentPage == "PreViewCtl" || currentPage == "PlayBackCtl" || currentPage == "ElectronicMapPage")
                                    {
                                        if (device.IsPlaying != isAdd)
                                        {
                                            device.IsPlaying = isAdd;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            });
        }
        /// <summary>
        /// The argument is a group id. That group's children are replaced by a single loading
        /// placeholder until CallBackLoadMyGroupDeviceData clears it and adds the real devices.
        /// SingleOrDefault throws if two top-level nodes share the id.
        /// </summary>
        private void CallBackWaitLoadingData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            string groupId = pArgs.ToString();
            CameraItemVM groupVM = CameraItemCollection.Where(t => t.id == groupId).SingleOrDefault();
            if (groupVM == null)
            {
                return;
            }
            groupVM.Children.Clear();
            // This item exists only to pass the group id and level to CreatIsLoadingNode.
            OrganizationDeviceItem directory = new OrganizationDeviceItem { id = groupId, treeNodeLevel = 1, treeType = "4" };
            var loadingVM = TreeDataManager.Instance().CreatIsLoadingNode(directory);
            groupVM.Children.Add(loadingVM);
        }
        /// <summary>
        /// The argument is a CheckBoxParas. treeViewType 1 or 2 marks a group node, and other
        /// types, such as 3 for devices, are recorded under parendId. Checking a device records it,
        /// shows the parent as partly checked and, once no child is left unchecked, marks the
        /// parent fully checked. For example, in a group of three devices, checking two sets
        /// IsChildMultCheck, and checking the third clears it and sets IsChecked.
        /// </summary>
        private void CallBackCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            CheckBoxParas input = (CheckBoxParas)pArgs;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组通知更新勾选框状态", () =>
            {
                if (input.isCheck)
                {
                    if (input.treeViewType == 1 || input.treeViewType == 2)
                    {
                        if (!m_CheckedDic.ContainsKey(input.id))
                        {
                            List<CheckBoxParas> list = new List<CheckBoxParas>();
                            m_CheckedDic.Add(input.id, list);
                        }
                        // A group's own entry goes under its own id, next to any device entries
                        // already stored there.
                        m_CheckedDic[input.id].Add(input);

                        var node = CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                        // 当最外层分组节点同意选中时，其下面的包含的设备都被选中
                        if (node != null && node.Children != null && node.Children.Count > 0)
                        {
                            foreach (var item in node.Children)
                            {
                                if (!item.IsChecked)
                                {
                                    item.IsChecked = true;
                                }
                            }

                        }

                    }
                    else
                    {
                        string parentId = input.parendId;
                        if (!m_CheckedDic.ContainsKey(parentId))
                        {
                            List<CheckBoxParas> list = new List<CheckBoxParas>();
                            m_CheckedDic.Add(parentId, list);
                        }
                        // Only an entry not already in the list updates the parent's state.
                        if (!m_CheckedDic[parentId].Contains(input))
                        {
                            m_CheckedDic[parentId].Add(input);
                            var parentNode = CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                            // While the group itself is unchecked, any recorded child shows it as
                            // partly checked.
                            if (m_CheckedDic[parentId].Count > 0)
                            {
                                if (!parentNode.IsChecked)
                                {
                                    parentNode.IsChildMultCheck = true;
                                }

                            }
                            // Despite its name, this counts children still unchecked; zero means
                            // every device is checked.
                            int selectedCount = parentNode.Children.Where(t => !t.IsChecked).Count();
                            if (selectedCount < 1)
                            {
                                if (parentNode.IsChildMultCheck)
                                {
                                    parentNode.IsChildMultCheck = false;
                                }
                                if (!parentNode.IsChecked)
                                {
                                    parentNode.IsChecked = true;
                                }
                            }
                        }

                    }
                    // Mode 1 becomes mode 2 as soon as any key holds at least one entry, which
                    // enables deletion in RightBtnExcute.
                    if (MyGroupDownStyle == 1)
                    {
                        if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() > 0)
                        {
                            MyGroupDownStyle++;
                        }
                    }
                }
                else
                {
                    // Unchecking a group removes only its own entry and keeps device entries under
                    // that key. It then unchecks every loaded child.
                    if (input.treeViewType == 1 || input.treeViewType == 2)
                    {
                        if (m_CheckedDic.ContainsKey(input.id))
                        {
                            if (m_CheckedDic[input.id].Where(t => t.id == input.id).Count() > 0)
                            {
                                m_CheckedDic[input.id].RemoveAll(t => t.id == input.id);
                            }
                        }

                        var node = CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                        // 当最外层分组节点取消选中时，其下面的包含的设备都被全部取消选中
                        if (node != null && node.Children != null && node.Children.Count > 0)
                        {
                            foreach (var item in node.Children)
                            {
                                if (item.IsChecked)
                                {
                                    item.IsChecked = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Removes every entry for this device and drops the key once its list is
                        // empty. It also removes the group's own entry, so the group no longer
                        // counts as selected as a whole.
                        string parentId = input.parendId;
                        if (m_CheckedDic.ContainsKey(parentId))
                        {
                            if (m_CheckedDic[parentId].Select(t => t.id).ToList().Contains(input.id))
                            {
                                m_CheckedDic[parentId].RemoveAll(t => t.id == input.id);
                                if (m_CheckedDic[parentId].Count() == 0)
                                {
                                    m_CheckedDic.Remove(parentId);
                                }
                                if (m_CheckedDic.ContainsKey(parentId))
                                {
                                    if (m_CheckedDic[parentId].Where(t => t.id == parentId).Count() > 0)
                                    {
                                        m_CheckedDic[parentId].RemoveAll(t => t.id == parentId);
                                    }
                                }
                                // The return leaves the lambda, so the mode check below is skipped
                                // when the parent node is missing.
                                var parentNode = CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                                if (parentNode == null)
                                {
                                    return;
                                }
                                // Entries still recorded mean the parent is partly checked; none
                                // mean it is neither checked nor partly checked.
                                if (m_CheckedDic.ContainsKey(parentId) && m_CheckedDic[parentId].Count > 0)
                                {
                                    parentNode.IsChildMultCheck = true;
                                }
                                else
                                {
                                    if (parentNode.IsChecked)
                                    {
                                        parentNode.IsChecked = false;
                                    }
                                    parentNode.IsChildMultCheck = false;
                                }

                                // Recounts the checked children. For example, with three devices
                                // all checked, unchecking one leaves two, fewer than three while
                                // the parent is still checked, so the parent shows as partly
                                // checked.
                                int selectedCount = parentNode.Children.Where(t => t.IsChecked).Count();
                                if (selectedCount < 1)
                                {
                                    parentNode.IsChecked = false;
                                }
                                else if (selectedCount < parentNode.Children.Count && parentNode.IsChecked)
                                {
                                    parentNode.IsChildMultCheck = true;
                                }
                            }
                        }
                    }
                    // Mode 2 falls back to 1 only on the preview page, and only once no key holds
                    // any entry.
                    if (MyBase?.CurrentPage == "PreViewCtl")
                    {
                        if (MyGroupDownStyle == 2)
                        {
                            if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() < 1)
                            {
                                MyGroupDownStyle--;
                            }
                        }
                    }


                }
            });
        }
        /// <summary>
        /// Handles the delete-group response. A non-zero code shows the server message and is
        /// logged, but handling goes on. When a delete was sent from here, it resets the mode,
        /// clears the tree and requests a reload. m_haveDelData stays set, so a later edit or
        /// update response also resets the mode.
        /// </summary>
        private void CallBackCheckDataDel(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            S_DeleteGroup data = pArgs as S_DeleteGroup;
            data.at = 3;
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_DeleteGroup._URL);
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                LogHelper.WriteLog("删除分组出错");
            }
            if (m_haveDelData)
            {
                MyGroupDownStyle = 0;
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组清空分组列表节点数据", () =>
                {
                    CameraItemCollection.Clear();
                });
                GroupDataMgr.RefreshAllMyGroupData();

                if (CameraItemCollection.Count < 1)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Handles the group update response. A failed code shows the message and stops. On
        /// success, the tree is cleared and reloaded, and a pending delete resets the mode and the
        /// flag.
        /// </summary>
        private void OnUpdateMyGroupCallBack(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null");
                return;
            }
            S_GroupUpdateDevice_Pro data = pArg as S_GroupUpdateDevice_Pro;
            data.at = 3;
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_GroupUpdateDevice_Pro._URL);
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null");
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组清空分组列表节点数据", () =>
            {
                CameraItemCollection.Clear();
            });
            GroupDataMgr.RefreshAllMyGroupData();

            if (m_haveDelData)
            {
                MyGroupDownStyle = 0;
                m_haveDelData = false;
            }

        }

        /// <summary>
        /// Handles responses to the device-removal posts sent by RightBtnExcute. Dispatcher.Invoke
        /// blocks until the tree is cleared, and only then is the reload requested.
        /// </summary>
        private void CallBackEditGroupDevice(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("CallBackEditGroupDevice 返回参数为null");
                return;
            }
            S_EditGroupDevice data = pArg as S_EditGroupDevice;
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_EditGroupDevice._URL);
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemCollection.Clear();
            });
            GroupDataMgr.RefreshAllMyGroupData();

            if (m_haveDelData)
            {
                MyGroupDownStyle = 0;
                m_haveDelData = false;
            }


        }
        /// <summary>
        /// Both notifications fire before the null check, so the loading state ends even when no
        /// data comes back. Each dictionary value becomes one top-level group node, in the
        /// dictionary's enumeration order.
        /// </summary>
        private void CallBackLoadMyGroupData(object pArgs)
        {

            EventMgr.TriggerEvent(EventId.NotifyGroupManage, true);
            EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
            if (pArgs == null)
            {
                return;
            }
            Dictionary<string, MyGroupItem> myGroupDataDic = pArgs as Dictionary<string, MyGroupItem>;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("我的分组加载分组节点数据列表", () =>
            {
                CameraItemCollection.Clear();
                foreach (var item in myGroupDataDic.Values)
                {
                    var fgGroupItem = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.MainWindowRight);
                    CameraItemCollection.Add(fgGroupItem);
                }
                // Every reload returns to mode 0, which also empties m_CheckedDic.
                MyGroupDownStyle = 0;
                if (CameraItemCollection.Count < 1)
                {
                    // Clear raises a Reset rather than a Remove, so the collection handler does
                    // not show the empty-tree button; it is set here instead.
                    if (NoDataAddGroupBtnVisiable != Visibility.Visible)
                    {
                        NoDataAddGroupBtnVisiable = Visibility.Visible;
                    }
                }
            });

        }
        /// <summary>
        /// Fills the children of the one group named by MyGroupItem.groupId. HasChildren is set off
        /// the UI thread, before the queued clear and adds.
        /// </summary>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            MyGroupItem myGroupItem = pArgs as MyGroupItem;
            CameraItemVM pItem = CameraItemCollection.Where(t => t.id == myGroupItem.groupId).SingleOrDefault();
            if (pItem == null)
            {
                return;
            }
            pItem.HasChildren = myGroupItem.hasChildren;


            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组清空分组设备节点数据列表", () =>
            {
                pItem.Children.Clear();

            }
            );

            if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
            {
                TreeViewArea paraentArea = TreeViewArea.MainWindowRight;
                foreach (NetDataDeviceList deviceItem in myGroupItem.myGroupDeviceModelList)
                {
                    // Computed outside the lambda so that each queued add keeps the value for its
                    // own device. On pages other than preview and playback it stays false.
                    bool isPlaying = false;
                    switch (MyBase?.CurrentPage)
                    {
                        case "PreViewCtl":
                            isPlaying = SaveDataPlayDevice.Contains(deviceItem.deviceCode);
                            break;
                        case "PlayBackCtl":
                            isPlaying = deviceItem.deviceCode == SaveDataPlayDevice.g_playBackDevice;
                            break;
                    }

                    // A list of more than 100 devices is added one item at a time through
                    // BeginInvoke at ContextIdle, which runs below input and rendering. For
                    // example, 150 devices become 150 low-priority queued adds. Smaller lists use
                    // the plain UI invoke.
                    if (myGroupItem.myGroupDeviceModelList.Count > 100)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("我的分组异步加载分组设备节点数据列表", () =>
                        {
                            var childItem = (TreeDataManager.Instance().CreatGroupDeviceNode(deviceItem, myGroupItem.groupId, isPlaying));
                            childItem.treeViewArea = paraentArea;
                            pItem.Children.Add(childItem);

                        }
                        , DispatcherPriority.ContextIdle);
                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组同步加载分组设备节点数据列表", () =>
                        {
                            var childItem = (TreeDataManager.Instance().CreatGroupDeviceNode(deviceItem, myGroupItem.groupId, isPlaying));
                            childItem.treeViewArea = paraentArea;
                            pItem.Children.Add(childItem);

                        }
                        );
                    }
                }
            }
            else
            {
                if (myGroupItem.myGroupDeviceModelList == null)
                {
                    LogHelper.WriteLog(" myGroupItem.myGroupDeviceModelList is null ");
                }
                else
                {
                    LogHelper.WriteLog(" myGroupItem.myGroupDeviceModelList Count is 0 ");
                }
            }

            // Queued after the adds: if a selection mode is active and this group's checkbox is
            // not enabled, the mode returns to 0.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组管理按钮控制显示", () =>
            {
                if (MyGroupDownStyle != 0)
                {
                    if (!pItem.IsCheckBoxEnable)
                    {
                        MyGroupDownStyle = 0;
                    }
                }
            });

        }
        /// <summary>
        /// Returns true once 50 or more groups exist, counted from GroupDataMgr's group dictionary.
        /// </summary>
        private bool CheckGroupCountLimit()
        {
            // 判断是否超出50个分组
            var allGroup = GroupDataMgr.GetAllMyGroupDataList();
            if (allGroup.Keys.Count >= 50)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The argument is ignored; unloading only removes the EventMgr subscriptions.
        /// </summary>
        private void UnloadExcute(object obj)
        {
            RemoveListener();
        }
        /// <summary>
        /// An Add hides the empty-tree add-group button, and a Remove that leaves the collection
        /// empty shows it again.
        /// </summary>
        private void CameraItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (NoDataAddGroupBtnVisiable == Visibility.Visible)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (NoDataAddGroupBtnVisiable == Visibility.Collapsed)
                {
                    if (CameraItemCollection.Count < 1)
                    {
                        NoDataAddGroupBtnVisiable = Visibility.Visible;
                    }
                }
            }


        }


        private string _noDataTips = "暂未创建分组";
        //0-》1-》2。 1显示复选
        public new string NoDataTips { get => _noDataTips; set { _noDataTips = value; OnPropertyChanged(() => NoDataTips); } }
        /// <summary>
        /// Set when a delete-group post is sent. The response callbacks check it to decide whether
        /// to reset the selection mode.
        /// </summary>
        private bool m_haveDelData = false;
        /// <summary>
        /// 0 means normal view, 1 means checkboxes are shown and 2 means at least one item is
        /// checked.
        /// </summary>
        private int _myGroupDownStyle;
        /// <summary>
        /// The setter raises the change notification even when the value is unchanged. Any
        /// assignment of 0 empties the static m_CheckedDic for all instances.
        /// </summary>
        public int MyGroupDownStyle
        {
            get { return _myGroupDownStyle; }
            set
            {
                _myGroupDownStyle = value;
                if (MyGroupDownStyle == 0)
                {
                    m_CheckedDic.Clear();
                }

                OnPropertyChanged(() => MyGroupDownStyle);
            }
        }
        /// <summary>
        /// Visibility's default is Visible, so the add-group button shows until the first group
        /// node is added.
        /// </summary>
        private Visibility _noDataAddGroupBtnVisiable;
        public Visibility NoDataAddGroupBtnVisiable { get => _noDataAddGroupBtnVisiable; set { _noDataAddGroupBtnVisiable = value; OnPropertyChanged(() => NoDataAddGroupBtnVisiable); } }
        /// <summary>
        /// For a device node (TreeNodeType 3), returns the top-level group whose id equals its
        /// parentId. Otherwise it returns the selected item itself, which is null when nothing is
        /// selected.
        /// </summary>
        public CameraItemVM SelectGroup
        {
            get
            {
                if (SelectItem?.TreeNodeType == 3)
                {
                    return CameraItemCollection.FirstOrDefault(p => p.id == SelectItem?.parentId);
                }
                return SelectItem;
            }
        }


        /// <summary>
        /// Listeners are added before the data request, so the load callbacks are already
        /// registered when results arrive.
        /// </summary>
        public override void Init()
        {
            MiddleBtnClickCmd = new CommandBase(MiddleBtnExcute);
            RightBtnClickCmd = new CommandBase(RightBtnExcute);
            AddGroupCmd = new CommandBase(AddGroupExcute);
            AddListener();
            GroupDataMgr.GetAllMyGroupData();
        }
        public CommandBase MiddleBtnClickCmd { get; set; }
        /// <summary>
        /// Steps the mode: 0→1 enables checkboxes. 1→0 disables them and clears the partial marks.
        /// 2→0 also unchecks every node. Each return to 0 empties m_CheckedDic through the setter.
        /// </summary>
        private void MiddleBtnExcute(object obj)
        {
            if (MyGroupDownStyle == 0)
            {
                MyGroupDownStyle++;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, true);
                EventMgr.TriggerEvent(EventId.NotifyGroupManage, false);
            }
            else if (MyGroupDownStyle == 1)
            {
                MyGroupDownStyle--;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
                DeviceTreeFunction.SetGroupIsMult(CameraItemCollection, false);
                if (CameraItemCollection.Count < 1)
                {
                    if (NoDataAddGroupBtnVisiable != Visibility.Visible)
                    {
                        NoDataAddGroupBtnVisiable = Visibility.Visible;
                    }
                }
                EventMgr.TriggerEvent(EventId.NotifyGroupManage, true);


            }
            else if (MyGroupDownStyle == 2)
            {
                MyGroupDownStyle = 0;

                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
                DeviceTreeFunction.SetDeviceTreeCheckBoxCheck(CameraItemCollection, false);
                DeviceTreeFunction.SetGroupIsMult(CameraItemCollection, false);
                EventMgr.TriggerEvent(EventId.NotifyGroupManage, true);

            }
        }

        /// <summary>
        /// Forwards to AddGroup_Click with null event arguments.
        /// </summary>
        private void AddGroupExcute(Object obj)
        {
            AddGroup_Click(obj, null);
        }
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            GroupDataMgr.RefreshAllMyGroupData();
        }

        public CommandBase RightBtnClickCmd { get; set; }

        /// <summary>
        /// Opens the add-group dialog modally on the UI thread.
        /// </summary>
        public void AddGroup_Click(object obj, RoutedEventArgs e)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组弹窗", () =>
            {
                AddGroupCtrl dialog = new AddGroupCtrl() { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                dialog.ShowDialog();

            });

        }
        public CommandBase AddGroupCmd { get; set; }
        /// <summary>
        /// Works on a clone of the selection. For a device node, it uses the group whose children
        /// contain it, and if several groups do, the last one wins. The dialog receives that
        /// group's display name and id.
        /// </summary>
        public void UpdateGroup_Click(object sender, RoutedEventArgs e)
        {
            var pItem = SelectItem;
            if (pItem == null)
            {
                return;
            }

            var groupVm = pItem.Clone() as CameraItemVM;
            if (pItem.TreeNodeType == 3)
            {
                foreach (CameraItemVM itemVM in CameraItemCollection)
                {
                    if (itemVM.Children.Contains(pItem))
                    {
                        groupVm = itemVM.Clone() as CameraItemVM;
                    }
                }
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组更改分组名称弹窗", () =>
            {
                UpdateGroupCtrl dialog = new UpdateGroupCtrl(groupVm.DisplayName, groupVm.id) { Width = 520, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                dialog.ShowDialog();
            });

        }
        /// <summary>
        /// Without a selection it shows a prompt. Otherwise it opens the add-device dialog for
        /// SelectGroup, which resolves a selected device to its group.
        /// </summary>
        public void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            if (SelectItem == null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组设备限制弹窗", () =>
                {
                    MessageBox_Ext.Show("请选择分组");
                });
                return;
            }
            var pItem = SelectGroup;
            if (pItem == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组设备弹窗", () =>
            {
                AddGroupDeviceCtrl dialog = new AddGroupDeviceCtrl(pItem.id) { Width = 800, Height = 480, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                dialog.ShowDialog();
            });


        }
        /// <summary>
        /// Clears the flag before asking for confirmation, so a cancelled dialog leaves it false.
        /// Only the single selected group id is posted.
        /// </summary>
        public void DelGroupData(object sender, RoutedEventArgs e)
        {
            m_haveDelData = false;
            var result = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？", "删除该分组，将同时删除该分组下的摄像头");
            var pItem = SelectGroup;
            if (result != false && pItem != null)
            {
                m_haveDelData = true;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("groupIds", string.Join(",", pItem.id));
                HttpMgr.SendPost(S_DeleteGroup._ID, S_DeleteGroup._URL, dic);
            }

        }
        /// <summary>
        /// Mode 0 shows the loading state and reloads, and mode 1 does nothing. In mode 2, after
        /// confirmation, each key's device entries become one edit post. The first non-device entry
        /// of each key becomes a group id in one delete post. For example, {"g1":[g1,d1,d2],
        /// "g2":[d3]} sends edits removing d1,d2 from g1 and d3 from g2, then deletes "g1".
        /// </summary>
        private void RightBtnExcute(object obj)
        {
            if (MyGroupDownStyle == 0)
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
                GroupDataMgr.RefreshAllMyGroupData();
                return;
            }
            if (MyGroupDownStyle == 2)
            {
                m_haveDelData = false;
                var result = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？");
                if (result == false)
                {
                    return;
                }
                foreach (string groupKey in m_CheckedDic.Keys)
                {
                    string groupId = groupKey;
                    var deviceObj = m_CheckedDic[groupKey].Where(t => t.treeViewType == 3);
                    if (deviceObj != null && deviceObj.Count() > 0)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("groupId", groupId);
                        dic.Add("addDeviceCode", "");
                        dic.Add("deleDeviceCode", string.Join(",", deviceObj.Select(t => t.id).ToList()));
                        HttpMgr.SendPost(S_EditGroupDevice._ID, S_EditGroupDevice._URL, dic);
                    }

                }
                List<string> groupIds = new List<string>();
                foreach (var item in m_CheckedDic)
                {
                    if (item.Value.Where(t => t.treeViewType != 3).Count() >= 1)
                    {
                        var groupObj = item.Value.Where(t => t.treeViewType != 3).FirstOrDefault();
                        groupIds.Add(groupObj.id);
                    }
                }
                if (groupIds != null && groupIds.Count > 0)
                {
                    // The flag is set only when a delete post actually goes out; the response
                    // callbacks then reset the mode.
                    m_haveDelData = true;
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("groupIds", string.Join(",", groupIds));
                    HttpMgr.SendPost(S_DeleteGroup._ID, S_DeleteGroup._URL, dic);
                }
            }
        }
    }
}
