/*
 * Keeps the group-call tree of groups and their devices up to date and runs its manage, add,
 * rename and delete actions. Init builds the two button commands, registers EventMgr listeners and
 * asks GroupDataMgr for all groups. The group data and the HTTP responses then come back as
 * events, and the handlers rebuild CameraItemCollection on the UI thread. Manage mode is a small
 * state machine in MyGroupDownStyle, driven by the two buttons and by checkbox events. Check marks
 * are recorded in the static m_CheckedDic, which every instance shares and which is cleared
 * whenever the mode returns to 0. Delete requests go out through HttpMgr.SendPost, and their
 * replies arrive as events keyed by the same protocol _ID.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using HandyControl.Controls;
using Newtonsoft.Json;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using IModelDataHandle;
using IModelDataHandle.ResponseModel;
using DrareTra.Helpers;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.AlroRen;
using CyveNo.Controls;
using CyveNo.Views;
using CyveNo.Views.CascadeTreeView;
using CyveNo.Views.CascadeTreeView.Vms;
using Application = System.Windows.Application;
using CyveNo;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// MyGroupDownStyle works as a state machine. 0 is normal viewing. 1 is manage mode with
    /// checkboxes and nothing checked. 2 is manage mode with at least one recorded check. The left
    /// button moves 0 to 1 and deletes in state 2. The right button returns from 1 or 2 to 0.
    /// Checkbox events move the state between 1 and 2.
    /// </summary>
    public class GroupsCallTreeVM : ListVMAbstract
    {
        #region 静态

        // string :ID   List<CheckBoxParas> 选中的父节点
        private static Dictionary<string, List<CheckBoxParas>> m_CheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        #endregion 静态

        #region 窗体

        /// <summary>
        /// 群呼分组管理按钮权限
        /// </summary>
        private Visibility _groupManagerBtnVisiable = Visibility.Visible;

        /// <summary>
        /// 群呼分组管理按钮权限
        /// </summary>
        public CommandBase GroupManagerBtnClickCmd { get; set; }

        /// <summary>
        /// 群呼分组管理按钮权限
        /// </summary>
        public Visibility GroupManagerBtnVisiable
        {
            get => _groupManagerBtnVisiable;
            set
            {
                _groupManagerBtnVisiable = value;
                this.OnPropertyChanged(() => GroupManagerBtnVisiable);
            }
        }

        #endregion 窗体

        #region 从电子地图界面跳过来时需要赋值的属性

        /// <summary>
        /// Set to true just before a delete-group post is sent, and reset at the start of each
        /// delete action. OnUpdateMyGroupCallBack reads it to also leave manage mode when a
        /// device-update reply arrives after a group deletion.
        /// </summary>
        private bool m_haveDelData = false;
        private int _myGroupDownStyle = 0;

        /// <summary>
        /// Setting the value to 0 has a side effect: it clears the static check record, so every
        /// path back to normal mode forgets all checks, including those of other instances.
        /// </summary>
        public int MyGroupDownStyle
        {
            get => _myGroupDownStyle;

            set
            {
                _myGroupDownStyle = value;

                if (this.MyGroupDownStyle == 0)
                {
                    m_CheckedDic.Clear();
                }

                OnPropertyChanged(() => this.MyGroupDownStyle);
            }
        }

        /// <summary>
        /// 群呼取消管理 添加分组按钮
        /// </summary>
        private Visibility _addGroupBtnVisiable = Visibility.Collapsed;

        /// <summary>
        /// 群呼取消管理 添加分组按钮
        /// </summary>
        public Visibility AddGroupBtnVisiable
        {
            get => _addGroupBtnVisiable;
            set
            {
                _addGroupBtnVisiable = value;
                // Showing the manage-mode add button on an empty list hides the empty-state add
                // button and raises NotifyGroupCallDataIsNone with false. Collapsing it here does
                // not bring that button back; RightBtnExcute and the collection handler do that.
                if (value == Visibility.Visible && this.CameraItemCollection.Count < 1)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                    EventMgr.TriggerEvent(EventId.NotifyGroupCallDataIsNone, false);
                }

                OnPropertyChanged(() => AddGroupBtnVisiable);
            }
        }

        /// <summary>
        /// 暂无数据添加分组
        /// </summary>
        private Visibility _noDataAddGroupBtnVisiable = Visibility.Collapsed;

        /// <summary>
        /// 暂无数据添加分组
        /// </summary>
        public Visibility NoDataAddGroupBtnVisiable
        {
            get => _noDataAddGroupBtnVisiable;
            set
            {
                _noDataAddGroupBtnVisiable = value;
                OnPropertyChanged(() => NoDataAddGroupBtnVisiable);
            }
        }

        /// <summary>
        /// Returns the group that owns the selection. A type-3 node is resolved to the top-level
        /// item whose id equals its parentId, and any other selection is returned as it is. The
        /// result is null when nothing is selected or when no top-level item has that id.
        /// </summary>
        public CameraItemVM SelectGroup
        {
            get
            {
                if (SelectItem?.TreeNodeType == 3)
                {
                    return this.CameraItemCollection.FirstOrDefault(p => p.id == SelectItem?.parentId);
                }

                return this.SelectItem;
            }
        }

        /// <summary>
        /// 左边按钮
        /// </summary>
        public CommandBase LeftBtnClickCmd { get; set; }

        /// <summary>
        /// 右边按钮
        /// </summary>
        public CommandBase RightBtnClickCmd { get; set; }

        #endregion 从电子地图界面跳过来时需要赋值的属性

        /// <summary>
        /// Listeners are registered before the group request is made, so that the notifications it
        /// produces (NotifyGetAllMyGroupData, NotifyMyGroupDataToCtl) can reach this view model.
        /// </summary>
        public override void Init()
        {
            this.LeftBtnClickCmd = new CommandBase(this.LeftBtnExcute);
            this.RightBtnClickCmd = new CommandBase(this.RightBtnExcute);
            this.AddListener();
            //获取群呼分组列表
            GroupDataMgr.GetAllMyGroupData();
        }

        #region <按钮方法>

        /// <summary>
        /// 刷新群呼分组数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // Returns nothing directly; the reloaded groups arrive through the same listeners that
            // Init registered.
            GroupDataMgr.RefreshAllMyGroupData();
        }

        /// <summary>
        /// 这是左按钮与管理 与取消管理
        /// </summary>
        /// <param name="obj"></param>

        private void LeftBtnExcute(object obj)
        {
            // 管理 群呼分组列表项出现Checkbox
            if (this.MyGroupDownStyle == 0)
            {
                // The two ifs are separate, but going from 0 to 1 cannot enter the delete branch
                // in the same call, because that branch needs state 2. In state 1 the left button
                // does nothing.
                this.MyGroupDownStyle++;
                this.AddGroupBtnVisiable = Visibility.Visible;
                this.GroupManagerBtnVisiable = Visibility.Collapsed;

                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(this.CameraItemCollection, true);
            }
            // 删除 群呼分组列表项删除
            if (this.MyGroupDownStyle == 2)
            {
                // The confirm result is a nullable bool. Only an explicit false cancels, so a null
                // result goes on with the deletion.
                m_haveDelData = false;
                var confirmed = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？");
                if (confirmed != null && confirmed == false)
                {
                    return;
                }
                // 分组删除
                foreach (var key in m_CheckedDic.Keys)
                {
                    // Each checked group gets one update-device post that removes its checked
                    // type-3 entries, joined with commas, and adds nothing. For example, group g1
                    // with d1 and d2 checked sends deleDeviceCode "d1,d2". A group with no checked
                    // devices still gets a post, with an empty deleDeviceCode.
                    var groupId = key;
                    var deviceGroup = m_CheckedDic[key].Where(t => t.treeViewType == 3);
                    var groupInput = new Dictionary<string, string>
                                               {
                                                   { "addDeviceCode", string.Empty },
                                                   { "groupId", groupId },
                                                   {
                                                       "deleDeviceCode",
                                                       string.Join(",", deviceGroup.Select(t => t.id).ToList())
                                                   }
                                               };
                    // 执行删除设备接口
                    HttpMgr.SendPost(S_GroupUpdateDevice_Pro._ID, S_GroupUpdateDevice_Pro._URL, groupInput);
                }

                // Groups whose own node was checked are collected for deletion. Group nodes are
                // stored under their own id, so the first non-type-3 entry's id equals the key.
                // For example, checked groups g1 and g2 send groupId "g1,g2".
                List<string> delGroupId = new List<string>();

                foreach (var item in m_CheckedDic)
                {
                    if (item.Value.Where(t => t.treeViewType != 3).Count() >= 1)
                    {
                        CheckBoxParas fristmodel = item.Value.FirstOrDefault(t => t.treeViewType != 3);
                        delGroupId.Add(fristmodel.id);
                    }
                }

                if (delGroupId != null && delGroupId.Count > 0)
                {
                    var input = new Dictionary<string, string>
                                    {
                                        { "groupId", string.Join(",", delGroupId) }
                                    };

                    // The flag is raised only when a group deletion is actually sent. Device-only
                    // removals leave it false, so their update reply refreshes the list without
                    // this extra reset.
                    m_haveDelData = true;
                    HttpMgr.SendPost(S_DelNewGroup_Pro._ID, S_DelNewGroup_Pro._URL, input);
                }
            }
        }

        /// <summary>
        /// 这是右按钮 完成与取消管理
        /// </summary>
        /// <param name="obj"></param>
        private void RightBtnExcute(object obj)
        {
            // State 1 means manage mode with nothing checked, so this acts as "done". Setting the
            // state to 0 clears the check record through the setter. The checkbox helper is called
            // without the true flag that LeftBtnExcute passes when it enables checkboxes.
            if (this.MyGroupDownStyle == 1)
            {
                this.MyGroupDownStyle--;
                this.AddGroupBtnVisiable = Visibility.Collapsed;
                this.GroupManagerBtnVisiable = Visibility.Visible;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(this.CameraItemCollection);
                DeviceTreeFunction.SetGroupIsMult(this.CameraItemCollection);
                // 完成时，没有项时出现底部按钮
                if (this.CameraItemCollection.Count < 1 && NoDataAddGroupBtnVisiable != Visibility.Visible)
                {
                    // 设置 暂无数据添加分组 时的分组权限按钮
                    this.NoDataAddGroupBtnVisiable = Visibility.Visible;
                    EventMgr.TriggerEvent(EventId.NotifyGroupCallDataIsNone, true);
                }
            }
            else if (this.MyGroupDownStyle == 2)
            {
                // 取消管理 群呼分组列表项checkbox消失
                this.MyGroupDownStyle = 0;
                // This is cancel from state 2. Unlike the state-1 path, it also calls
                // SetDeviceTreeCheckBoxCheck, because items can still carry check marks here.
                this.AddGroupBtnVisiable = Visibility.Collapsed;
                this.GroupManagerBtnVisiable = Visibility.Visible;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(this.CameraItemCollection);
                DeviceTreeFunction.SetDeviceTreeCheckBoxCheck(this.CameraItemCollection);
                DeviceTreeFunction.SetGroupIsMult(this.CameraItemCollection);
            }
        }

        /// <summary>
        /// 群呼分组添载管理按钮 添加分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddGroup_Click(object sender, RoutedEventArgs e)
        {
            // The limit is read from GroupDataMgr's cached group list, not from the items shown.
            // The warning is dispatched to the UI thread and no dialog opens.
            if (this.CheckGroupCountIsOver10())
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组添加分组数量限制弹窗",
                    () =>
                        {
                            MessageBox_Ext.Show("自定义分组不能超出10个");
                        });
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组添加分组弹窗", () =>
                {
                    var addGroup = new AddGroupCtrl { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    addGroup.ShowDialog();
                });
        }

        /// <summary>
        /// 快捷菜单 更改分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdateGroup_Click(object sender, RoutedEventArgs e)
        {
            // Expects SelectItem to be set. For a device node (type 3), every group whose Children
            // contain it replaces the initial value, so the last matching group is the one that
            // gets renamed.
            var selectGroup = this.SelectItem.Clone() as CameraItemVM;
            if (this.SelectItem.TreeNodeType == 3)
            {
                foreach (var item in this.CameraItemCollection)
                {
                    if (item.Children.Contains(this.SelectItem))
                    {
                        selectGroup = item.Clone() as CameraItemVM;
                    }
                }
            }

            // The rename dialog receives only the display name and the id of the resolved group.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组更改组名弹窗"
                , () =>
                        {
                            var upd = new UpdateGroupCtrl(
                                selectGroup.DisplayName,
                                selectGroup.id)
                            {
                                Width = 520,
                                Height = 260,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen
                            };
                            upd.ShowDialog();

                        });
        }

        /// <summary>
        /// 快捷菜单 添加设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            // A missing selection is reported to the user. A selection whose group cannot be
            // resolved through SelectGroup returns silently.
            CameraItemVM select = this.SelectItem;

            if (select == null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组添加分组设备限制弹窗", () =>
                {
                    MessageBox_Ext.Show("请选择分组");

                });
                return;
            }

            CameraItemVM selectGroup = this.SelectGroup;
            if (selectGroup == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组添加分组设备弹窗"
                , () =>
            {
                // Opens the add-device dialog for the resolved group id, with an empty string as
                // the second argument.
                AddGroupDeviceCtrl add = new AddGroupDeviceCtrl(selectGroup.id, string.Empty)
                {
                    Width = 800,
                    Height = 480,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                add.ShowDialog();
            });
        }

        /// <summary>
        /// 快捷菜单 删除分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DelGroupData(object sender, RoutedEventArgs e)
        {
            // Uses the same confirmation rule as the bulk delete: only an explicit false cancels.
            // A device selection is resolved to its owning group first, so the whole group is
            // deleted.
            m_haveDelData = false;
            var confirmed = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？", "删除该分组，将同时删除该分组下的摄像头");
            if (confirmed != null && confirmed == false)
            {
                return;
            }

            CameraItemVM selectGroup = this.SelectGroup;
            if (selectGroup == null)
            {
                return;
            }

            // Joining a single id returns just that id, so the body matches the comma-separated
            // format used by the bulk delete.
            var input = new Dictionary<string, string>
                            {
                                { "groupId", string.Join(",", new[] { selectGroup.id }) }
                            };

            m_haveDelData = true;
            HttpMgr.SendPost(S_DelNewGroup_Pro._ID, S_DelNewGroup_Pro._URL, input);
        }
        #endregion 按钮方法

        #region 事件方法

        /// <summary>
        /// 添加监听
        /// </summary>
        private void AddListener()
        {
            // Pairs with RemoveListener, which WindowCloing triggers.
            EventMgr.AddListener(EventId.WindowCloing, this.WindowCloing);
            EventMgr.AddListener(EventId.SendMyGroupUpdateToMyGroup, this.UpdateMyGroupDevice);
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, this.CallBackLoadMyGroupData);
            EventMgr.AddListener(EventId.NotifyMyGroupDeviceDataToCtl, this.CallBackLoadMyGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyGetAllMyGroupData, this.CallBackGetAllMyGroupData);
            EventMgr.AddListener(EventId.NotifyWaitLoadingGroupCallData, this.CallBackWaitLoadingData);
            // Existing handlers for the checkbox event are cleared before this one is added, so
            // only the most recently initialised instance updates the static check record.
            EventMgr.ClearListener(EventId.NotifyGroupCallDataChekBoxUpdate);
            EventMgr.AddListener(EventId.NotifyGroupCallDataChekBoxUpdate, this.CallBackCheckBoxUpdate);
            // HTTP replies come back as events whose id is the protocol's _ID. The handlers cast
            // pArgs to the matching response type.
            EventMgr.AddListener(S_DelNewGroup_Pro._ID, this.CallBackCheckDataDel);
            EventMgr.AddListener(S_GroupUpdateDevice_Pro._ID, this.OnUpdateMyGroupCallBack);
            // Drives the empty-state add button whenever group nodes are added or removed.
            this.CameraItemCollection.CollectionChanged += this.CameraItemCollection_CollectionChanged;
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.WindowCloing, this.WindowCloing);
            EventMgr.RemoveListener(EventId.SendMyGroupUpdateToMyGroup, this.UpdateMyGroupDevice);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDataToCtl, this.CallBackLoadMyGroupData);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDeviceDataToCtl, this.CallBackLoadMyGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyGetAllMyGroupData, this.CallBackGetAllMyGroupData);
            EventMgr.RemoveListener(EventId.NotifyWaitLoadingGroupCallData, this.CallBackWaitLoadingData);
            EventMgr.RemoveListener(S_DelNewGroup_Pro._ID, this.CallBackCheckDataDel);
            EventMgr.RemoveListener(S_GroupUpdateDevice_Pro._ID, this.OnUpdateMyGroupCallBack);
        }

        /// <summary>
        /// 窗口关闭回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void WindowCloing(object pArgs)
        {
            // The argument is passed on but UnloadExcute ignores it. It only unregisters the event
            // listeners.
            this.UnloadExcute(true);

        }

        /// <summary>
        /// 群呼列表群组更改回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void UpdateMyGroupDevice(object pArgs)
        {
            // 界面加载中给分组添加上设备之后会传来范例，分组个数不够一定是从新分组列表界面跳转
            if ((pArgs as ObservableCollection<CameraItemVM>).Count < 1)
            {
                return;
            }

            GroupDataMgr.RefreshAllMyGroupData();
            if (this.MyGroupDownStyle != 0)
            {
                this.MyGroupDownStyle = 0;
                this.AddGroupBtnVisiable = Visibility.Collapsed;
                this.GroupManagerBtnVisiable = Visibility.Visible;
            }
        }

        /// <summary>
        /// 树
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDevicePlayingStatus(object obj)
        {
            // The array holds a flag where "0" means playing, the device code, and an optional
            // page name. The page defaults to the current page, so only a mismatching third
            // element makes the call return.
            var args = obj as string[];
            bool isAdd = args[0] == "0";
            string deviceCode = args[1];
            string pageType = this.MyBase?.CurrentPage;
            if (args.Count() > 2)
            {
                pageType = args[2];
            }

            if (pageType != this.MyBase?.CurrentPage)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组通知设备是否播放操作回调", () =>
            {
                foreach (var camera in this.CameraItemCollection)
                {
                    if (camera.Children == null || camera.Children.Count <= 0)
                    {
                        continue;
                    }

                    // On PlayBackCtl a start clears every playing child in each group first, so at
                    // most the named device stays marked as playing there.
                    if (this.MyBase?.CurrentPage == "PlayBackCtl" && isAdd)
                    {
                        foreach (var tt in camera.Children.Where(t => t.IsPlaying))
                        {
                            tt.IsPlaying = false;
                        }
                    }

                    // 刷新VM的播放状态
                    if (camera.Children.Where(t => t.id == deviceCode).Count() > 0)
                    {
                        CameraItemVM child = camera.Children.Where(t => t.id == deviceCode).FirstOrDefault();
                        // A device can appear in several groups, and its entry in each of them is
                        // updated. For example, {"0","d7"} on PreViewCtl marks every d7 child as
                        // playing. Pages outside the three listed are left unchanged.
                        switch (this.MyBase?.CurrentPage)
                        {
                            case "PreViewCtl":
                            case "PlayBackCtl":
                            case "ElectronicMapPage":
                                if (child.IsPlaying != isAdd)
                                {
                                    child.IsPlaying = isAdd;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 通知正在加载数据
        /// </summary>
        private void CallBackWaitLoadingData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Group ids are expected to be unique, because SingleOrDefault throws when two
            // top-level items match.
            var groupId = pArgs.ToString();

            var data = this.CameraItemCollection.SingleOrDefault(t => t.id == groupId);

            if (data == null)
            {
                return;
            }

            // The group's children are replaced by a single loading placeholder. The placeholder
            // is built from a minimal item that carries the group id, level 1 and tree type "4",
            // and it stays until CallBackLoadMyGroupDeviceData clears the children.
            data.Children.Clear();

            // 添加加载中虚拟节点
            var loadingGroup = new OrganizationDeviceItem
                           {
                               id = groupId,
                               treeNodeLevel = 1,
                               treeType = "4"
                           };

            var loadNode = TreeDataManager.Instance().CreatIsLoadingNode(loadingGroup);

            data.Children.Add(loadNode);
        }

        /// <summary>
        /// 没有分组节点数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackNotData(object pArgs)
        {
            var groupId = string.Empty;
            if (pArgs == null)
            {
                return;
            }

            // Empties the matching group's children without adding a placeholder. An unknown id is
            // ignored.
            groupId = pArgs.ToString();
            CameraItemVM data = this.CameraItemCollection.SingleOrDefault(t => t.id == groupId);
            if (data == null)
            {
                return;
            }

            data.Children.Clear();
        }

        /// <summary>
        /// 群呼更新分组节点选中方法回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Check records are grouped by group id. A group node (treeViewType 1 or 2) is stored
            // under its own id, and any other node under its parendId.
            var input = (CheckBoxParas)pArgs;

            // Runs on the UI thread, so changes to the static record and to the tree nodes happen
            // on one thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组回调更新分组勾选框"
                , () =>
                {
                    if (input.isCheck)
                    {
                        // Checking a group appends its own entry (with no duplicate check) and
                        // ticks every child node.
                        if (input.treeViewType == 1 || input.treeViewType == 2)
                        {
                            if (!m_CheckedDic.ContainsKey(input.id))
                            {
                                var myValue = new List<CheckBoxParas>();
                                m_CheckedDic.Add(input.id, myValue);
                            }

                            m_CheckedDic[input.id].Add(input);
                            var camera = this.CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                            if (camera != null && camera.Children != null && camera.Children.Count > 0)
                            {
                                foreach (var item in camera.Children)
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
                            // 记录已选中
                            var parendId = input.parendId;
                            if (!m_CheckedDic.ContainsKey(parendId))
                            {
                                var myValue = new List<CheckBoxParas>();
                                m_CheckedDic.Add(parendId, myValue);
                            }

                            // A device entry is recorded only once. The first record on an
                            // unchecked group marks it as partly checked.
                            if (!m_CheckedDic[parendId].Contains(input))
                            {
                                m_CheckedDic[parendId].Add(input);
                                var model = this.CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();

                                if (m_CheckedDic[parendId].Count > 0 && !model.IsChecked)
                                {
                                    model.IsChildMultCheck = true;
                                }

                                // 当选中数量和父节点下节点数量一致时 将父节点全选
                                if (model.Children.Where(t => !t.IsChecked).Count() < 1)
                                {
                                    if (model.IsChildMultCheck)
                                    {
                                        model.IsChildMultCheck = false;
                                    }

                                    if (!model.IsChecked)
                                    {
                                        model.IsChecked = true;
                                    }
                                }
                            }
                        }

                        // The first recorded check in state 1 moves the mode to 2, which switches
                        // the left button to delete.
                        if (this.MyGroupDownStyle == 1)
                        {
                            if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() > 0)
                            {
                                this.MyGroupDownStyle++;
                            }
                        }
                    }
                    else
                    {
                        // Unchecking a group removes only its own entry and leaves its device
                        // entries, and then unticks all its children. An emptied list stays in the
                        // record as a key.
                        if (input.treeViewType == 1 || input.treeViewType == 2)
                        {
                            if (m_CheckedDic.ContainsKey(input.id))
                            {
                                if (m_CheckedDic[input.id].Where(t => t.id == input.id).Count() > 0)
                                {
                                    m_CheckedDic[input.id].RemoveAll(t => t.id == input.id);
                                }
                            }

                            var camera = this.CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();

                            if (camera != null && camera.Children != null && camera.Children.Count > 0)
                            {
                                foreach (var item in camera.Children)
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
                            // Only a device that was actually recorded under this parent is
                            // processed. A key whose list becomes empty is removed.
                            string parentId = input.parendId;
                            if (m_CheckedDic.ContainsKey(parentId))
                            {
                                // 存储的不是自己就不去移除
                                if (m_CheckedDic[parentId].Select(t => t.id).ToList().Contains(input.id))
                                {
                                    m_CheckedDic[parentId].RemoveAll(t => t.id == input.id);
                                    if (m_CheckedDic[parentId].Count() == 0)
                                    {
                                        m_CheckedDic.Remove(parentId);
                                    }

                                    // 移除父节点自身的记录
                                    if (m_CheckedDic.ContainsKey(parentId) && m_CheckedDic[parentId].Where(t => t.id == parentId).Count() > 0)
                                    {
                                        m_CheckedDic[parentId].RemoveAll(t => t.id == parentId);
                                    }

                                    // 父节点取消选中子节点绑定
                                    var model = this.CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                                    // Returning here leaves the lambda, so the mode update below
                                    // is skipped when the group is missing from the list.
                                    if (model == null)
                                    {
                                        return;
                                    }

                                    if (m_CheckedDic.ContainsKey(parentId) && m_CheckedDic[parentId].Count > 0)
                                    {
                                        model.IsChildMultCheck = true;
                                    }
                                    else
                                    {
                                        if (model.IsChecked)
                                        {
                                            model.IsChecked = false;
                                        }

                                        model.IsChildMultCheck = false;
                                    }

                                    // The flags are then recomputed from the children. For
                                    // example, with three devices where two stay ticked, tempNum
                                    // is 2; a group still checked is then marked as partial, and
                                    // with no ticked child the group is unchecked.
                                    int tempNum = model.Children.Where(t => t.IsChecked == true).Count();

                                    if (tempNum < 1)
                                    {
                                        model.IsChecked = false;
                                    }
                                    else if (tempNum < model.Children.Count && model.IsChecked)
                                    {
                                        model.IsChildMultCheck = true;
                                    }
                                }
                            }
                        }

                        // Counts only non-empty lists, because unchecking a group can leave empty
                        // keys. The step back to state 1 happens only on MoreAppCtrl.
                        if (this.MyBase?.CurrentPage == "MoreAppCtrl" && MyGroupDownStyle == 2)
                        {
                            if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() < 1)
                            {
                                this.MyGroupDownStyle--;
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// 分组有数据删除回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCheckDataDel(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Handles the reply to a group deletion. The at field is set to 3 before the response
            // is passed to the log helper.
            var data = pArgs as S_DelNewGroup_Pro;

            data.at = 3;

            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_DelNewGroup_Pro._URL);

            // On an error code the message is shown and manage mode stays active, so the user can
            // retry or cancel.
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                LogHelper.WriteLog("删除分组出错", LogType.DebugError);
                return;
            }

            // On success manage mode is left, which clears the check record, and the group list is
            // reloaded.
            this.MyGroupDownStyle = 0;
            this.AddGroupBtnVisiable = Visibility.Collapsed;
            this.GroupManagerBtnVisiable = Visibility.Visible;

            GroupDataMgr.RefreshAllMyGroupData();
        }

        /// <summary>
        /// 分组有数据更新回调
        /// </summary>
        /// <param name="pArg"></param>
        private void OnUpdateMyGroupCallBack(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null", LogType.DebugError);
                return;
            }

            // Handles the reply to an update-device post, with the same logging and error handling
            // as the delete reply.
            S_GroupUpdateDevice_Pro data = pArg as S_GroupUpdateDevice_Pro;
            data.at = 3;
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_GroupUpdateDevice_Pro._URL);
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null", LogType.DebugError);
                return;
            }
            // The clear is dispatched to the UI thread and the reload is requested right after it.
            // The rebuild handlers clear the collection again before adding.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组清空分组列表数据"
                , () =>
                          {
                              this.CameraItemCollection.Clear();
                          });
            GroupDataMgr.RefreshAllMyGroupData();

            // 分组数据删除请求返回 群呼跳回已加载界面
            if (this.m_haveDelData)
            {
                this.MyGroupDownStyle = 0;
                this.AddGroupBtnVisiable = Visibility.Collapsed;
                this.GroupManagerBtnVisiable = Visibility.Visible;

                this.m_haveDelData = false;
            }
        }

        /// <summary>
        /// 加载分组列表所有摄像头
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackGetAllMyGroupData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // The lock is taken on the argument object while the UI work is dispatched.
            lock (pArgs)
            {
                var myGroupDataDic = pArgs as Dictionary<string, MyGroupItem>;

                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组加载本地缓存数据列表", () =>
                {
                    this.CameraItemCollection.Clear();

                    foreach (var item in myGroupDataDic.Values)
                    {
                        // Every group becomes a node with treeType "6", and its devices are loaded
                        // right away instead of through a loading placeholder.
                        var camera = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.GroupCall);
                        camera.treeType = "6";

                        // 群呼加载不用等待数据即可加载设备
                        if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                        {
                            // 寻找与分组名称相同的设备，记录分组经纬度
                            foreach (var item2 in item.myGroupDeviceModelList)
                            {
                                // A device whose name equals the group name supplies the group
                                // node's coordinates. The first such device wins.
                                if (item2.deviceName == item.groupName)
                                {
                                    camera.Longitude = item2.longitude;
                                    camera.Latitude = item2.latitude;

                                    var temp = DeviceMgr.GetAllOrganizationDevice()[camera.id];
                                    break;
                                }
                            }
                        }

                        // The node is added before its children are loaded, because
                        // CallBackLoadMyGroupDeviceData looks the group up in the collection. That
                        // call does nothing unless the current page is MoreAppCtrl.
                        this.CameraItemCollection.Add(camera);
                        if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                        {
                            this.CallBackLoadMyGroupDeviceData(item);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 加载群呼分组节点方法
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadMyGroupData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Rebuilds only the group nodes, skipping null entries. Device children come later
            // through separate events.
            var myGroupDataDic = pArgs as Dictionary<string, MyGroupItem>;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组加载分组节点数据"
                , () =>
                {
                    this.CameraItemCollection.Clear();

                    foreach (var item in myGroupDataDic.Values)
                    {
                        if (item != null)
                        {
                            var camera = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.GroupCall);
                            camera.treeType = "6";
                            this.CameraItemCollection.Add(camera);
                        }
                    }
                });

            // These steps run after the rebuild is dispatched: normal mode is restored and the
            // emptiness check reads the collection as it is at that moment.
            this.MyGroupDownStyle = 0;
            this.AddGroupBtnVisiable = Visibility.Collapsed;
            this.GroupManagerBtnVisiable = Visibility.Visible;
            if (this.CameraItemCollection.Count < 1 && NoDataAddGroupBtnVisiable != Visibility.Visible)
            {
                this.NoDataAddGroupBtnVisiable = Visibility.Visible;
                EventMgr.TriggerEvent(EventId.NotifyGroupCallDataIsNone, true);
            }

            // 获取列表后刷新目前图标UI
            EventMgr.TriggerEvent(EventId.NotifyRefreshGroupViewControl, true);
        }

        /// <summary>
        /// 加载分组节点下设备方法
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Device lists are applied only while the current page is MoreAppCtrl.
            if (this.MyBase?.CurrentPage != "MoreAppCtrl")
            {
                return;
            }

            // The loading indicator is switched off on the early-return path inside the UI work
            // and again after the dispatch.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            MyGroupItem data = pArgs as MyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("群呼分组加载分组下设备列表数据", () =>
            {
                CameraItemVM findItem = this.CameraItemCollection.SingleOrDefault(t => t.id == data.groupId);

                if (findItem == null)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                findItem.Children.Clear();

                findItem.HasChildren = data.hasChildren;

                if (data.myGroupDeviceModelList != null && data.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var item in data.myGroupDeviceModelList)
                    {
                        // Each device node inherits its group's checked and checkbox-enabled
                        // state. Devices loaded into a checked group in manage mode therefore
                        // appear checked.
                        var camera = TreeDataManager.Instance().CreatGroupDeviceNode(item, data.groupId);
                        camera.IsChecked = findItem.IsChecked;
                        camera.IsCheckBoxEnable = findItem.IsCheckBoxEnable;
                        camera.treeViewArea = TreeViewArea.GroupCall;
                        findItem.Children.Add(camera);
                    }
                }

                // A group whose checkbox is disabled while the mode is not 0 means the tree is not
                // in manage mode, so the mode and the buttons are reset to normal.
                if (this.MyGroupDownStyle != 0 && !findItem.IsCheckBoxEnable)
                {
                    this.MyGroupDownStyle = 0;
                    if (this.AddGroupBtnVisiable != Visibility.Collapsed)
                    {
                        this.AddGroupBtnVisiable = Visibility.Collapsed;
                        this.GroupManagerBtnVisiable = Visibility.Visible;
                    }
                }

                if (this.MyBase?.CurrentPage == "MoreAppCtrl")
                {
                    // Passes the populated group node on for the group-call list.
                    EventMgr.TriggerEvent(EventId.NotifyDoubleClickItemToGroupCallList, findItem);
                }
            });

            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }
        #endregion 事件方法

        #region 检测方法

        /// <summary>
        /// 检测分组数量是否已达到10个上限
        /// </summary>
        /// <returns>已达到上限返回是</returns>
        private bool CheckGroupCountIsOver10()
        {
            // The comparison is >= 10, so with exactly 10 groups this returns true and the
            // eleventh add is refused.
            if (GroupDataMgr.GetAllMyGroupDataList().Keys.Count >= 10)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region 退出方法
        /// <summary>
        /// 解除加载
        /// </summary>
        /// <param name="obj"></param>
        private void UnloadExcute(object obj)
        {
            // Only the EventMgr listeners are removed.
            this.RemoveListener();
        }
        #endregion 退出方法

        /// <summary>
        /// 通用事件监听变化执行
        /// 监听列表变化 若增加则隐藏
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void CameraItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The first node added hides the empty-state button and raises
            // NotifyGroupCallDataIsNone with false.
            if (e.Action == NotifyCollectionChangedAction.Add && this.NoDataAddGroupBtnVisiable == Visibility.Visible)
            {
                this.NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                EventMgr.TriggerEvent(EventId.NotifyGroupCallDataIsNone, false);
            }

            // Removing the last node shows the button again. Clear raises Reset rather than
            // Remove, so it does not trigger this branch. After a clear, the empty state is set by
            // CallBackLoadMyGroupData or RightBtnExcute instead.
            if (e.Action == NotifyCollectionChangedAction.Remove && this.NoDataAddGroupBtnVisiable == Visibility.Collapsed)
            {
                if (this.CameraItemCollection.Count < 1)
                {
                    this.NoDataAddGroupBtnVisiable = Visibility.Visible;
                    EventMgr.TriggerEvent(EventId.NotifyGroupCallDataIsNone, true);
                }
            }
        }
    }
}
