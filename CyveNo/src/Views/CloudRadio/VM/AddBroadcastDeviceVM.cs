/*
 * Backs a dialog in which the user ticks devices in a group tree and moves them into a selection
 * list that is handed back when the dialog is done. Loading registers event listeners and requests
 * all group data; the group callbacks rebuild CameraList as top-level group nodes with device
 * children, and checkbox-update events keep group and device check states in step through
 * m_LeftCheckedDic. The add command copies checked device nodes into SelectCameraList, capped at
 * 500, while delete and re-choose remove from it. Done checks the count against
 * CloudRadioVM.radioDeviceCount, raises NotifyAddTimedBroadCastDevice with the list and closes the
 * window.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class AddBroadcastDeviceVM : ViewModelBase
    {
        /// <summary>
        /// The view passed to the constructor; it is null when that object is not an
        /// AddBroadcastDevice. Done uses it to find the window to close.
        /// </summary>
        private AddBroadcastDevice addBroadcastDevice;
        /// <summary>
        /// Left-hand tree: top-level group nodes whose Children hold device nodes. Each group
        /// callback below clears and rebuilds it.
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraList
        {
            get { return _cameraList; }
            set
            {
                _cameraList = value;
                this.OnPropertyChanged(() => CameraList);
            }
        }
        /// <summary>
        /// Right-hand list of chosen device nodes. It is the collection object the caller passed
        /// in, so every add, remove and clear here is visible to the caller.
        /// </summary>
        public ObservableCollection<CameraItemVM> SelectCameraList
        {
            get { return _selectCameraList; }
            set
            {
                _selectCameraList = value;
                this.OnPropertyChanged(() => SelectCameraList);
            }
        }
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                this.OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// Window_LoadedCommand must run before any group data can reach this view model, because
        /// it is where the listeners are registered.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase DoneCommand { get; set; }
        public CommandBase AddDeviceCommand { get; set; }
        public CommandBase DelDeviceCommand { get; set; }
        public CommandBase ReChooseDeviceCommand { get; set; }
        /// <summary>
        /// Left-tree check records. Device records are keyed by their parendId, and group records
        /// by the group's own id. A non-empty list under a group id marks that group as fully or
        /// partly checked.
        /// </summary>
        private Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        /// <summary>
        /// Right-list check records, keyed by each device's own id. AddDeviceCommand_Excute is the
        /// only code shown that fills it.
        /// </summary>
        private Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();
        private ObservableCollection<CameraItemVM> _selectCameraList = new ObservableCollection<CameraItemVM>();
        private Visibility _loadingVisiable = Visibility.Collapsed;
        public AddBroadcastDeviceVM(object obj, ObservableCollection<CameraItemVM> chooseCameraModelList)
        {
            // The reference is stored as given, not copied, so this dialog edits the caller's
            // selection in place.
            SelectCameraList = chooseCameraModelList;
            addBroadcastDevice = obj as AddBroadcastDevice;
            DoneCommand = new CommandBase(DoneCommand_Excute, null);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute, null);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute, null);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute, null);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute, null);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute, null);
        }

        private void LoadCommand_Excute(object obj)
        {
            // Listeners are registered before the request is made, so the group data events the
            // request leads to already have their callbacks attached.
            AddListener();
            CloudRadioGroupDataMgr.GetAllMyGroupData();
        }

        private void ClosingCommand_Excute(object obj)
        {
            RemoveListener();
        }

        //树叉项双击事件
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Only nodes that are not devices are expanded; a double click on a device node does
            // nothing.
            CameraItemVM SelectNode = (sender as TreeView).SelectedValue as CameraItemVM;
            if (SelectNode == null)
                return;
            if (CameraItemVM.NodeType.Device != SelectNode.TreeNodeType)
            {
                //向下展开(只配置节点)
                SelectNode.TreeViemItemExpanded(true);
            }
            else//不能双击切换界面
            {
                return;
            }
        }

        /// <summary>
        /// 添加监听器
        /// </summary>
        public void AddListener()
        {
            //我的分组数据监听
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDataToCtl, CallBackLoadMyGroupData);
            //我的分组设备数据监听
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            //获取全部我的分组数据监听
            EventMgr.AddListener(EventId.NotifyGetAllCloudRadioGroupData, CallBackGetAllMyGroupData);
            //监听实时CheckBox更新
            EventMgr.ClearListener(EventId.NotifyCloudRadioNewRealTimeChekBoxUpdate);
            // RemoveListener does not detach this handler. Instead, the ClearListener call here
            // runs before the handler is added again on each load.
            EventMgr.AddListener(EventId.NotifyCloudRadioNewRealTimeChekBoxUpdate, CallBackCheckBoxUpdate);
        }

        /// <summary>
        /// 移除监听器
        /// </summary>
        public void RemoveListener()
        {
            //我的分组数据监听
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDataToCtl, CallBackLoadMyGroupData);
            //我的分组设备数据监听
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            //获取全部我的分组数据监听
            EventMgr.RemoveListener(EventId.NotifyGetAllCloudRadioGroupData, CallBackGetAllMyGroupData);
        }
        private void AddDeviceCommand_Excute(object obj)
        {
            // m_leftCheckedItem is static, so it is cleared first; otherwise items collected by an
            // earlier add, or by another instance, would be included again.
            m_leftCheckedItem.Clear();
            GetLeftCheckedItem(this.CameraList);
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1)
            {
                return;
            }
            List<CameraItemVM> addList = new List<CameraItemVM>();
            foreach (CameraItemVM node in m_leftCheckedItem)
            {
                // This is set on the cloned node before the duplicate check, so clones already in
                // the right list also get it, though they are not added.
                node.treeViewArea = Models.TreeViewArea.AddDeviceRight;
                if (!SelectCameraList.Select(t => t.id).Contains(node.id))
                {
                    addList.Add(node);
                }
            }
            // The cap counts only new ids. With 480 already chosen and 30 new checked devices, 510
            // > 500 shows the message and adds nothing at all, not even the first 20.
            if (addList.Count + SelectCameraList.Count > 500)
            {
                MessageBox_Ext.Show("选中的设备不能超过500");
                return;
            }
            foreach (var item in addList)
            {
                // The same device id can be collected under more than one group, so addList may
                // hold it twice. Checking against the growing SelectCameraList keeps only the
                // first copy.
                if (!SelectCameraList.Select(t => t.id).Contains(item.id))
                {
                    SelectCameraList.Add(item);
                    if (item.IsChecked)
                    {
                        CheckBoxParas para = new CheckBoxParas();
                        para.id = item.id;
                        para.treeNodeLevel = item.TreeNodeLevel;
                        para.isCheck = item.IsChecked;
                        para.treeViewType = item.TreeNodeType;
                        // Only checked items are recorded, so the para passed here always has
                        // isCheck true and goes to the add branch of the right-side callback.
                        CallBackRightCheckBoxUpdate(para);
                    }

                }
            }
        }
        /// <summary>
        /// Walks the tree depth-first and collects clones of every checked device node. Group nodes
        /// are entered only when they have children, and device nodes are never descended into.
        /// </summary>
        private void GetLeftCheckedItem(ObservableCollection<CameraItemVM> cameraList)
        {
            if (cameraList == null || cameraList.Count() < 1)
                return;
            foreach (var node in cameraList)
            {
                // Clones, not the tree nodes themselves, are collected and later placed in the
                // right list.
                CameraItemVM item = node.Clone() as CameraItemVM;
                if (item.IsChecked && item.TreeNodeType == CameraItemVM.NodeType.Device && !m_leftCheckedItem.Contains(item))
                {
                    m_leftCheckedItem.Add(item);
                }
                if (node.TreeNodeType != CameraItemVM.NodeType.Device && node.Children.Count() > 0)
                {
                    GetLeftCheckedItem(node.Children);
                }
            }
        }
        static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();
        /// <summary>
        /// Keeps m_RightCheckedDic in step with right-side check changes, keyed by the device id
        /// carried in the para.
        /// </summary>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
                return;
            CheckBoxParas paras = (CheckBoxParas)pArgs;
            if (paras.isCheck)
            {
                string id = paras.id;
                if (!m_RightCheckedDic.ContainsKey(id))
                {
                    List<CheckBoxParas> list = new List<CheckBoxParas>();
                    m_RightCheckedDic.Add(id, list);
                }
                // Contains on a list uses Equals, so a para already recorded is not appended a
                // second time.
                if (!m_RightCheckedDic[id].Contains(paras))
                {
                    m_RightCheckedDic[id].Add(paras);
                }
            }
            else
            {
                string id = paras.id;
                if (m_RightCheckedDic.ContainsKey(id))
                {
                    // Every record under this key was stored with the same id, so the RemoveAll
                    // below empties the list, and the key is then dropped.
                    List<string> data = m_RightCheckedDic[id].Select(t => t.id).ToList();
                    if (data.Contains(paras.id))
                    {
                        m_RightCheckedDic[id].RemoveAll(t => t.id == paras.id);
                        if (m_RightCheckedDic[id].Count == 0)
                        {
                            m_RightCheckedDic.Remove(id);
                        }

                        // The parent node is looked up among the right-list items by parendId.
                        CameraItemVM gNode = SelectCameraList.Where(t => t.id == paras.parendId).FirstOrDefault();

                        if (m_RightCheckedDic.ContainsKey(id))
                        {
                            if (m_RightCheckedDic[id].Count > 0)
                            {
                                return;
                            }
                        }
                        if (gNode.IsChecked)
                        {
                            gNode.IsChecked = false;
                        }
                    }
                }
            }
        }

        private void DelDeviceCommand_Excute(object obj)
        {
            // Checked items are first copied out, because removing from SelectCameraList inside
            // its own foreach would invalidate the enumeration.
            ObservableCollection<CameraItemVM> modelList = new ObservableCollection<CameraItemVM>();
            foreach (CameraItemVM node in SelectCameraList)
            {
                if (node.IsChecked)
                {
                    modelList.Add(node);
                }
            }
            foreach (var item in modelList)
            {
                if (item.IsChecked)
                {
                    SelectCameraList.Remove(item);
                }
            }
            if (SelectCameraList == null || SelectCameraList.Count < 1)
                return;

            // The loop runs from the last index down, so a removal never shifts an item that has
            // not been visited yet.
            for (int i = SelectCameraList.Count; i > 0; i--)
            {
                CameraItemVM cNode = SelectCameraList[i - 1];
                if (cNode.TreeNodeType == CameraItemVM.NodeType.Device && cNode.IsChecked)
                {
                    SelectCameraList.Remove(cNode);
                }
            }
        }

        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // This clears the caller's collection too, since it is the same instance.
            SelectCameraList.Clear();
        }

        private void DoneCommand_Excute(object obj)
        {

            // Only a count strictly greater than the limit is blocked. With a limit of 16, 16
            // devices are accepted and 17 show the message while the dialog stays open.
            if (SelectCameraList.Count > CloudRadioVM.radioDeviceCount)
            {
                MessageBox_Ext.Show("可添加路数已达上限，如需添加新设备，请对旧设备进行删减！");
                return;
            }
            // The event carries the same collection instance that the caller passed in, not a
            // copy.
            EventMgr.TriggerEvent(EventId.NotifyAddTimedBroadCastDevice, SelectCameraList);
            System.Windows.Window.GetWindow(addBroadcastDevice).Close();
        }

        #region#货异步数据到分组列表回调方法
        /// <summary>
        /// Receives a dictionary of groups keyed by id and replaces CameraList with one top-level
        /// group node per entry. Arguments of any other type are ignored.
        /// </summary>
        private void CallBackLoadMyGroupData(object pArgs)
        {
            if (pArgs == null)
                return;

            var myGroupDataDic = pArgs as Dictionary<string, CloudRadioMyGroupItem>;
            if (myGroupDataDic == null)
                return;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组父结点列表数据回调", new Action(() =>
            {

                this.CameraList.Clear();
                foreach (var item in myGroupDataDic.Values)
                {
                    string rightStr = string.Format("({0})", item.deviceCount);
                    CameraItemVM GroupNode = TreeDataManager.Instance().CreatGroupRegionNode(item, Models.TreeViewArea.CloudRadioRealTime);
                    CameraList.Add(GroupNode);
                }
            }));
            // The refresh event is raised from this method right after the rebuild is handed off,
            // not from inside the queued action.
            EventMgr.TriggerEvent(EventId.NotifyRefreshGroupViewControl, true);
        }

        //我的分组设备数据回调
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
                return;
            // Fills the device children of one top-level group. If no group with this groupId is
            // found in CameraList, the work is skipped and the loading flag is turned off.
            CloudRadioMyGroupItem myGroupItem = (pArgs) as CloudRadioMyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取我的分组设备数据回调", new Action(() =>
            {
                // SingleOrDefault throws if two top-level nodes share the id, and it looks only at
                // top-level nodes.
                CameraItemVM cloudRadioNodeItem = CameraList.SingleOrDefault(t => t.id == myGroupItem.groupId);
                if (cloudRadioNodeItem == null)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }
                //防止缓存数据重复加载，须清空之前列表数据
                cloudRadioNodeItem.Children.Clear();
                cloudRadioNodeItem.HasChildren = myGroupItem.hasChildren;
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    //创建云广播设备节点
                    foreach (DeviceModel device in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM cloudRadioDeviceItem = TreeDataManager.Instance().CreatGroupDeviceNode(device, myGroupItem.groupId, Models.TreeViewArea.CloudRadioRealTime);
                        // New device nodes take the group's current check state, so a checked
                        // group shows all of its devices checked.
                        cloudRadioDeviceItem.IsChecked = cloudRadioNodeItem.IsChecked;
                        cloudRadioDeviceItem.IsCheckBoxEnable = true;
                        cloudRadioNodeItem.Children.Add(cloudRadioDeviceItem);
                    }
                    // The detail event is raised only when the group actually has devices.
                    EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, cloudRadioNodeItem);
                }
            }));
            // The loading flag is turned off here as well, whatever the queued action ends up
            // doing.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);

        }

        #endregion
        private void CallBackGetAllMyGroupData(object pArgs)
        {
            if (pArgs == null)
                return;
            // The lock is taken on the argument object itself, so concurrent calls with the same
            // dictionary run this block one at a time.
            lock (pArgs)
            {
                if (pArgs == null)
                    return;
                LoadingVisiable = Visibility.Visible;
                var myGroupDataDic = pArgs as Dictionary<string, CloudRadioMyGroupItem>;
                // With more than 50 groups, each group is queued separately at ContextIdle
                // priority, so the UI can stay responsive between groups. With exactly 50 groups,
                // or a null dictionary (the null-conditional comparison is then false), the
                // single-batch branch runs.
                if (myGroupDataDic?.Count() > 50)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空分组列表数据", new Action(() =>
                    {
                        this.CameraList.Clear();
                    }));
                    //异步无序显示数据
                    foreach (var item in myGroupDataDic.Values)
                    {
                        // A foreach variable is a fresh variable on each pass, so each deferred
                        // action builds the node for its own group.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("加载本地缓存数据到我的分组列表回调", new Action(() =>
                        {
                            CameraItemVM GroupNode = TreeDataManager.Instance().CreatGroupRegionNode(item, Models.TreeViewArea.CloudRadioRealTime);
                            CameraList.Add(GroupNode);
                            //加载我的分组设备数据                        
                            if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                            {
                                // The group node was added to CameraList just above, so the device
                                // callback finds it by groupId.
                                CallBackLoadMyGroupDeviceData(item);
                            }
                        }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("加载本地缓存数据到我的分组列表回调", new Action(() =>
                    {
                        CameraList.Clear();
                        foreach (var item in myGroupDataDic.Values)
                        {
                            CameraItemVM GroupNode = TreeDataManager.Instance().CreatGroupRegionNode(item, Models.TreeViewArea.CloudRadioRealTime);
                            CameraList.Add(GroupNode);
                            //加载我的分组设备数据                        
                            if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                            {
                                CallBackLoadMyGroupDeviceData(item);

                            }
                        }
                    }));
                }
                // The loading indicator is scheduled to collapse with 1000 as the delay argument,
                // independent of when the queued group loads finish.
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("加载本地缓存数据到我的分组列表", new Action(() =>
                {
                    LoadingVisiable = Visibility.Collapsed;
                }), 1000);
            }
        }

        /// <summary>
        /// Applies a left-tree check change and propagates it between a top-level group and its
        /// device children. Group changes push down to the children; device changes update the
        /// group's checked and partly-checked (IsChildMultCheck) flags.
        /// </summary>
        private void CallBackCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
                return;
            CheckBoxParas paras = (CheckBoxParas)pArgs;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("增加广播设备我的分组列表更新checkBox数据回调", new Action(() =>
            {
                if (paras.isCheck)
                {
                    //组织节点
                    if (paras.treeViewType == CameraItemVM.NodeType.SuperGroup || paras.treeViewType == CameraItemVM.NodeType.Group)
                    {
                        if (!m_LeftCheckedDic.ContainsKey(paras.id))
                        {
                            List<CheckBoxParas> list = new List<CheckBoxParas>();
                            m_LeftCheckedDic.Add(paras.id, list);
                        }
                        // Group records are appended without a duplicate check, so checking the
                        // same group twice stores two records.
                        m_LeftCheckedDic[paras.id].Add(paras);
                        // Only top-level groups are matched. A checked group that is nested deeper
                        // updates the dictionary but no children.
                        CameraItemVM gNode = CameraList.Where(t => t.id == paras.id).FirstOrDefault();
                        if (gNode != null)
                        {
                            if (gNode.Children != null && gNode.Children.Count > 0)
                            {
                                foreach (var item in gNode.Children)
                                {
                                    if (!item.IsChecked)
                                    {
                                        item.IsChecked = true;
                                    }
                                }
                            }
                        }

                    }
                    else//设备节点(设备节点的父节点是组节点)
                    {
                        string id = paras.parendId;
                        if (!m_LeftCheckedDic.ContainsKey(id))
                        {
                            List<CheckBoxParas> list = new List<CheckBoxParas>();
                            m_LeftCheckedDic.Add(id, list);
                        }
                        if (!m_LeftCheckedDic[id].Contains(paras))
                        {
                            m_LeftCheckedDic[id].Add(paras);

                            // gNode is looked up in the top level of CameraList only, so parendId
                            // must be a top-level group id. When no such group is found, nothing
                            // more is done here.
                            CameraItemVM gNode = CameraList.Where(t => t.id == paras.parendId).FirstOrDefault();
                            if (gNode == null)
                                return;
                            // The para was just added, so this count is always above zero here;
                            // any unchecked group is marked as partly checked.
                            if (m_LeftCheckedDic[id].Count > 0)
                            {
                                if (!gNode.IsChecked)
                                    gNode.IsChildMultCheck = true;
                            }
                            // Once no child is left unchecked, the partial mark is replaced by a
                            // full check of the group.
                            if (gNode.Children.Where(t => t.IsChecked == false).Count() < 1)
                            {
                                if (gNode.IsChildMultCheck)
                                {
                                    gNode.IsChildMultCheck = false;
                                }
                                if (!gNode.IsChecked)
                                {
                                    gNode.IsChecked = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (paras.treeViewType == CameraItemVM.NodeType.SuperGroup || paras.treeViewType == CameraItemVM.NodeType.Group)
                    {
                        string id = paras.id;
                        if (m_LeftCheckedDic.ContainsKey(id))
                        {
                            // Only the group's own record is removed. The key stays, possibly with
                            // an empty list or with device records that are still present.
                            if (m_LeftCheckedDic[id].Where(t => t.id == paras.id).Count() > 0)
                            {
                                m_LeftCheckedDic[id].RemoveAll(t => t.id == paras.id);
                            }
                        }
                        CameraItemVM gNode = CameraList.Where(t => t.id == paras.id).FirstOrDefault();
                        if (gNode != null)
                        {
                            if (gNode.Children != null && gNode.Children.Count > 0)
                            {
                                foreach (var item in gNode.Children)
                                {
                                    if (item.IsChecked)
                                        item.IsChecked = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        string id = paras.parendId;
                        if (m_LeftCheckedDic.ContainsKey(id))
                        {
                            // Device records live under the parent's key, so the lookup uses
                            // parendId and then matches the device id inside the list.
                            List<string> data = m_LeftCheckedDic[id].Select(t => t.id).ToList();
                            if (data.Contains(paras.id))
                            {
                                m_LeftCheckedDic[id].RemoveAll(t => t.id == paras.id);
                                if (m_LeftCheckedDic[id].Count == 0)
                                {
                                    m_LeftCheckedDic.Remove(id);
                                }
                                // The group's own record, stored under its own id, is dropped too,
                                // so unchecking any one device also discards the group-level check
                                // record.
                                if (m_LeftCheckedDic.ContainsKey(id))
                                {
                                    if (m_LeftCheckedDic[id].Where(t => t.id == id).Count() > 0)
                                    {
                                        m_LeftCheckedDic[id].RemoveAll(t => t.id == id);
                                    }
                                }

                                CameraItemVM gNode = CameraList.Where(t => t.id == paras.parendId).FirstOrDefault();
                                if (gNode == null)
                                    return;
                                // Example: group G has devices d1, d2 and d3, and dict[G] holds
                                // all three. Unchecking d2 leaves [d1, d3], so G is marked partly
                                // checked. If the last record goes, G is unchecked and the partial
                                // mark is cleared.
                                if (m_LeftCheckedDic.ContainsKey(id) && m_LeftCheckedDic[id].Count > 0)
                                {
                                    gNode.IsChildMultCheck = true;
                                }
                                else
                                {
                                    if (gNode.IsChecked)
                                        gNode.IsChecked = false;
                                    gNode.IsChildMultCheck = false;
                                }
                                // The group state is then re-derived from the children. With no
                                // checked child, the group is unchecked; with 2 of 3 checked while
                                // the group is still checked, it is marked partly checked.
                                int num = gNode.Children.Where(t => t.IsChecked == true).Count();
                                if (num < 1)
                                {
                                    gNode.IsChecked = false;
                                }
                                else
                                {
                                    if (num < gNode.Children.Count && gNode.IsChecked)
                                    {
                                        gNode.IsChildMultCheck = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }));
        }
    }
}
