/*
 * Holds the view model behind the "my groups" tree. Top-level group nodes sit in
 * CameraItemCollection, each with device child nodes, and are rebuilt from data that GroupDataMgr
 * delivers through the EventMgr events registered in Init. Context-menu handlers and the two bound
 * buttons open dialogs or post group edit and delete requests through HttpMgr, and the matching
 * response events clear the tree and ask GroupDataMgr for a fresh load. Checkbox events fill the
 * static m_CheckedDic, which RightBtnExcute reads to pick the devices and groups to delete.
 * MyGroupDownStyle tracks the management mode and empties m_CheckedDic whenever it is set to 0.
 * Tree changes are mostly marshalled to the UI thread through AsyncExecuteUIHelper.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.SaveData;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Views;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.DevicePackage.Vms;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// Relies on CameraItemCollection, SelectItem, MyBase and GatherStateInfo inherited from
    /// ListVMAbstract; none of them are declared in this class.
    /// </summary>
    public class GroupsTreeVM : ListVMAbstract
    {

        /// <summary>
        /// Becomes true only once a delete request has actually been posted. The delete entry
        /// points reset it to false before asking for confirmation, and the response callbacks read
        /// it to decide whether to leave management mode.
        /// </summary>
        private bool m_haveDelData = false;

        //记录勾选节点
        private static Dictionary<string, List<CheckBoxParas>> m_CheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        #region 单例

        public GroupsTreeVM() { }

        private static GroupsTreeVM instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Creates the instance lazily under padlock. Init later overwrites instance with whichever
        /// object ran Init, so callers can get a different object than one created earlier through
        /// this method.
        /// </summary>
        public static GroupsTreeVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new GroupsTreeVM();
                }
                return instance;
            }
        }

        #endregion

        #region Props

        private string _noDataTips = "暂未创建分组";
        public string NoDataTips
        {
            get { return _noDataTips; }
            set
            {
                _noDataTips = value;
                OnPropertyChanged(() => NoDataTips);
            }
        }

        private int _myGroupDownStyle = 0;
        /// <summary>
        /// 0：列表状态 1:全量数据显示分组管理按钮，2：全量数据分组管理状态
        /// </summary>
        public int MyGroupDownStyle
        {
            get { return _myGroupDownStyle; }
            set 
            {
                _myGroupDownStyle = value;

                // Going back to list mode drops every recorded check, so the next management
                // session starts with nothing selected. The clear runs on every assignment of 0,
                // even when the value is already 0.
                if (MyGroupDownStyle == 0) m_CheckedDic.Clear();               

                OnPropertyChanged(() => MyGroupDownStyle);
            }
        }

        private Visibility _noDataAddGroupBtnVisiable;
        public Visibility NoDataAddGroupBtnVisiable
        {
            get { return _noDataAddGroupBtnVisiable; }
            set
            {
                _noDataAddGroupBtnVisiable = value;
                OnPropertyChanged(() => NoDataAddGroupBtnVisiable);
            }
        }

        /// <summary>
        /// For a node of TreeNodeType 3 this resolves to the top-level item whose id equals the
        /// node's parentId. For any other node, or for no selection, it returns SelectItem itself,
        /// which may be null.
        /// </summary>
        public CameraItemVM SelectGroup
        {
            get 
            {
                if (SelectItem?.TreeNodeType != 3)
                {
                    return SelectItem;
                }

                // FirstOrDefault yields null when no top-level item has the parent's id, and
                // callers check for that.
                return CameraItemCollection.FirstOrDefault(p => p.id == SelectItem?.parentId);
            }
        }
        #endregion

        #region 命令绑定

        public CommandBase MiddleBtnClickCmd { get; set; }

        public CommandBase RightBtnClickCmd { get; set; }

        public CommandBase AddGroupCmd { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Wires the three commands and the event handlers before asking GroupDataMgr for data, so
        /// the load result arriving through NotifyMyGroupDataToCtl already finds
        /// CallBackLoadMyGroupData registered. Setting instance makes GetInstance return this
        /// object from now on.
        /// </summary>
        public override void Init()
        {
            instance = this;
            MiddleBtnClickCmd = new CommandBase(MiddleBtnExcute, null);
            RightBtnClickCmd = new CommandBase(RightBtnExcute, null);
            AddGroupCmd = new CommandBase(AddGroupExcute, null);
            AddListener();
            GroupDataMgr.GetAllMyGroupData();
        }
        /// <summary>
        /// Only requests fresh data; the tree itself is rebuilt later by CallBackLoadMyGroupData
        /// when GroupDataMgr raises its event.
        /// </summary>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            GroupDataMgr.RefreshAllMyGroupData();
        }

        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="obj"></param>
        void AddGroupExcute(object obj)
        {
            // Records the user action under its action code, then opens the add dialog modally
            // inside the UI helper's callback.
            TalleViaLogHelper.AddTalleViaLogByAction("020301", "实时视频_我的分组_添加分组");
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组弹窗", () =>
            {
                AddGroupCtrl addGroupCtl = new AddGroupCtrl { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                addGroupCtl.ShowDialog();
            });
        }

        /// <summary>
        /// 创建分组、添加分组
        /// </summary>
        public void AddGroup_Click(object obj, RoutedEventArgs e)
        {
            // Same dialog as AddGroupExcute, but logged under the context-menu action code.
            TalleViaLogHelper.AddTalleViaLogByAction("02030401", "实时视频_我的分组_目录右键_添加分组");

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组弹窗", () =>
            {
                AddGroupCtrl addGroupCtl = new AddGroupCtrl { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                addGroupCtl.ShowDialog();
            });
        }

        /// <summary>
        /// 修改分组
        /// </summary>
        public void UpdateGroup_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("02030402", "实时视频_我的分组_目录右键_更改签名");

            CameraItemVM selectItem = SelectItem;
            if (selectItem == null)
            {
                return;
            }
            // The dialog gets a clone, so the live tree node is never handed to it.
            CameraItemVM selectGroup = selectItem.Clone() as CameraItemVM;
            // For a device node the owning group is found by scanning every group's Children. The
            // loop does not stop at the first hit, so the last group containing the node wins.
            if (selectItem.TreeNodeType == 3)
            {
                foreach (CameraItemVM groupItem in CameraItemCollection)
                {
                    if (groupItem.Children.Contains(selectItem))
                    {
                        selectGroup = groupItem.Clone() as CameraItemVM;
                    }
                }
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组更改分组名称弹窗", () =>
            {
            // The dialog receives only the group's display name and id; the tree is refreshed by
            // the response events rather than by this method.
            UpdateGroupCtrl addGroupCtl = new UpdateGroupCtrl(selectGroup.DisplayName, selectGroup.id) { Width = 520, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen  };
            addGroupCtl.ShowDialog();
            });
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        public void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("02030403", "实时视频_我的分组_目录右键_添加设备");

            // With nothing selected, the user is asked to pick a group first and no dialog opens.
            if (SelectItem == null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组设备限制弹窗", () =>
                {
                    MessageBox_Ext.Show("请选择分组");
                });
                return;
            }
            // Resolves a selected device to its parent group, so adding devices always targets a
            // group id.
            var groupItem = SelectGroup;

            if (groupItem == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组设备弹窗", () =>
            {
                AddGroupDeviceCtrl addGroupCtl = new AddGroupDeviceCtrl(groupItem.id, "");
                addGroupCtl.Width = 810;
                addGroupCtl.Height = 490;
                addGroupCtl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                addGroupCtl.ShowDialog();
            });
        }

        /// <summary>
        /// 删除分组
        /// </summary>
        public void DelGroupData(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("02030404", "实时视频_我的分组_目录右键_删除分组");
            m_haveDelData = false;
            // Only an explicit false cancels. A null result (dialog closed without choosing) falls
            // through and the delete goes ahead.
            bool? result = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？", "删除该分组，将同时删除该分组下的摄像头");
            if (result.HasValue && result == false)
            {
                return;
            }
            var item = SelectGroup;
            if (item == null)
            {
                return;
            }
            // Set before posting so CallBackCheckDataDel knows this response follows a user
            // delete.
            m_haveDelData = true;

            Dictionary<string, string> prm = new Dictionary<string, string>();
            // With a single id the join yields that id unchanged, for example "g1". The server
            // response arrives through the S_DeleteGroup._ID event handled by
            // CallBackCheckDataDel.
            prm.Add("groupIds", string.Join(",", item.id));
            HttpMgr.SendPost(S_DeleteGroup._ID, S_DeleteGroup._URL, prm);
        }

        /// <summary>
        /// Subscribes each handler by event id. The checkbox event is cleared first, which removes
        /// every listener for it, so after this call CallBackCheckBoxUpdate is its only handler.
        /// The CollectionChanged hookup drives the no-data add button.
        /// </summary>
        void AddListener()
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.SendMyGroupUpdateToMyGroup, UpdateMyGroupDevice);
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.AddListener(EventId.NotifyMyGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyWaitLoadingMyGroupData, CallBackWaitLoadingData);
            EventMgr.ClearListener(EventId.NotifyMyGroupDataChekBoxUpdate);
            EventMgr.AddListener(EventId.NotifyMyGroupDataChekBoxUpdate, CallBackCheckBoxUpdate);
            EventMgr.AddListener(EventId.NotifyMyGroupDevicePlaying, CallBackDevicePlayingStatus);
            EventMgr.AddListener(S_GroupUpdateDevice_Pro._ID, OnUpdateMyGroupCallBack);
            EventMgr.AddListener(S_DeleteGroup._ID, CallBackCheckDataDel);
            EventMgr.AddListener(S_EditGroupDevice._ID, CallBackEditGroupDevice);
            EventMgr.AddListener(S_GatherStateInfo._ID, CallBackGatherStateInfo);
            CameraItemCollection.CollectionChanged += CameraItemCollection_CollectionChanged;
        }

        /// <summary>
        /// Detaches the handlers; called from UnloadExcute when the window-closing event fires.
        /// </summary>
        void RemoveListener()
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
            EventMgr.RemoveListener(S_GatherStateInfo._ID, CallBackGatherStateInfo);
        }

        void WindowCloing(object pArgs)
        {
            UnloadExcute(true);
        }

        /// <summary>
        /// Expects an ObservableCollection of changed items. An empty collection is ignored;
        /// otherwise the tree is reloaded and any management mode is left.
        /// </summary>
        void UpdateMyGroupDevice(object pArgs)
        {
            var ps = pArgs as ObservableCollection<CameraItemVM>;
            if (ps.Count < 1)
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
        /// 实时、播放、地图按钮处理
        /// 添加、移除播放设备
        /// </summary>
        /// <param name="obj"></param>
        void CallBackDevicePlayingStatus(object obj)
        {
            // Payload layout: index 0 is "0" to mark a device as playing (anything else marks it
            // stopped), index 1 is the device code, and an optional index 2 names the page that
            // sent it.
            string[] args = obj as string[];
            bool isAdd = args[0] == "0";
            string deviceCode = args[1];

            string currentPage = MyBase?.CurrentPage;
            if (args.Count() > 2)
            {
                currentPage = args[2];
            }

            // Events from a page other than the current one are dropped. Without index 2 the page
            // defaults to the current one and always passes.
            if (currentPage != MyBase?.CurrentPage)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组通知设备是否播放操作回调", () =>
            {

                // Every group is scanned, so a device that belongs to several groups has its
                // IsPlaying updated in each of them.
                foreach (var groupModel in CameraItemCollection)
                {
                    if (groupModel.Children == null || groupModel.Children.Count < 1)
                    {
                        continue;
                    }
                    if (string.IsNullOrWhiteSpace(deviceCode))
                    {
                        continue;
                    }
                    if (groupModel.Children.Where(t => t.id == deviceCode).Count() < 1)
                    {
                        continue;
                    }
                    var deviceModel = groupModel.Children.Where(t => t.id == deviceCode).FirstOrDefault();
                    if (deviceModel == null)
                    {
                        continue;
                    }

                    // Only the listed pages update the flag; on any other page the device node is
                    // left unchanged.
                    switch (MyBase?.CurrentPage)
                    {
                        case "PreViewCtl":
                        case "PlayBackCtl":
                        case "ElectronicMapPage":
                        case "MessagesCenterCtrl":
                            {
                                deviceModel.IsPlaying = isAdd;
                            }
                            break;
                        case "TvWallCtrl":
                            {
                                // On the TV wall a stop is ignored while any live block grid still
                                // shows the same device uid. The return leaves the whole callback,
                                // so no other group's copy of the device is changed either.
                                if (!isAdd)
                                {
                                    //电视墙中播放中，临时下级的错误后右键播放会导致播放按钮状态改变，需删除相同设备的播放
                                    var blockDevice = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids()
                                        .Where(ob => ob.UserInfo?.uid == deviceCode).Any();
                                    if (blockDevice)
                                    {
                                        return;
                                    }

                                    deviceModel.IsPlaying = isAdd;
                                }
                                else
                                {
                                    deviceModel.IsPlaying = isAdd;
                                }
                            }
                            break;
                     }
                }
            });
        }


        /// <summary>
        /// Replaces a group's children with a single loading placeholder while its devices are
        /// fetched. The payload is the group id; unknown ids and null are ignored.
        /// </summary>
        void CallBackWaitLoadingData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            var groupId = pArgs.ToString();
            // SingleOrDefault throws if two top-level groups share the id, so group ids must be
            // unique in the collection.
            var groupItem = CameraItemCollection.SingleOrDefault(t => t.id == groupId);

            if (groupItem == null)
            {
                return;
            }
            groupItem.Children.Clear();

            OrganizationDeviceItem item = new OrganizationDeviceItem()
            {
                id = groupId,
                treeNodeLevel = 1,
                treeType = "4"
            };

            // The placeholder comes from TreeDataManager built from the fields above and is later
            // removed when CallBackLoadMyGroupDeviceData clears the group's children.
            var cameraItem = TreeDataManager.Instance().CreatIsLoadingNode(item);
            groupItem.Children.Add(cameraItem);
        }

       
        /// <summary>
        /// 节点通知选传勾选状况回调
        /// </summary>
        /// <param name="pArgs"></param>
        void CallBackCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // A direct cast, so a payload of any other type throws instead of being ignored.
            var input = (CheckBoxParas)pArgs;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组通知更新勾选框状态", () =>
            {
                if (input.isCheck) //true
                {
                    // Group-level checks (treeViewType 1 or 2) are stored under the group's own
                    // id. Device checks are stored under their parent group's id in the branch
                    // below.
                    if (input.treeViewType == 1 || input.treeViewType == 2)
                    {
                        if (!m_CheckedDic.ContainsKey(input.id))
                        {
                            m_CheckedDic.Add(input.id, new List<CheckBoxParas>());
                        }
                        // There is no duplicate check here, so checking the same group twice
                        // appends two entries. The uncheck path removes every entry with that id.
                        m_CheckedDic[input.id].Add(input);
                        //处理上级列表的子集勾选状态
                        var parendItem = CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                        if (parendItem != null && parendItem.Children != null && parendItem.Children.Count > 0)
                        {
                            // Checking a group ticks all of its children that are not yet ticked.
                            foreach (var item in parendItem.Children)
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
                        //group id
                        var groupId = input.parendId;
                        // Device entries are keyed by parendId, so one list holds a group's own
                        // entry together with its checked devices.
                        if (!m_CheckedDic.ContainsKey(groupId))
                        {
                            m_CheckedDic.Add(groupId, new List<CheckBoxParas>());
                        }
                        // An entry already contained in the list is skipped, so repeated events
                        // for one device change nothing.
                        if (!m_CheckedDic[groupId].Contains(input))
                        {
                            m_CheckedDic[groupId].Add(input);
                            var parentModel = CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                            //处理分组时处于部分勾选状态
                            if (m_CheckedDic[groupId].Count > 0 && !parentModel.IsChecked)
                            {
                                // A first checked device in an unticked group marks the group as
                                // partially checked.
                                parentModel.IsChildMultCheck = true;
                            }
                            //处理勾选众多设备项后分组自动调整勾选状态
                            if (parentModel.Children.Where(t => t.IsChecked == false).Count() < 1)
                            {
                                // When no child remains unticked the group switches from partial
                                // to fully checked. Example: a group with 3 devices, after the
                                // third device check the count of unticked children is 0, so
                                // IsChildMultCheck becomes false and IsChecked true.
                                if (parentModel.IsChildMultCheck)
                                {
                                    parentModel.IsChildMultCheck = false;
                                }
                                if (!parentModel.IsChecked)
                                {
                                    parentModel.IsChecked = true;
                                }
                            }
                        }
                    }

                    //选择设备可进行分组管理
                    if (MyGroupDownStyle == 1)
                    {
                        //有设备选中
                        if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() > 0)
                        {
                            // Mode 1 advances to 2 as soon as any key holds at least one entry,
                            // which enables the delete action in RightBtnExcute.
                            MyGroupDownStyle++;
                        }
                    }
                }
                else
                {
                    //group or Sonoptic CheckTree 取消勾选
                    if (input.treeViewType == 1 || input.treeViewType == 2)
                    {
                        // Unticking a group removes only the group's own entries from its list;
                        // device entries under the same key stay.
                        if (m_CheckedDic.ContainsKey(input.id))
                        {
                            //只移除group项
                            if (m_CheckedDic[input.id].Where(t => t.id == input.id).Count() > 0)
                            {
                                m_CheckedDic[input.id].RemoveAll(t => t.id == input.id);
                            }                                
                        }
                        //处理下级树的子集勾选状态
                        var parendItem = CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                        if (parendItem != null && parendItem.Children != null && parendItem.Children.Count > 0)
                        {
                            // Unticking a group also unticks all of its children.
                            foreach (var item in parendItem.Children)
                            {
                                if (item.IsChecked)
                                {
                                    item.IsChecked = false;
                                }
                            }
                        }

                    }
                    //DevTree CheckBox 取消勾选
                    else
                    {
                        //childen id 
                        var parentId = input.parendId;

                        // Example: the list for "G" is [G, d1, d2] and d1 is unticked. The d1
                        // entries are removed, leaving [G, d2]; the group entry is then removed,
                        // leaving [d2]; because one entry remains, the group is shown as partially
                        // checked.
                        if (m_CheckedDic.ContainsKey(parentId))
                        {
                            if (m_CheckedDic[parentId].Select(t => t.id).ToList().Contains(input.id))
                            {
                                m_CheckedDic[parentId].RemoveAll(t => t.id == input.id);

                                // An emptied list is removed with its key, so the ContainsKey
                                // checks below tell whether anything under the group is still
                                // checked.
                                if (m_CheckedDic[parentId].Count == 0)
                                {
                                    m_CheckedDic.Remove(parentId);
                                }

                                //移除group项
                                if (m_CheckedDic.ContainsKey(parentId) && m_CheckedDic[parentId].Where(t => t.id == parentId).Count() > 0)
                                {
                                    // Unticking any device also drops the group's own entry, so
                                    // the group is no longer queued for deletion.
                                    m_CheckedDic[parentId].RemoveAll(t => t.id == parentId);
                                }

                                var parentModel = CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                                if (parentModel == null)
                                {
                                    return;
                                }
                                //parent有勾选设备项(部分选中)
                                if (m_CheckedDic.ContainsKey(parentId) && m_CheckedDic[parentId].Count > 0)
                                {
                                    parentModel.IsChildMultCheck = true;
                                }
                                else
                                {
                                    if (parentModel.IsChecked)
                                    {
                                        parentModel.IsChecked = false;
                                    }

                                    parentModel.IsChildMultCheck = false;
                                }

                                // The visible children are counted again: with none ticked the
                                // group is unticked, and with some but not all ticked a checked
                                // group is shown as partial.
                                var checkCount = parentModel.Children.Where(t => t.IsChecked == true).Count();
                                //无勾选项时父级设备取消勾选
                                if (checkCount < 1)
                                {
                                    parentModel.IsChecked = false;
                                }
                                else if (checkCount < parentModel.Children.Count)
                                {
                                    if (parentModel.IsChecked)
                                    {
                                        parentModel.IsChildMultCheck = true;
                                    }
                                }
                            }
                        }
                    }

                    //实时播放可取消全量数据下载状态
                    if (MyBase?.CurrentPage == "PreViewCtl" && MyGroupDownStyle == 2)
                    {
                        //无设备选中
                        if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() < 1)
                        {
                            // Only on the PreViewCtl page, mode 2 falls back to 1 once no key
                            // holds any entry.
                            MyGroupDownStyle--;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Handles the delete-group response. A non-zero code shows the server message and logs it,
        /// but the reload below still runs whenever m_haveDelData was set.
        /// </summary>
        void CallBackCheckDataDel(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            var result = pArgs as S_DeleteGroup;
            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
                LogHelper.WriteLog("删除分组出错", LogType.Error);
            }
            if (m_haveDelData)
            {
                // Setting 0 also empties m_CheckedDic before the tree is cleared and reloaded.
                MyGroupDownStyle = 0;
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组清空分组列表节点数据", () =>
                {
                    CameraItemCollection.Clear();
                });
                GroupDataMgr.RefreshAllMyGroupData();

                // This count is read right after the clear is queued on the UI thread, so its
                // value depends on whether that clear has already run.
                if (CameraItemCollection.Count < 1)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Handles the group-device update response. A failure shows the server message and stops;
        /// success clears the tree and reloads it.
        /// </summary>
        void OnUpdateMyGroupCallBack(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null", LogType.Error);

                return;
            }
            var result = pArg as S_GroupUpdateDevice_Pro;

            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null", LogType.Error);

                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组清空分组列表节点数据", () =>
            {
                CameraItemCollection.Clear();
            });

            GroupDataMgr.RefreshAllMyGroupData();
            // Leaves management mode only after a delete was posted, and resets the flag so a
            // later response does not repeat it.
            if (m_haveDelData)
            {
                MyGroupDownStyle = 0;
                m_haveDelData = false;
            }

        }
        /// <summary>
        /// 分组数据更新时触发
        /// </summary>
        /// <param name="pArgs"></param>
        void CallBackLoadMyGroupData(object pArgs)
        {
            // These two events fire before the null check, so even an empty load ends the loading
            // state and re-enables group management.
            EventMgr.TriggerEvent(EventId.NotifyGroupManage, true);
            EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);

            if (pArgs == null)
            {
                return;
            }
            // The payload is a dictionary of groups, and one top-level node is created per value
            // in the dictionary's enumeration order.
            var getAllMyGroupDataDic = pArgs as Dictionary<string, MyGroupItem>;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("我的分组加载分组节点数据列表", () =>
            {
                CameraItemCollection.Clear();

                foreach (var nodeItem in getAllMyGroupDataDic.Values)
                {
                    var item = TreeDataManager.Instance().CreatGroupRegionNode(nodeItem, TreeViewArea.MainWindowRight);
                    CameraItemCollection.Add(item);
                }
                // Every reload returns to list mode, which empties m_CheckedDic.
                MyGroupDownStyle = 0;

                //全部加载完了之后
                if (CameraItemCollection.Count < 1 && NoDataAddGroupBtnVisiable != Visibility.Visible)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// Fills one group's device children from a MyGroupItem payload, using the group id in the
        /// payload to find the node.
        /// </summary>
        void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            MyGroupItem fsItem = pArgs as MyGroupItem;

            // SingleOrDefault throws on duplicate group ids and returns null for an unknown id,
            // which ends the method.
            CameraItemVM pItem = CameraItemCollection.SingleOrDefault(t => t.id == fsItem.groupId);

            if (pItem == null)
            {
                return;
            }
            pItem.HasChildren = fsItem.hasChildren;

            // Old children are cleared on the UI thread before any new device node is queued.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组清空分组设备节点数据列表", () =>
            {
                pItem.Children.Clear();
            });

            if (fsItem.myGroupDeviceModelList != null && fsItem.myGroupDeviceModelList.Count > 0)
            {
                var treeArea = TreeViewArea.MainWindowRight;
                List<CameraItemVM> GbCameraList = new List<CameraItemVM>();
                List<CameraItemVM> NoGbCameraList = new List<CameraItemVM>();
                string GbDeviceCodeList = string.Empty;
                string NoDeviceCodeList = string.Empty;

                // The AI package service is initialised with the caller name and used after all
                // nodes exist to fetch package data for aiIConList.
                AiPackageService apAiPackageService = new AiPackageService();
                apAiPackageService.Init("CallBackLoadMyGroupDeviceData");
                List<CameraItemVM> aiIConList = new List<CameraItemVM>();
                foreach (var deviceItem in fsItem.myGroupDeviceModelList)
                {
                    var isPlaying = false;
                    // The playing flag comes from saved play state: a set of devices on TvWallCtrl
                    // and PreViewCtl, the single playback device on PlayBackCtl, and false on any
                    // other page.
                    switch (MyBase?.CurrentPage)
                    {
                        case "TvWallCtrl":
                        case "PreViewCtl":
                            isPlaying = SaveDataPlayDevice.Contains(deviceItem.deviceCode);
                            break;
                        case "PlayBackCtl":
                            isPlaying = deviceItem.deviceCode == SaveDataPlayDevice.g_playBackDevice;
                            break;
                    }

                    // Above 100 devices each node is queued at ContextIdle priority so the UI
                    // keeps responding while they are added. Up to 100 devices each node is added
                    // through the synchronous invoke.
                    if (fsItem.myGroupDeviceModelList.Count > 100)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("我的分组异步加载分组设备节点数据列表", () =>
                        {
                            var item = TreeDataManager.Instance().CreatGroupDeviceNode(deviceItem, fsItem.groupId, isPlaying, false);
                            // Devices whose deviceSource is 6, 7, 8 or 20 go to GbCameraList and
                            // all others to NoGbCameraList; both lists are passed to
                            // GatherStateInfo.
                            if (item.deviceSource == 6 || item.deviceSource == 7 || item.deviceSource == 8|| item.deviceSource == 20)
                            {
                                GbCameraList.Add(item);
                                GbDeviceCodeList += item.id + ",";
                            }
                            else
                            {
                                NoGbCameraList.Add(item);
                                NoDeviceCodeList += item.id + ",";

                            }
                            item.treeViewArea = treeArea;
                            aiIConList.Add(item);
                            pItem.Children.Add(item);
                            // The dispatcher runs callbacks of equal priority in queue order, so
                            // when the last device's callback runs every node has been built and
                            // the state query covers the whole group. The "GroupData" tag is what
                            // CallBackGatherStateInfo filters on.
                            if (deviceItem == fsItem.myGroupDeviceModelList.Last())
                            {
                                GatherStateInfo(GbCameraList, NoGbCameraList, "GroupData");
                            }

                        }, DispatcherPriority.ContextIdle);
                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组同步加载分组设备节点数据列表", () =>
                        {
                            var item = TreeDataManager.Instance().CreatGroupDeviceNode(deviceItem, fsItem.groupId, isPlaying, false);
                            pItem.Children.Add(item);
                            if (item.deviceSource == 6 || item.deviceSource == 7 || item.deviceSource == 8|| item.deviceSource == 20)
                            {
                                GbCameraList.Add(item);
                                GbDeviceCodeList += item.id + ",";
                            }
                            else
                            {
                                NoGbCameraList.Add(item);
                                NoDeviceCodeList += item.id + ",";
                            }
                            item.treeViewArea = treeArea;
                            aiIConList.Add(item);
                            if (deviceItem == fsItem.myGroupDeviceModelList.Last())
                            {
                                GatherStateInfo(GbCameraList, NoGbCameraList, "GroupData");
                            }
                        });
                    }
                }

                // Polls every 20 ms on a worker thread. The wait ends when aiIConList holds every
                // device, or when a poll finds exactly 100 items; the package request is then made
                // for the items collected so far.
                Task.Run(() =>
                {
                    while (aiIConList.Count != fsItem.myGroupDeviceModelList.Count)
                    {
                        if (aiIConList.Count == 100)
                        {
                            break;
                        }
                        Thread.Sleep(20);
                    }
                    apAiPackageService.GetPackageByDeviceCodeAsync(aiIConList);
                });

            }
            else if (fsItem.myGroupDeviceModelList == null)
            {
                // With a null or empty device list the group is left with no children and only a
                // log entry is written.
                LogHelper.WriteLog(" myGroupItem.myGroupDeviceModelList is null ", LogType.Error);
            }
            else
            {
                LogHelper.WriteLog(" myGroupItem.myGroupDeviceModelList Count is 0 ", LogType.Error);
            }

            // Management mode is left when this group's checkbox is not enabled, which keeps the
            // mode consistent with the reloaded nodes.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组管理按钮控制显示", () =>
            {
                if (MyGroupDownStyle != 0 && !pItem.IsCheckBoxEnable)
                {
                    MyGroupDownStyle = 0;
                }
            });
        }

        /// <summary>
        /// Returns true when 50 or more groups exist, counted from GroupDataMgr's cached group
        /// list.
        /// </summary>
        bool CheckGroupCountLimit()
        {
            if (GroupDataMgr.GetAllMyGroupDataList().Keys.Count >= 50)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on window close through WindowCloing; the argument is ignored.
        /// </summary>
        void UnloadExcute(object obj)
        {
            RemoveListener();
        }

        /// <summary>
        /// Add and Remove actions toggle the no-data add button. Clear raises a Reset action, which
        /// neither branch handles, so the load and button code set the visibility themselves after
        /// a rebuild.
        /// </summary>
        private void CameraItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && NoDataAddGroupBtnVisiable == Visibility.Visible)
            {
                NoDataAddGroupBtnVisiable = Visibility.Collapsed;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && NoDataAddGroupBtnVisiable == Visibility.Collapsed && CameraItemCollection.Count < 1)
            {
                NoDataAddGroupBtnVisiable = Visibility.Visible;
            }
        }

        #endregion

        #region 动作处理
        //中间按钮操作
        void MiddleBtnExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("020302", "实时视频_我的分组_分组管理");
            //获取全量数据
            if (MyGroupDownStyle == 0)
            {
                MyGroupDownStyle++;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, true);
                EventMgr.TriggerEvent(EventId.NotifyGroupManage, false);
            }
            else if (MyGroupDownStyle == 1)
            {
                // Mode 1 goes back to 0: checkboxes are hidden, partial marks are cleared, and the
                // no-data button returns if the tree is empty.
                MyGroupDownStyle--;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
                DeviceTreeFunction.SetGroupIsMult(CameraItemCollection, false);
                if (CameraItemCollection.Count < 1 && NoDataAddGroupBtnVisiable != Visibility.Visible)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }

                EventMgr.TriggerEvent(EventId.NotifyGroupManage, true);
            }

            //全量分组管理时 取消
            else if (MyGroupDownStyle == 2)
            {
                // Mode 2 cancels management: besides hiding the checkboxes it unticks every node.
                // Setting 0 already emptied m_CheckedDic.
                MyGroupDownStyle = 0;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
                DeviceTreeFunction.SetDeviceTreeCheckBoxCheck(CameraItemCollection, false);
                DeviceTreeFunction.SetGroupIsMult(CameraItemCollection, false);
                EventMgr.TriggerEvent(EventId.NotifyGroupManage, true);
            }
        }

        /// <summary>
        /// 完成/删除分组操作
        /// </summary>
        /// <param name="obj"></param>
        void RightBtnExcute(object obj)
        {
            //刷新全量数据
            if (MyGroupDownStyle == 0)
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
                GroupDataMgr.RefreshAllMyGroupData();
            }
            //删除当前选中        
            else if (MyGroupDownStyle == 2)
            {
                m_haveDelData = false;
                bool? result = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？");
                if (result.HasValue && result == false)
                {
                    return;
                }
                //检测选中的删除的设备和分组

                foreach (var groupId in m_CheckedDic.Keys)
                {
                    var deviceItem = m_CheckedDic[groupId].Where(t => t.treeViewType == 3);
                    if (deviceItem != null && deviceItem.Count() > 0)
                    {                        
                        Dictionary<string, string> prm = new Dictionary<string, string>();
                        prm.Add("groupId", groupId);
                        prm.Add("addDeviceCode", "");
                        prm.Add("deleDeviceCode", string.Join(",", deviceItem.Select(t => t.id).ToList()));
                        HttpMgr.SendPost(S_EditGroupDevice._ID, S_EditGroupDevice._URL, prm);
                    }
                }

                List<string> groupList = new List<string>();
                // Second pass: a key whose list still holds a non-device entry adds that entry's
                // id to the group delete list. Example: {"G1": [G1, d1], "G2": [d2]} posts one
                // edit for G1 removing d1, one edit for G2 removing d2, and one delete with
                // groupIds "G1".
                foreach (var groupId in m_CheckedDic.Keys)
                {
                    if (m_CheckedDic[groupId].Where(t => t.treeViewType != 3).Count() >= 1)
                    {
                        var groupItem = m_CheckedDic[groupId].Where(t => t.treeViewType != 3).FirstOrDefault();

                        //选中了对应的group项，可以删除
                        groupList.Add(groupItem.id);
                    }
                }

                if (groupList != null && groupList.Count > 0)
                {
                    // The flag is only set when at least one group is deleted, so device-only
                    // removals do not reset the mode through CallBackCheckDataDel.
                    m_haveDelData = true;

                    Dictionary<string, string> prm = new Dictionary<string, string>();
                    prm.Add("groupIds", string.Join(",", groupList));
                    HttpMgr.SendPost(S_DeleteGroup._ID, S_DeleteGroup._URL, prm);
                }
            }
        }

        /// <summary>
        /// Handles each edit-group-device response. A null or wrong-typed payload is ignored and a
        /// failure shows the server message.
        /// </summary>
        void CallBackEditGroupDevice(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("CallBackEditGroupDevice 返回参数为null", LogType.Error);

                return;
            }           
            var result = pArg as S_EditGroupDevice;
            if (result == null)
            {
                return;
            }
            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
                return;
            }
            // Dispatcher.Invoke waits until the tree is cleared before the reload is requested.
            Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemCollection.Clear();
            });

            GroupDataMgr.RefreshAllMyGroupData();
            // Reads the same flag as the delete response, so whichever handler runs first leaves
            // management mode.
            if (m_haveDelData)
            {
                MyGroupDownStyle = 0;
                m_haveDelData = false;
            }
        }

        /// <summary>
        /// Static handler for the device state response. The payload must be an object array of
        /// exactly 3 items: the response, the CameraItemVM list it was requested for, and a tag
        /// string. Responses tagged for other callers are skipped.
        /// </summary>
        static void CallBackGatherStateInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            var arrayParams = pArg as object[];
            if (arrayParams == null)
            {
                return;
            }
            if (arrayParams.Length != 3)
            {
                return;
            }
            var callBackType = arrayParams[2] as string;
            if (callBackType != "GroupData")
            {
                return;
            }
            var fsItem = arrayParams[0] as S_GatherStateInfo;
            if (fsItem.data == null)
            {
                return;
            }
            var cItemList = arrayParams[1] as List<CameraItemVM>;
            if (fsItem.data == null)
            {
                return;
            }
            // Each returned entry is applied in its own Background-priority callback, matched to a
            // node by deviceCode; codes not found in the list are skipped.
            foreach (var item in fsItem.data)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("", () =>
                {
                    var copyItem = cItemList.FirstOrDefault(p => p.id == item.deviceCode);

                    if (copyItem != null)
                    {
                        // Badges are Visible only when the value is exactly 1. A null
                        // isRelatedIot, a missing nvr and any other number give Collapsed, and the
                        // speaker badge also needs both ability and status at 1.
                        copyItem.IsRelatedIot = item.isRelatedIot == null ? Visibility.Collapsed : item.isRelatedIot == 1 ? Visibility.Visible : Visibility.Collapsed;
                        copyItem.IsGbNvr = item.nvr?.gb == 1 ? Visibility.Visible : Visibility.Collapsed;
                        copyItem.IsSOS = item.alertSosAbility == 1 ? Visibility.Visible : Visibility.Collapsed;
                        copyItem.HasYinZhu = (item.externalSpeaker != null && item.externalSpeaker.externalSpeakerAbility == 1 && item.externalSpeaker.externalSpeakerStatus == 1) ? Visibility.Visible : Visibility.Collapsed;

                        //添加树类型，和绑定ai标识
                        if (!string.IsNullOrWhiteSpace(item.treeType))
                        {
                            // Only the first comma-separated part is kept, so "a,b" becomes "a";
                            // an empty or blank treeType leaves the node's value unchanged.
                            copyItem.treeType = item.treeType.Contains(",") ? item.treeType.Split(new char[] { ',' })[0] : item.treeType;
                        }

                        copyItem.aiBindType = item.aiBindType;
                        if (item.bindVideoGather != null)
                        {
                            // When a bound video gather exists, a new PackageListData replaces the
                            // node's package data and is filled from its counts, dates and name.
                            copyItem.bindVideoGatherType = item.bindVideoGather?.videoGatherType.ToString() ?? "";
                            copyItem.packageData = new PackageListData();
                            copyItem.packageData.AccessNumber = item.bindVideoGather?.accNum;
                            copyItem.packageData.ProductAccessNumber = item.bindVideoGather?.subAccNum;
                            copyItem.packageData.AvailableNumber = item.bindVideoGather?.noCount;
                            copyItem.packageData.OpeningNumber = item.bindVideoGather?.openCount;
                            copyItem.packageData.OpeningDate = item.bindVideoGather?.startTime;
                            copyItem.packageData.PackageName = item.bindVideoGather?.packageName;
                            copyItem.packageData.PackageType = item.bindVideoGather?.videoGatherType.ToString() ?? "";
                            copyItem.packageData.EndingDate = item.bindVideoGather?.endTime;                           
                        }
                    }

                }, DispatcherPriority.Background);
            }
        }

        #endregion
    }
}
