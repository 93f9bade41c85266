/*
 * Backs a dialog for picking real-time broadcast devices: the left tree (CameraList) is filled
 * from group-data events, and checked devices from it are copied into the right list
 * (SelectCameraList), which the Done command hands on through an event. The constructor seeds the
 * right list from broadcast models passed in and keeps them so ReChoose can restore that starting
 * state. The Loaded command registers the event handlers and requests all group data, and the
 * Closing command removes handlers. Left-tree checkbox events are recorded in m_LeftCheckedDic,
 * keyed by group id, which sets each group's checked and partly-checked look. Tree changes are
 * pushed onto the UI dispatcher through AsyncExecuteUIHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class AddRealTimeDeviceVM : ViewModelBase
    {
        /// <summary>
        /// 添加实时广播设备页面
        /// </summary>
        private AddRealTimeDevice addRealTimeDevice = null;

        /// <summary>
        /// Broadcast models given to the constructor, kept so ReChooselDeviceCommand_Excute can
        /// rebuild the right list from them; stays null when none were given.
        /// </summary>
        private ObservableCollection<RealTimeBroadcastModel> m_modelList;

        /// <summary>
        /// Static, so all instances of this view model share it; AddDeviceCommand_Excute clears it
        /// before each collection pass, so it only holds clones gathered during the current add.
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();

        /// <summary>存放左侧树所有的被选中的checkitem的字典（一级结点为key，List为存放所有二、三节点的集合）</summary>
        private Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        /// <summary>存放选中的CheckBox所有相关数据的List集合</summary>
        private Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        /// <summary>
        /// 左侧树结构集合
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// 摄像头集合
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraList
        {
            get
            { return _cameraList; }
            set
            {
                _cameraList = value;
                OnPropertyChanged(() => CameraList);
            }
        }

        /// <summary>
        /// 右侧已选中树结构集合
        /// </summary>
        private ObservableCollection<CameraItemVM> _selectCameraList = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// 已选择摄像头集合
        /// </summary>
        public ObservableCollection<CameraItemVM> SelectCameraList
        {
            get
            { return _selectCameraList; }
            set
            {
                _selectCameraList = value;
                OnPropertyChanged(() => SelectCameraList);
            }
        }

        /// <summary>
        /// 标题内设备数量
        /// </summary>
        private string _radioDeviceCount = "/ 0";

        /// <summary>
        /// 设备数量
        /// </summary>
        public string radioDeviceCount
        {
            get
            {
                return _radioDeviceCount;
            }
            set
            {
                // The assigned value is ignored; the text is always rebuilt from
                // CloudRadioVM.radioDeviceCount, e.g. a limit of 16 gives "/ 16".
                _radioDeviceCount = "/ " + CloudRadioVM.radioDeviceCount.ToString();
                OnPropertyChanged(() => radioDeviceCount);
            }
        }

        /// <summary>
        /// 加载状态
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;

        /// <summary>
        /// 加载状态
        /// </summary>
        public Visibility LoadingVisiable
        {
            get
            { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// 界面加载完成绑定命令
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 界面Window_ClosingCommand 绑定命令
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 完成
        /// </summary>
        public CommandBase DoneCommand { get; set; }

        /// <summary>
        /// 添加设备绑定命令
        /// </summary>
        public CommandBase AddDeviceCommand { get; set; }

        /// <summary>
        /// 删除设备绑定命令
        /// </summary>
        public CommandBase DelDeviceCommand { get; set; }

        /// <summary>
        /// 重新选择设备绑定命令
        /// </summary>
        public CommandBase ReChooseDeviceCommand { get; set; }

        #region 构造函数

        /// <summary>
        /// 当前租户的实时广播添加设备界面VM构造函数
        /// </summary>
        /// <param name="obj">添加设备页面(AddRealTimeDevice)</param>
        /// <param name="chooseCameraModelList">传入进来的设备信息</param>
        public AddRealTimeDeviceVM(object obj, ObservableCollection<RealTimeBroadcastModel> chooseCameraModelList)
        {
            // The page is needed later so DoneCommand_Excute can find and close its hosting
            // window; an object of another type leaves this null.
            addRealTimeDevice = obj as AddRealTimeDevice;

            if (chooseCameraModelList != null)
            {
                // Each model becomes a device node with its checkbox disabled, so the preselected
                // devices cannot be checked in the right list.
                m_modelList = chooseCameraModelList;

                foreach (RealTimeBroadcastModel parkBroadcastModels in chooseCameraModelList)
                {
                    CameraItemVM cameraItemVM = RealTimeModel2CameraItemVM(parkBroadcastModels);
                    SelectCameraList.Add(cameraItemVM);
                }
            }

            DoneCommand = new CommandBase(DoneCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute);
        }

        #endregion 构造函数

        #region 绑定命令

        /// <summary>
        /// 界面加载完成绑定命令
        /// </summary>
        /// <param name="obj">页面对象</param>
        private void LoadCommand_Excute(object obj)
        {
            // Assigning any string refreshes the header from the shared limit through the setter
            // and raises the change notice.
            radioDeviceCount = "/ " + CloudRadioVM.radioDeviceCount.ToString();

            //添加事件监听
            AddListener();

            // Requests group data; the result arrives through the NotifyGetAllCloudRadioGroupData
            // handler registered just above, so listeners must be in place first.
            CloudRadioGroupDataMgr.GetAllMyGroupData();
        }

        /// <summary>
        /// 界面窗口关闭绑定命令（移除监听）
        /// </summary>
        /// <param name="obj">页面对象</param>
        private void ClosingCommand_Excute(object obj)
        {
            RemoveListener();
        }

        /// <summary>
        /// 左侧树控件的MouseDoubleClick事件
        /// </summary>
        /// <param name="sender">映射父结点</param>
        /// <param name="e">路由事件参数</param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Only non-device nodes react, by being expanded; double-clicking a device node does
            // nothing here.
            CameraItemVM cameraItemVM = (sender as TreeView).SelectedValue as CameraItemVM;
            if (cameraItemVM == null) return;
            if (cameraItemVM.TreeNodeType != (int)ResourceType.Device)
            {
                // 双击左侧树节点时，展开或收起节点
                cameraItemVM.TreeViemItemExpanded(true);
                return;
            }
        }

        #endregion 绑定命令 

        /// <summary>
        /// 事件监听
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyGetAllCloudRadioGroupData, CallBackGetAllMyGroupData);
            // The checkbox-update event is cleared before this handler is added, unlike the other
            // three events, and RemoveListener does not remove it.
            EventMgr.ClearListener(EventId.NotifyCloudRadioNewRealTimeChekBoxUpdate);
            EventMgr.AddListener(EventId.NotifyCloudRadioNewRealTimeChekBoxUpdate, CallBackCheckBoxUpdate);
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyGetAllCloudRadioGroupData, CallBackGetAllMyGroupData);
        }

        /// <summary>
        /// 左侧添加设备按键命令方法
        /// </summary>
        /// <param name="obj">页面对象</param>
        private void AddDeviceCommand_Excute(object obj)
        {
            // Clear first because the list is static and would otherwise still hold clones from an
            // earlier add or another instance.
            m_leftCheckedItem.Clear();

            GetLeftCheckedItem(CameraList);

            // Nothing checked on the left means the right list is left unchanged.
            if (m_leftCheckedItem == null || m_leftCheckedItem.Count < 1) return;

            List<CameraItemVM> addlist = new List<CameraItemVM>();

            foreach (CameraItemVM camera in m_leftCheckedItem)
            {
                // The area is set on the clones, so the left-tree nodes themselves keep their own
                // area.
                camera.treeViewArea = TreeViewArea.AddDeviceRight;

                // Devices already on the right (matched by id) are skipped, so adding the same
                // device twice leaves one entry.
                if (!SelectCameraList.Select(t => t.id).Contains(camera.id))
                {
                    addlist.Add(camera);
                }
            }

            // The cap counts new plus existing entries: with 480 on the right and 30 new devices,
            // 510 exceeds 500, a message is shown and none of the 30 are added.
            if (addlist.Count + SelectCameraList.Count > 500)
            {
                MessageBox_Ext.Show("选中的设备不能超过500");
                return;
            }

            foreach (CameraItemVM camera in addlist)
            {
                if (!SelectCameraList.Select(t => t.id).Contains(camera.id))
                {
                    SelectCameraList.Add(camera);
                    // A clone taken from a checked left node is still checked, so its check is
                    // recorded in m_RightCheckedDic as if the user had ticked it on the right.
                    if (camera.IsChecked)
                    {
                        CheckBoxParas checkBoxPara = new CheckBoxParas
                        {
                            id = camera.id,
                            treeNodeLevel = camera.TreeNodeLevel,
                            isCheck = camera.IsChecked,
                            treeViewType = camera.TreeNodeType
                        };
                        CallBackRightCheckBoxUpdate(checkBoxPara);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first and collects clones of checked device nodes into
        /// m_leftCheckedItem; group nodes are only descended into, never collected.
        /// </summary>
        private void GetLeftCheckedItem(ObservableCollection<CameraItemVM> cameraList)
        {
            if (cameraList == null || cameraList.Count() < 1) return;

            foreach (var item in cameraList)
            {
                // The check is made on a clone, so the clone that is collected, rather than the
                // live tree node, is what moves to the right list.
                CameraItemVM cloneitem = item.Clone() as CameraItemVM;
                if (cloneitem.IsChecked && cloneitem.TreeNodeType == (int)ResourceType.Device)//去除双击有选中设备双击后又被选中问题
                {
                    if (!m_leftCheckedItem.Contains(cloneitem))
                    {
                        m_leftCheckedItem.Add(cloneitem);
                    }
                }

                // Recursion follows the original node's children and stops at device nodes and at
                // groups with no loaded children.
                if (item.TreeNodeType != (int)ResourceType.Device && item.Children.Count() > 0)
                {
                    GetLeftCheckedItem(item.Children);
                }
            }
        }

        /// <summary>
        /// 对右侧树的选择添加比较处理
        /// </summary>
        /// <param name="pArgs">将对象参数转为数据修改实体。实时广播添加设备，右侧树，选中节点或者子节点的节点数据更新回调</param>
        private void CallBackRightCheckBoxUpdate(object pArgs)
        {
            // Entries are keyed by the item's own id, so each key's list only ever holds entries
            // for that same id.
            if (pArgs == null) return;
            CheckBoxParas checkBoxPara = (CheckBoxParas)pArgs;

            if (checkBoxPara.isCheck)
            {
                string id = checkBoxPara.id;
                // Checking creates the list on first use and adds the entry once per distinct
                // value.
                if (!m_RightCheckedDic.ContainsKey(id))
                {
                    List<CheckBoxParas> entityList = new List<CheckBoxParas>();
                    m_RightCheckedDic.Add(id, entityList);
                }

                if (!m_RightCheckedDic[id].Contains(checkBoxPara))
                {
                    m_RightCheckedDic[id].Add(checkBoxPara);
                }
            }
            else
            {
                // Unchecking removes every entry with this id and drops the key when its list
                // becomes empty, then unchecks the right-list item whose id equals parendId when
                // no entries remain.
                string id = checkBoxPara.id;
                if (m_RightCheckedDic.ContainsKey(id))
                {
                    if (m_RightCheckedDic[id].Select(t => t.id).ToList().Contains(checkBoxPara.id))
                    {
                        m_RightCheckedDic[id].RemoveAll(t => t.id == checkBoxPara.id);

                        if (m_RightCheckedDic[id].Count == 0)
                        {
                            m_RightCheckedDic.Remove(id);
                        }

                        //去掉店铺选中
                        CameraItemVM cameraItemVM = SelectCameraList.Where(t => t.id == checkBoxPara.parendId).FirstOrDefault();
                        if (!m_RightCheckedDic.ContainsKey(id) || m_RightCheckedDic[id].Count <= 0)
                        {
                            if (cameraItemVM.IsChecked)
                            {
                                cameraItemVM.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 右侧删除设备按键命令方法
        /// </summary>
        /// <param name="obj">页面对象</param>
        private void DelDeviceCommand_Excute(object obj)
        {
            // Checked items are copied out first because removing them while enumerating
            // SelectCameraList itself would break the enumeration.
            ObservableCollection<CameraItemVM> selectList = new ObservableCollection<CameraItemVM>();

            // 将右侧已选列表中被选中的设备添加到待删除列表中
            foreach (var item in SelectCameraList)
            {
                if (item.IsChecked)
                {
                    selectList.Add(item);
                }
            }

            // 从右侧已选列表中移除待删除列表中的设备
            foreach (var item in selectList)
            {
                if (item.IsChecked)
                {
                    SelectCameraList.Remove(item);
                }
            }

            // An empty list after the removal ends the command here.
            if (SelectCameraList == null || SelectCameraList.Count < 1) return;

            // 保证在移除项的时候不会影响到集合的遍历
            for (int i = SelectCameraList.Count; i > 0; i--)
            {
                // Iterating from the last index down keeps earlier indices valid while items are
                // removed.
                CameraItemVM camera = SelectCameraList[i - 1];
                if (camera.TreeNodeType == (int)ResourceType.Device && camera.IsChecked)
                {
                    SelectCameraList.Remove(camera);
                }
            }
        }

        /// <summary>
        /// 重新选择设备按键命令方法
        /// </summary>
        /// <param name="obj">页面对象</param>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            // Discards all added and removed devices and returns to the devices passed in at
            // construction; with none passed in, the list stays empty.
            SelectCameraList.Clear();

            if (m_modelList != null)
            {
                foreach (RealTimeBroadcastModel parkBroadcastModels in m_modelList)
                {
                    CameraItemVM cameraItemVM = RealTimeModel2CameraItemVM(parkBroadcastModels);
                    SelectCameraList.Add(cameraItemVM);
                }
            }
        }

        /// <summary>
        /// 完成按钮命令方法
        /// </summary>
        /// <param name="obj">页面对象</param>
        private void DoneCommand_Excute(object obj)
        {
            // The limit is the shared CloudRadioVM.radioDeviceCount: with a limit of 10 and 12
            // selected, the message is shown and the window stays open.
            if (SelectCameraList.Count > CloudRadioVM.radioDeviceCount)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("可添加路数已达上限，如需添加新设备，请对旧设备进行删减！");
                return;
            }

            // The live SelectCameraList collection is passed as the event argument, not a copy
            // made here.
            EventMgr.TriggerEvent(EventId.NotifyAddTimedBroadCastDevice, SelectCameraList);
            // The window is found from the page kept by the constructor.
            Window.GetWindow(addRealTimeDevice).Close();
        }

        #region 左侧树调用方法集合

        /// <summary>
        /// 获取我的分组父节点数据
        /// </summary>
        /// <param name="pArgs">将对象参数转为数据修改实体。广播设备列表，左侧树，加载区域设备列表回调</param>
        private void CallBackLoadMyGroupData(object pArgs)
        {
            if (pArgs == null) return;

            // Arguments that are not a group dictionary are ignored.
            Dictionary<string, CloudRadioMyGroupItem> myGroupDataDic = pArgs as Dictionary<string, CloudRadioMyGroupItem>;
            if (myGroupDataDic == null) return;

            // Rebuilds the top-level group nodes on the UI dispatcher, replacing everything in the
            // left tree, including any loaded device children.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取我的分组父结点列表数据回调", delegate ()
            {
                CameraList.Clear();

                foreach (var item in myGroupDataDic.Values)
                {
                    CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.CloudRadioRealTime);
                    CameraList.Add(cameraItemVM);
                }
            });
            // Raised after the UI call is handed over, outside the delegate.
            EventMgr.TriggerEvent(EventId.NotifyRefreshGroupViewControl, true);
        }

        /// <summary>
        /// 获取我的分组设备数据
        /// </summary>
        /// <param name="pArgs">将对象参数转为数据修改实体。广播设备列表，左侧树，加载区域设备列表回调</param>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null) return;

            // The group is matched to its tree node by groupId; SingleOrDefault throws if two
            // top-level nodes share that id.
            CloudRadioMyGroupItem myGroupItem = pArgs as CloudRadioMyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取我的分组设备数据回调", delegate ()
            {
                // 将树结构中，当前地区的父节点查找出来
                CameraItemVM parentCameraItem = CameraList.SingleOrDefault(t => t.id == myGroupItem.groupId);
                // An unknown group only turns the main loading indicator off.
                if (parentCameraItem == null)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // Children are rebuilt from scratch on each callback, so repeated data for a group
                // does not duplicate its device nodes.
                parentCameraItem.Children.Clear();
                parentCameraItem.HasChildren = myGroupItem.hasChildren;

                // 通过设备列表进行遍历，根据实体创建VM集合
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var deviceItem in myGroupItem.myGroupDeviceModelList)
                    {
                        CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatGroupDeviceNode(deviceItem, myGroupItem.groupId, TreeViewArea.CloudRadioRealTime);
                        // New device nodes take the group's current check state, so devices loaded
                        // under an already checked group appear checked.
                        cameraItemVM.IsChecked = parentCameraItem.IsChecked;
                        cameraItemVM.IsCheckBoxEnable = true;
                        parentCameraItem.Children.Add(cameraItemVM);
                    }
                    // The detail event is raised only when the group actually has devices.
                    EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, parentCameraItem);
                }
            });

            // Turns loading off again, also after the missing-group path inside the delegate has
            // done so.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 获取我的分组所有数据
        /// </summary>
        /// <param name="pArgs">将对象参数转为数据修改实体。广播设备列表，左侧树，加载区域设备列表回调</param>
        private void CallBackGetAllMyGroupData(object pArgs)
        {
            if (pArgs == null) return;

            // The argument object is used as the lock, so only calls passing the same dictionary
            // are serialized here.
            lock (pArgs)
            {
                if (pArgs == null) return;

                LoadingVisiable = Visibility.Visible;
                Dictionary<string, CloudRadioMyGroupItem> myGroupDataDic = pArgs as Dictionary<string, CloudRadioMyGroupItem>;
                // More than 50 groups are built one group per dispatcher operation at ContextIdle
                // priority, so the UI can handle other work in between; 50 or fewer are built in a
                // single operation.
                if (myGroupDataDic?.Count() > 50)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空分组列表数据", delegate ()
                    {
                        CameraList.Clear();
                    });

                    foreach (var item in myGroupDataDic.Values)
                    {
                        // Each queued delegate builds one group node and, when it has devices, its
                        // children through CallBackLoadMyGroupDeviceData, which queues its own UI
                        // call.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("加载本地缓存数据到我的分组列表", delegate ()
                        {
                            CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.CloudRadioRealTime);
                            CameraList.Add(cameraItemVM);
                            if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                            {
                                // 创建设备层级结构
                                CallBackLoadMyGroupDeviceData(item);
                            }
                        }, DispatcherPriority.ContextIdle);
                    }
                }
                else
                {
                    // For small data sets the clear and the full rebuild happen inside one
                    // delegate, so no partial tree is visible between them.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载本地缓存数据到我的分组列表", delegate ()
                        {
                            CameraList.Clear();
                            foreach (var item in myGroupDataDic.Values)
                            {
                                CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.CloudRadioRealTime);
                                CameraList.Add(cameraItemVM);
                                if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                                {
                                    // 创建设备层级结构
                                    CallBackLoadMyGroupDeviceData(item);
                                }
                            }
                        });
                }

                // 延时隐藏加载状态
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("加载本地缓存数据到我的分组列表", delegate ()
                {
                    // The indicator is hidden by a delay, not by a signal that the queued node
                    // building above has finished.
                    LoadingVisiable = Visibility.Collapsed;
                }, 1000);
            }
        }

        /// <summary>
        /// 对左侧树的选择添加比较处理
        /// </summary>
        /// <param name="pArgs">将对象参数转为数据修改实体。实时广播添加设备，我的分组列表，左侧树，选中节点或者子节点的节点数据更新回调</param>
        private void CallBackCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null) return;
            // Left-tree check changes are applied on the UI dispatcher; group ids key
            // m_LeftCheckedDic, and each group's list holds its own entry plus entries for its
            // checked devices.
            CheckBoxParas checkBoxPara = (CheckBoxParas)pArgs;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("增加实时广播设备我的分组列表更新checkBox数据回调", delegate ()
            {
                if (checkBoxPara.isCheck)
                {
                    // Checking a group adds its own entry without a duplicate check and then
                    // checks each unchecked child, which can raise further checkbox events for
                    // those children.
                    if (checkBoxPara.treeViewType == (int)ResourceType.Group || checkBoxPara.treeViewType == (int)ResourceType.CameraGroup)
                    {
                        if (!m_LeftCheckedDic.ContainsKey(checkBoxPara.id))
                        {
                            List<CheckBoxParas> entityList = new List<CheckBoxParas>();
                            m_LeftCheckedDic.Add(checkBoxPara.id, entityList);
                        }

                        // A group checked twice therefore holds two entries for its own id until
                        // the uncheck branch removes all of them.
                        m_LeftCheckedDic[checkBoxPara.id].Add(checkBoxPara);

                        CameraItemVM cameraItemVM = CameraList.Where(t => t.id == checkBoxPara.id).FirstOrDefault();

                        if (cameraItemVM != null && cameraItemVM.Children != null && cameraItemVM.Children.Count > 0)
                        {
                            foreach (var item in cameraItemVM.Children)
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
                        // A device check is filed under its parent group id, created on first use,
                        // and ignored if already recorded.
                        string id = checkBoxPara.parendId;
                        if (!m_LeftCheckedDic.ContainsKey(id))
                        {
                            List<CheckBoxParas> entityList = new List<CheckBoxParas>();
                            m_LeftCheckedDic.Add(id, entityList);
                        }

                        if (!m_LeftCheckedDic[id].Contains(checkBoxPara))
                        {
                            m_LeftCheckedDic[id].Add(checkBoxPara);

                            //添加店铺选中
                            CameraItemVM cameraItemVM = CameraList.Where(t => t.id == checkBoxPara.parendId).FirstOrDefault();
                            // A recorded device under an unchecked group marks the group as partly
                            // checked.
                            if (m_LeftCheckedDic[id].Count > 0 && !cameraItemVM.IsChecked)
                            {
                                cameraItemVM.IsChildMultCheck = true;
                            }
                            // When no child is left unchecked the group becomes fully checked:
                            // with 3 children, checking the second leaves the group partly
                            // checked, and checking the third clears that mark and checks the
                            // group.
                            if (cameraItemVM.Children.Where(t => !t.IsChecked).Count() < 1)
                            {
                                if (cameraItemVM.IsChildMultCheck)
                                {
                                    cameraItemVM.IsChildMultCheck = false;
                                }
                                if (!cameraItemVM.IsChecked)
                                {
                                    cameraItemVM.IsChecked = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (checkBoxPara.treeViewType == (int)ResourceType.Group || checkBoxPara.treeViewType == (int)ResourceType.CameraGroup)
                    {
                        // Unchecking a group removes only its own entries, then unchecks every
                        // checked child; device entries go as each child's own uncheck event
                        // arrives.
                        if (m_LeftCheckedDic.ContainsKey(checkBoxPara.id))
                        {
                            if (m_LeftCheckedDic[checkBoxPara.id].Where(t => t.id == checkBoxPara.id).Count() > 0)
                            {
                                m_LeftCheckedDic[checkBoxPara.id].RemoveAll(t => t.id == checkBoxPara.id);
                            }
                        }

                        // Group nodes are looked up among the top-level nodes of CameraList only.
                        CameraItemVM cameraItemVM = CameraList.Where(t => t.id == checkBoxPara.id).FirstOrDefault();
                        if (cameraItemVM != null && cameraItemVM.Children != null && cameraItemVM.Children.Count > 0)
                        {
                            foreach (var item in cameraItemVM.Children)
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
                        // Unchecking a device removes its entry under the parent and drops the key
                        // when the list empties.
                        string parentId = checkBoxPara.parendId;
                        if (m_LeftCheckedDic.ContainsKey(parentId))
                        {
                            if (m_LeftCheckedDic[parentId].Select(t => t.id).ToList().Contains(checkBoxPara.id))
                            {
                                m_LeftCheckedDic[parentId].RemoveAll(t => t.id == checkBoxPara.id);
                                if (m_LeftCheckedDic[parentId].Count == 0)
                                {
                                    m_LeftCheckedDic.Remove(parentId);
                                }

                                // The group's own entry is removed too, since a group with an
                                // unchecked child cannot stay fully checked: with a checked group
                                // of 3 devices (4 entries), unchecking one leaves 3, then 2 after
                                // this step.
                                if (m_LeftCheckedDic.ContainsKey(parentId) && m_LeftCheckedDic[parentId].Where(t => t.id == parentId).Count() > 0)
                                {
                                    m_LeftCheckedDic[parentId].RemoveAll(t => t.id == parentId);
                                }

                                // 设置父级节点选中效果
                                CameraItemVM cameraItemVM = CameraList.Where(t => t.id == checkBoxPara.parendId).FirstOrDefault();
                                // A parent that is not a top-level node ends the update after the
                                // bookkeeping above.
                                if (cameraItemVM == null) return;

                                //去掉店铺选中中间状态
                                if (m_LeftCheckedDic.ContainsKey(parentId) && m_LeftCheckedDic[parentId].Count > 0)
                                {
                                    // Remaining entries keep the group shown as partly checked;
                                    // none left unchecks the group and clears that mark.
                                    cameraItemVM.IsChildMultCheck = true;
                                }
                                else
                                {

                                    if (cameraItemVM.IsChecked)
                                    {
                                        cameraItemVM.IsChecked = false;
                                    }
                                    cameraItemVM.IsChildMultCheck = false;
                                }

                                //去掉区域选中中间状态
                                int childCheckCount = cameraItemVM.Children.Where(t => t.IsChecked).Count();
                                // The group's look is then rechecked against its children: no
                                // checked child unchecks it.
                                if (childCheckCount < 1)
                                {
                                    cameraItemVM.IsChecked = false;
                                }
                                // A group that is still checked while some children are not is
                                // shown as partly checked.
                                if (childCheckCount < cameraItemVM.Children.Count && cameraItemVM.IsChecked)
                                {
                                    cameraItemVM.IsChildMultCheck = true;
                                }
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 实时广播添加设备，将当前租户的实时广播模型（RealTimeBroadcastModel）封装成摄像头树控件命名空间里的摄像头VM类型（CameraItemVM）
        /// </summary>
        /// <param name="realTimeBroadcastModels">当前租户的实时广播模型类</param>
        /// <returns>摄像头树控件命名空间里的摄像头VM类型（CameraItemVM）</returns>
        private CameraItemVM RealTimeModel2CameraItemVM(RealTimeBroadcastModel realTimeBroadcastModels)
        {
            // The device code becomes the node id, which the add and duplicate checks compare; the
            // node is a device leaf with its checkbox disabled.
            CameraItemVM cameraItemVM = new CameraItemVM
            {
                id = realTimeBroadcastModels.DeviceCode,
                DisplayName = realTimeBroadcastModels.DeviceName,
                onlineStatus = realTimeBroadcastModels.DeviceOnlineState == 1,
                IsCheckBoxEnable = false,
                TreeNodeType = (int)ResourceType.Device
            };
            // Uses the unselected device icon that matches the online state, which counts as
            // online only when DeviceOnlineState is 1.
            cameraItemVM.IconSource = DeviceTreeFunction.SetSelectedImg(false, (int)ResourceType.Device, cameraItemVM.onlineStatus, false);
            return cameraItemVM;
        }
        #endregion 左侧树调用方法集合
    }
}
