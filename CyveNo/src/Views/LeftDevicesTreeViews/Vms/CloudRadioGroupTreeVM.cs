/*
 * Drives the cloud-broadcast "my groups" tree: it fills CameraItemCollection with group nodes and
 * their device children from event callbacks, and lets the user add, rename, fill and delete
 * groups. Data arrives through EventMgr handlers registered in AddListener. They rebuild nodes on
 * the UI thread, update device counts and clear the loading overlay that the refresh and delete
 * actions show. MyGroupDownStyle is a small mode machine: 0 is normal browsing, 1 is management
 * with checkboxes enabled, and 2 means at least one box is checked. The checkbox callback records
 * selections in the static m_CheckedDic, and LeftBtnExcute turns them into move and delete
 * requests whose responses trigger a full refresh.
 */
using IModelDataHandle;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.Models.DataModel.TreeView;
using CyveNo.ViewModels;
using DrareTra.Event;
using DrareTra.Net;
using DrareTra.Helpers;
using CyveNo.Function;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    /// <summary>
    /// 类CloudRadioGroupTreeVM 的摘要说明。
    /// </summary>
    public class CloudRadioGroupTreeVM : ListVMAbstract
    {
        /// <summary>
        /// Starts collapsed, so the add-group button only appears once management mode is entered
        /// through LeftBtnExcute.
        /// </summary>
        private Visibility _addGroupBtnVisiable = Visibility.Collapsed;
        /// <summary>
        /// Guards AddListener so a second call does not subscribe every handler twice;
        /// RemoveListener resets it.
        /// </summary>
        private bool m_IsAddListen = false;

        private Visibility _groupManagerBtnVisiable;

        /// <summary>
        /// Set just before a group-delete request is posted. OnUpdateMyGroupCallBack reads it to
        /// decide whether to leave management mode, then clears it.
        /// </summary>
        private bool m_haveDelData = false;

        public CommandBase GroupManagerBtnClickCmd { get; set; }  //编辑

        public Visibility GroupManagerBtnVisiable
        {
            get
            {
                return _groupManagerBtnVisiable;
            }
            set
            {
                _groupManagerBtnVisiable = value;
                OnPropertyChanged(() => GroupManagerBtnVisiable);
            }
        }

        private int _myGroupDownStyle;

        /// <summary>
        /// Mode of the group list: 0 normal, 1 management with checkboxes shown, 2 management with
        /// at least one item checked. LeftBtnExcute and RightBtnExcute move it between these
        /// values, and the checkbox callback steps it between 1 and 2.
        /// </summary>
        public int MyGroupDownStyle
        {
            get
            {
                return _myGroupDownStyle;
            }
            set
            {
                _myGroupDownStyle = value;

                // Returning to mode 0 drops every recorded selection, so a later management
                // session starts with an empty m_CheckedDic.
                if (MyGroupDownStyle == 0)
                {
                    m_CheckedDic.Clear();
                }
                
                OnPropertyChanged(() => MyGroupDownStyle);
            }
        }

        public Visibility AddGroupBtnVisiable
        {
            get
            {
                return _addGroupBtnVisiable;
            }
            set
            {
                _addGroupBtnVisiable = value;

                // Showing the add-group button while the tree is empty hides the separate
                // empty-list add button, so the two never appear together in that case.
                if (value == Visibility.Visible)
                {
                    if (CameraItemCollection.Count(p => true) < 1)
                    {
                        NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                    }
                }
                OnPropertyChanged(() => AddGroupBtnVisiable);
            }
        }

        private Visibility _noDataAddGroupBtnVisiable;
        public Visibility NoDataAddGroupBtnVisiable
        {
            get
            {
                return _noDataAddGroupBtnVisiable;
            }
            set
            {
                _noDataAddGroupBtnVisiable = value;
                OnPropertyChanged(() => NoDataAddGroupBtnVisiable);
            }
        }

        private Visibility _loadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable
        {
            get
            {
                return _loadingVisiable;
            }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// 当前选中的组
        /// </summary>
        public CameraItemVM SelectGroup
        {
            get
            {
                // For a device node, the owning group is looked up among the top-level nodes by
                // the device's parentId; null results if no group has that id.
                if (SelectItem?.TreeNodeType == (int)GroupTreeNodeType.Device)  //3.分组设备图标需要修改
                {
                    return CameraItemCollection.FirstOrDefault(p => p.id == SelectItem?.parentId);
                }
                else
                {
                    // Group nodes, and a null selection, are returned unchanged.
                    return SelectItem;
                }

            }
        }

        /// <summary>
        /// 第一个按钮点击事件 分组管理、完成
        /// </summary>
        public CommandBase LeftBtnClickCmd { get; set; }

        /// <summary>
        /// 第二个按钮点击事件 编辑分组、下一步
        /// </summary>
        public CommandBase RightBtnClickCmd { get; set; }

        /// <summary>
        /// Both commands dispatch on MyGroupDownStyle, so the same two buttons act differently in
        /// each mode.
        /// </summary>
        public CloudRadioGroupTreeVM()
        {
            LeftBtnClickCmd = new CommandBase(LeftBtnExcute);
            RightBtnClickCmd = new CommandBase(RightBtnExcute);
        }

        #region 刷新树形菜单
        /// <summary>
        /// 刷新树形菜单
        /// </summary>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The overlay stays visible until one of the response callbacks below collapses it.
            LoadingVisiable = Visibility.Visible;
            CloudRadioGroupDataMgr.RefreshAllMyGroupData();
        }
        #endregion

        //新增分组
        public void AddGroup_Click(object sender, RoutedEventArgs e)
        {
            // The check counts cached groups, so the limit applies to what was last loaded rather
            // than a fresh server count.
            if (CheckGroupCountIsOver10() == true)
            {
                // The message box is shown through the UI helper, since this handler may run off
                // the UI thread.
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("天翼云播新增分组", () =>
                {
                    MessageBox_Ext.Show("自定义分组不能超出100个");
                });
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("天翼云播新增分组", () =>
            {
                // The dialog is modal; any new group reaches the tree through the refresh events,
                // not through a return value here.
                AddGroupCtrl addGroupCtrl = new AddGroupCtrl(AddGroupModel.SourceWindows.天翼云播)
                {
                    Width = 580,
                    Height = 260,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                addGroupCtrl.ShowDialog();
            });
        }

        //修改分组
        public void UpdateGroup_Click(object sender, RoutedEventArgs e)
        {
            var group = this.SelectItem;
            if (group == null)
            {
                return;
            }

            // A clone is passed on, so the dialog gets a copy of the name and id instead of the
            // live tree node.
            var treeObj = group.Clone() as CameraItemVM;
            // When a device is selected, the group whose Children contains it is used instead. If
            // no group contains it, treeObj stays a clone of the device itself.
            if (group.TreeNodeType == (int)GroupTreeNodeType.Device)    //3.分组设备图标需要修改
            {
                foreach (var groupNode in this.CameraItemCollection)
                {
                    if (groupNode.Children.Contains(group))
                    {
                        treeObj = groupNode.Clone() as CameraItemVM;
                    }
                }
            } 

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("天翼云播更新分组", () =>
            {
                // Only the display name and id are handed over, for example a group named "Lobby"
                // with id "g1".
                UpdateGroupCtrl updateGroupCtrl = new UpdateGroupCtrl(treeObj.DisplayName, treeObj.id, AddGroupModel.SourceWindows.天翼云播)
                {
                    Width = 520,
                    Height = 260,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                updateGroupCtrl.ShowDialog();
            });
        }

        //添加推流设备
        public void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the user is asked to pick a group first.
            if (this.SelectItem == null)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("请选择分组");
                return;
            }

            // SelectGroup resolves a selected device to its parent group, so adding devices works
            // whether a group or one of its devices is selected.
            var tempDatas = SelectGroup;
            if (tempDatas == null)
            {
                return;
            }          

            // The target group's id is the only input the dialog receives.
            AddDeviceCtrl addDeviceCtrl = new AddDeviceCtrl(tempDatas.id)
            {
                Width = 800,
                Height = 480,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            addDeviceCtrl.ShowDialog();
        }

        #region 分组删除
        /// <summary>
        /// 分组删除
        /// </summary>
        public void DelGroupData(object sender, RoutedEventArgs e)
        {
            // Cleared first so a cancelled confirmation leaves no stale delete flag for
            // OnUpdateMyGroupCallBack.
            m_haveDelData = false;
            if (SelectGroup == null)
            {
                return;
            }
            var dialogResult = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？", "删除该分组，将同时删除该分组下的摄像头");
            // Only an explicit false from the dialog cancels; a null result lets the delete go
            // ahead.
            if (dialogResult != null && dialogResult != true)
            {
                return;
            }
            
            // From here the request is committed; CallBackCheckDataDel collapses the overlay when
            // the response arrives.
            m_haveDelData = true;
            LoadingVisiable = Visibility.Visible;

            var dic = new Dictionary<string, string>();
            // Joining a single id yields just that id, e.g. "g1"; the same key takes a comma list
            // in LeftBtnExcute.
            dic.Add("groupId", string.Join(",", SelectGroup.id));
            HttpMgr.SendPost(S_CloudRadioDeleteGroupInfo._ID, S_CloudRadioDeleteGroupInfo._URL, dic);
        }
        #endregion

        #region 添加和移除监听
        /// <summary>
        /// 添加监听
        /// </summary>
        public void AddListener()
        {
            if (m_IsAddListen)
            {
                return;
            }
            EventMgr.AddListener(EventId.SendCloudRadioGroupUpdateToMyGroup, UpdateMyGroupDevice);
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.AddListener(S_QueryGroupDeviceCount._ID, CallBackLoadMyGroupDeviceListData);
            EventMgr.AddListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.AddListener(EventId.NotifyGetAllCloudRadioGroupData, CallBackGetAllMyGroupData);
            // The checkbox-update event is cleared before its handler is added, unlike the other
            // events, so only this instance's handler is subscribed to it afterwards.
            EventMgr.ClearListener(EventId.NotifyCloudRadioDataChekBoxUpdate);
            EventMgr.AddListener(EventId.NotifyCloudRadioDataChekBoxUpdate, CallBackCheckBoxUpdate);

            EventMgr.AddListener(S_CloudRadioDeleteGroupInfo._ID, CallBackCheckDataDel);

            EventMgr.AddListener(S_MoveGroupDeviceInfo._ID, OnUpdateMyGroupCallBack);  //添加推流设备

            // Requests the group data once the handlers are in place, so the results can be
            // received by the callbacks above.
            CloudRadioGroupDataMgr.GetAllMyGroupData();

            // Keeps the empty-list add button in step with additions and removals in the tree.
            CameraItemCollection.CollectionChanged += CameraItemCollection_CollectionChanged;

            m_IsAddListen = true;
        }


        /// <summary>
        /// 移除监听
        /// </summary>
        public void RemoveListener()
        {
            // The flag is reset first so a later AddListener call registers everything again.
            m_IsAddListen = false;
            EventMgr.RemoveListener(EventId.SendCloudRadioGroupUpdateToMyGroup, UpdateMyGroupDevice);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDataToCtl, CallBackLoadMyGroupData);
            EventMgr.RemoveListener(S_QueryGroupDeviceCount._ID, CallBackLoadMyGroupDeviceListData);
            EventMgr.RemoveListener(EventId.NotifyCloudRadioGroupDeviceDataToCtl, CallBackLoadMyGroupDeviceData);
            EventMgr.RemoveListener(EventId.NotifyGetAllCloudRadioGroupData, CallBackGetAllMyGroupData);
            EventMgr.RemoveListener(S_CloudRadioDeleteGroupInfo._ID, CallBackCheckDataDel);

            EventMgr.RemoveListener(S_MoveGroupDeviceInfo._ID, OnUpdateMyGroupCallBack);  //添加推流设备
            EventMgr.RemoveListener(EventId.NotifyCloudRadioDataChekBoxUpdate, CallBackCheckBoxUpdate);
            // Unsubscribing here pairs with the += in AddListener; without it the handler would
            // keep running against this instance.
            CameraItemCollection.CollectionChanged -= CameraItemCollection_CollectionChanged;
        }
        #endregion        

        #region 事件触发
        private void UpdateMyGroupDevice(object pArgs)
        {
            // The overlay is hidden first so an empty payload does not leave it spinning.
            LoadingVisiable = Visibility.Collapsed;
            // An empty group collection means there is nothing to reload.
            if ((pArgs as ObservableCollection<CameraItemVM>).Count(p => true) < 1)
            {
                return;
            }
            LoadingVisiable = Visibility.Visible;
            CloudRadioGroupDataMgr.RefreshAllMyGroupData();

            // After an update any management session is ended: mode 0 also clears m_CheckedDic,
            // and the buttons return to their normal state.
            if (this.MyGroupDownStyle != 0)
            {
                this.MyGroupDownStyle = 0;
                this.AddGroupBtnVisiable = Visibility.Collapsed;
                this.GroupManagerBtnVisiable = Visibility.Visible;
            }
        }
        
        private void CallBackDevicePlayingStatus(object obj)
        {
            string[] strs = obj as string[];
            bool isAdd = strs[0] == "0";
            string deviceCode = strs[1];
            string currentPage = MyBase?.CurrentPage;
            if (strs.Count() > 2)
            {
                currentPage = strs[2];
            }

            if (currentPage != MyBase?.CurrentPage)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("通知设备是否播放操作回调", () =>
            {
                foreach (var tempData in CameraItemCollection)
                {
                    if (tempData.Children != null && tempData.Children.Count > 0)
                    {
                        if (MyBase?.CurrentPage == "PlayBackCtl" & isAdd == true)
                        {
                            var playList = tempData.Children.Where(t => t.IsPlaying == true);
                            foreach (var tempItem in playList)
                            {
                                tempItem.IsPlaying = false;
                            }
                        }

                        if (tempData.Children.Where(t => t.id == deviceCode).Count() > 0)
                        {
                            var deviceVM = tempData.Children.Where(t => t.id == deviceCode).FirstOrDefault();
                            switch (MyBase?.CurrentPage)
                            {
                                case "PreViewCtl":
                                case "PlayBackCtl":
                                case "ElectronicMapPage":
                                    {
                                        if (deviceVM.IsPlaying != isAdd)
                                        {
                                            deviceVM.IsPlaying = isAdd;
                                        }                                        
                                        
                                    }
                                    break;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// checkbox数据发生变化回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackCheckBoxUpdate(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // Work is queued with BeginInvoke, so the tree and m_CheckedDic are only changed on
            // the UI thread.
            var input = (CheckBoxParas)pArgs;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("云广播我的分组列表更新checkBox数据回调", () =>
            {
                if (input.isCheck == true)  //checkbox 数据操作，选中
                {
                    // List1 and List2 entries are group checkboxes, keyed by their own id; other
                    // types are device checkboxes, keyed by their parent group's id.
                    if (input.treeViewType == (int)CheckBoxTreeViewType.Type_List1 ||
                        input.treeViewType == (int)CheckBoxTreeViewType.Type_List2)
                    {
                        // The list for a group is created on first use, so every later step can
                        // index m_CheckedDic directly.
                        if (m_CheckedDic.ContainsKey(input.id) == false)  //保存选中的数据
                        {
                            var checkedList = new List<CheckBoxParas>();
                            m_CheckedDic.Add(input.id, checkedList);
                        }
                        if (m_CheckedDic.ContainsKey(input.id))  //保存选中的数据
                        {
                            m_CheckedDic[input.id].Add(input);
                        }

                        // Checking a group checks all of its children, which marks the whole group
                        // as selected in the tree.
                        var treeView = CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                        if (treeView != null && treeView.Children != null && treeView.Children.Count > 0)  //单选操作，分组下设备全部选中
                        {
                            foreach (var item in treeView.Children)
                            {
                                if (item.IsChecked != true)
                                {
                                    item.IsChecked = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A device is recorded under its group's id, e.g. device "d7" in group
                        // "g1" goes into m_CheckedDic["g1"].
                        var parendId = input.parendId;
                        if (m_CheckedDic.ContainsKey(parendId) == false)  //保存选中的数据
                        {
                            var checkedList = new List<CheckBoxParas>();
                            m_CheckedDic.Add(parendId, checkedList);
                        }

                        // The Contains test stops a repeated check event from adding the same
                        // entry twice.
                        if (!m_CheckedDic[parendId].Contains(input))
                        {
                            m_CheckedDic[parendId].Add(input);

                            var treeView = CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                            // The group shows a partial state while some of its devices are
                            // checked but the group itself is not.
                            if (m_CheckedDic[parendId].Count > 0 && !treeView.IsChecked)  //分组不需要选中，设备被选中，分组需要禁用选中1状态
                            {
                                treeView.IsChildMultCheck = true;
                            }
                            
                            //分组需要选中操作
                            if (treeView.Children.Where(t => t.IsChecked == false).Count() < 1)
                            {
                                if (treeView.IsChildMultCheck)
                                {
                                    treeView.IsChildMultCheck = false;
                                }
                                if (treeView.IsChecked == false)
                                {
                                    treeView.IsChecked = true;
                                }
                            }
                        }
                    }

                    //根据选中设备数量
                    if (MyGroupDownStyle == 1)
                    {
                        // The first recorded selection moves mode 1 to mode 2, which enables the
                        // delete action in LeftBtnExcute.
                        if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() > 0)
                        {
                            this.MyGroupDownStyle++;
                        }
                    }
                }
                else//checkbox 数据操作，没有选中
                {
                    if (input.treeViewType == (int)CheckBoxTreeViewType.Type_List1 ||
                        input.treeViewType == (int)CheckBoxTreeViewType.Type_List2)
                    {
                        // Unchecking a group removes only the group's own entry; device entries
                        // under the same key stay until their own uncheck events.
                        if (m_CheckedDic.ContainsKey(input.id))
                        {
                            if (m_CheckedDic[input.id].Where(t=>t.id == input.id).Count() > 0)
                            {
                                m_CheckedDic[input.id].RemoveAll(t => t.id == input.id);
                            }
                        }

                        var treeView = CameraItemCollection.Where(t => t.id == input.id).FirstOrDefault();
                        // Unchecking a group unchecks every child node in the tree.
                        if (treeView != null && treeView.Children != null && treeView.Children.Count > 0)  //单选操作，分组下设备全部取消选中
                        {
                            foreach (var item in treeView.Children)
                            {
                                if (item.IsChecked == true)
                                {
                                    item.IsChecked = false;
                                }
                            }
                        }
                    }
                    else
                    {

                        var parendId = input.parendId;
                        if (m_CheckedDic.ContainsKey(parendId))
                        {
                            // The device entry is removed by id, and the key is dropped once the
                            // list is empty, so an empty list never stays in m_CheckedDic.
                            if (m_CheckedDic[parendId].Select(t => t.id).ToList().Contains(input.id))
                            {
                                m_CheckedDic[parendId].RemoveAll(t => t.id == input.id);
                                if (m_CheckedDic[parendId].Count == 0)
                                {
                                    m_CheckedDic.Remove(parendId);
                                }

                                // Any group entry is also removed, because the group can no longer
                                // count as fully selected once one device is unchecked.
                                if (m_CheckedDic.ContainsKey(parendId) && m_CheckedDic[parendId].Where(t => t.id == parendId).Count() > 0) //删除分组id
                                {
                                    m_CheckedDic[parendId].RemoveAll(t => t.id == parendId);
                                }

                                //分组被删除
                                var treeView = CameraItemCollection.Where(t => t.id == input.parendId).FirstOrDefault();
                                // The return leaves the whole queued action, so the mode step at
                                // the end is skipped when the group node is not found.
                                if (treeView == null)
                                {
                                    return;
                                }

                                // Remaining device entries keep the group in the partial state;
                                // with none left the group is unchecked and shown as unmarked.
                                if (m_CheckedDic.ContainsKey(parendId) && m_CheckedDic[parendId].Count > 0)
                                {
                                    treeView.IsChildMultCheck = true;
                                }
                                else
                                {
                                    if (treeView.IsChecked == true)
                                    {
                                        treeView.IsChecked = false;
                                    }
                                    treeView.IsChildMultCheck = false;
                                }

                                //分组是否需选中或复选
                                int checkedCount = treeView.Children.Count(t => t.IsChecked == true);
                                if (checkedCount < 1)
                                {
                                    treeView.IsChecked = false; //checkbox 取消显示
                                }
                                else if (checkedCount < treeView.Children.Count && treeView.IsChecked == true)
                                {
                                    treeView.IsChildMultCheck = true; //同步直接修改父节点会死循环，直接更新数据                            
                                }
                            }
                        }                       
                    }

                    //根据选中设备数量
                    if (MyBase?.CurrentPage == "AICenterCtrl" && MyGroupDownStyle == 2)
                    {
                        if (m_CheckedDic.Where(t => t.Value.Count > 0).Count() < 1)
                        {
                            this.MyGroupDownStyle--;
                        }
                    }
                }
            });
        }


        private void CallBackCheckDataDel(object pArgs)
        {
            // The overlay shown by the delete request is hidden before any other check, so it also
            // clears on a null response.
            LoadingVisiable = Visibility.Collapsed;
            if (pArgs == null)
            {
                return;
            }

            var data = (S_CloudRadioDeleteGroupInfo)pArgs;
            // The response is stamped and logged before its code is read, so failed deletes are
            // logged as well.
            data.at = 3;
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_CloudRadioDeleteGroupInfo._URL);

            if (data.code != 0)
            {
                // Code -1 shows the server message directly; any other non-zero code goes through
                // the shared network message display.
                if (data.code == -1)
                {
                    MessageBox_Ext.Show(data.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(data);
                }                
                return;
            }
            

            // On success management mode ends, which also empties m_CheckedDic, and the whole tree
            // is reloaded.
            this.MyGroupDownStyle = 0;
            this.AddGroupBtnVisiable = Visibility.Collapsed;
            this.GroupManagerBtnVisiable = Visibility.Visible;
            LoadingVisiable = Visibility.Visible;
            CloudRadioGroupDataMgr.RefreshAllMyGroupData();
        }

        

        /// <summary>
        /// Handles the response to each device-removal request sent by LeftBtnExcute. A selection
        /// spanning several groups posts one request per group, so this can run several times.
        /// </summary>
        private void OnUpdateMyGroupCallBack(object pArg)
        {
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null");
                return;
            }

            var data = (S_MoveGroupDeviceInfo)pArg;
            // As with the delete response, the result is stamped and logged before the code check.
            data.at = 3;
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_MoveGroupDeviceInfo._URL);

            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
                LogHelper.WriteLog("OnUpdateMyGroupCallBack 返回参数为null");
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("更新分组回调", () =>
            {
                // The old nodes are cleared on the UI thread before a reload is requested.
                CameraItemCollection.Clear();
            });

            LoadingVisiable = Visibility.Visible;
            CloudRadioGroupDataMgr.RefreshAllMyGroupData();

            //删除分组信息才触发
            if (m_haveDelData == true)
            {
                this.MyGroupDownStyle = 0;
                this.AddGroupBtnVisiable = Visibility.Collapsed;
                this.GroupManagerBtnVisiable = Visibility.Visible;
                m_haveDelData = false;
            }            
        }

        /// <summary>
        /// Static, so the selection is shared by every instance of this view model. Each key is a
        /// group id, and its list holds that group's own checkbox entry and its checked device
        /// entries.
        /// </summary>
        private static Dictionary<string, List<CheckBoxParas>> m_CheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        //缓存数据回调    
        private void CallBackGetAllMyGroupData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // The payload is locked while the UI work is queued.
            lock (pArgs)
            {
                // Expected to be the cached groups keyed by id; each becomes a top-level node
                // built with CreatGroupRegionNode2.
                var tempDatas = pArgs as Dictionary<string, CloudRadioMyGroupItem>;
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("加载本地缓存数据到我的分组列表回调",()=>
                {
                    CameraItemCollection.Clear();
                    foreach (var item in tempDatas.Values)
                    {
                        var groupNode = TreeDataManager.Instance().CreatGroupRegionNode2(item, TreeViewArea.CloudRadioGroup);
                        CameraItemCollection.Add(groupNode);
                        // Groups that already have cached devices are passed to
                        // CallBackLoadMyGroupDeviceData, which rebuilds their children and sets
                        // the checkbox state again.
                        if (item.myGroupDeviceModelList != null && item.myGroupDeviceModelList.Count > 0)
                        {
                            //需要再次设置设备的chekbox 显示状态，keep调用接着创建的界面
                            CallBackLoadMyGroupDeviceData(item);
                        }
                    }
                   
                });
                
            }
        }

        //设备数据更新 
        private void CallBackLoadMyGroupData(object pArgs)
        {
            // Hidden on every response, including null ones, so the overlay from RefreshTreeView
            // always clears.
            LoadingVisiable = Visibility.Collapsed;

            if (pArgs == null)
            {
                return;
            }

            var datas = pArgs as Dictionary<string, CloudRadioMyGroupItem>;
            if (datas == null)
            {
                return;
            }

            // Clearing is queued ahead of the per-group additions, so the new nodes are added
            // after the clear.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取我的分组父节点列表数据回调，清空旧节点数据", () =>
            {
                CameraItemCollection.Clear();
            });

            foreach (var item in datas.Values)
            {
                // Each group node is added by its own queued UI action.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取我的分组父节点列表数据回调，异步加载分组节点数据", () =>
                {
                    CameraItemVM groupNode = TreeDataManager.Instance().CreatGroupRegionNode(item, TreeViewArea.CloudRadioGroup);
                    CameraItemCollection.Add(groupNode);
                });
            }

            // A fresh load always ends management mode and resets both buttons.
            this.MyGroupDownStyle = 0;
            this.AddGroupBtnVisiable = Visibility.Collapsed;
            this.GroupManagerBtnVisiable = Visibility.Visible;

            // The empty-list button is hidden first and shown again only if the collection has no
            // nodes when this line runs.
            this.NoDataAddGroupBtnVisiable = Visibility.Collapsed;
            if (CameraItemCollection.Count < 1)
            {
                if(this.NoDataAddGroupBtnVisiable != Visibility.Visible)
                {
                    this.NoDataAddGroupBtnVisiable = Visibility.Visible;
                }                
            }
            // Checkboxes are disabled, matching mode 0.
            DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
        }

        //设备列表数量
        private void CallBackLoadMyGroupDeviceListData(object pArgs)
        {            
            // Hidden before the null check so the overlay clears on every response.
            LoadingVisiable = Visibility.Collapsed;
            if (pArgs == null)
            {
                return;
            }
            S_QueryGroupDeviceCount data = pArgs as S_QueryGroupDeviceCount;            
            TalleViaLogHelper.AddTalleViaLog(data, "70000", S_QueryGroupDeviceCount._URL);
            // Error handling matches CallBackCheckDataDel: -1 shows the server text, other
            // non-zero codes use the shared network message.
            if (data.code != 0)
            {
                if(data.code == -1)
                {
                    MessageBox_Ext.Show(data.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(data);
                }                
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取我的分组设备数量列表数据回调", () =>
            {
                // Each returned group updates its tree node and its cached entry. A count of 5
                // becomes DeviceCount 5 and the label "(5)".
                foreach (var item in data.data.groupInfoList)
                {
                    var groupNode = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, item.id.ToString());
                    if (groupNode != null)
                    {
                        groupNode.DeviceCount = item.deviceCount;
                        groupNode.DeviceCountFormat = string.Format("({0})", item.deviceCount);
                    }

                    //需要保存，keep调用接着创建的界面
                    var myGroupItem = CloudRadioGroupDataMgr.GetMyGroupDataByGroupId(item.id.ToString());
                    // The cache is updated as well, so nodes rebuilt later from cached data show
                    // the same count.
                    if (myGroupItem != null)
                    {
                        myGroupItem.deviceCount = item.deviceCount;
                    }
                }
            });
        }

        //设备的面板请求
        private void CallBackLoadMyGroupDeviceData(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // Expects a CloudRadioMyGroupItem; it is called both from the event and directly from
            // CallBackGetAllMyGroupData.
            CloudRadioMyGroupItem myGroupItem = pArgs as CloudRadioMyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取我的分组设备数据回调", () =>
            {
                // SingleOrDefault assumes group ids in the tree are unique.
                var groupNode = CameraItemCollection.SingleOrDefault(t => t.id == myGroupItem.groupId);
                if (groupNode == null)
                {
                    // Even when the group is missing, the main window loading indicator is
                    // switched off before returning.
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // Children are rebuilt from scratch, so repeated calls for the same group do not
                // add duplicate devices.
                groupNode.Children.Clear();
                groupNode.HasChildren = myGroupItem.hasChildren;
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    foreach (var item in myGroupItem.myGroupDeviceModelList)
                    {
                        var vm = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, TreeViewArea.CloudRadioGroup);
                        // New device nodes copy the group's checked and enabled state, so a
                        // checked group's devices appear checked.
                        vm.IsChecked = groupNode.IsChecked;
                        vm.IsCheckBoxEnable = groupNode.IsCheckBoxEnable;

                        groupNode.Children.Add(vm);
                    }

                    // The group node is passed on to the detail view only when it has devices.
                    EventMgr.TriggerEvent(EventId.CloudRadioTreeToDetail, groupNode);
                }

                //复选框不可用时取消复选业务
                if (MyGroupDownStyle != 0 &&
                    groupNode.IsCheckBoxEnable == false)
                {
                    MyGroupDownStyle = 0;
                    if(this.AddGroupBtnVisiable != Visibility.Collapsed)
                    {
                        this.AddGroupBtnVisiable = Visibility.Collapsed;
                        this.GroupManagerBtnVisiable = Visibility.Visible;
                    }                    
                }
            });
            // Raised after queuing the UI work, on every non-null call.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }
        #endregion

        #region 其他业务
        private bool CheckGroupCountIsOver10()
        {
            // Returns true at 100 or more cached groups: 99 gives false, 100 gives true.
            if (CloudRadioGroupDataMgr.GetAllMyGroupDataList().Keys.Count >= 100)
            {
                return true;
            }
            return false;
        }

        private void CameraItemCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove toggle the empty-list button. A Clear raises Reset on an
            // ObservableCollection, which neither branch handles.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (NoDataAddGroupBtnVisiable == Visibility.Visible)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // The button is shown again only when the last node is removed.
                if (NoDataAddGroupBtnVisiable == Visibility.Collapsed && CameraItemCollection.Count < 1)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }
            }
        }

        private void LeftBtnExcute(object obj)
        {
            // From mode 0 the left button enters mode 1 and enables checkboxes. It then falls
            // through to the mode 2 test, which cannot match on the same click.
            if (MyGroupDownStyle == 0)
            {
                MyGroupDownStyle++;
                AddGroupBtnVisiable = Visibility.Visible;
                GroupManagerBtnVisiable = Visibility.Collapsed;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, true);
            }
            
            // In mode 2 the left button deletes the selection: checked devices are removed from
            // their groups, and fully checked groups are deleted.
            if (MyGroupDownStyle == 2)
            {
                m_haveDelData = false;
                var dialogResult = MessageBox_Ext.ShowDelGroupOKCancel("确认删除分组信息？");
                // As in DelGroupData, only an explicit false cancels.
                if (dialogResult != null && dialogResult != true)
                {
                    return;
                }

                foreach (var groupId in m_CheckedDic.Keys)
                {
                    // A removal request is sent only for groups with at least one checked device
                    // (List3) entry.
                    if (m_CheckedDic[groupId].Count(t => t.treeViewType == (int)CheckBoxTreeViewType.Type_List3) > 0)
                    {
                        var moveDevices = new List<DeviceInfoWithoutOnlineStatus>();

                        foreach (var checkItem in m_CheckedDic[groupId].Where(t => t.treeViewType == (int)CheckBoxTreeViewType.Type_List3))
                        {
                            var deviceCode = checkItem.id;
                            var deviceName = checkItem.name;

                            var device = new DeviceInfoWithoutOnlineStatus()
                            {
                                deviceCode = deviceCode,
                                deviceName = deviceName
                            };
                            moveDevices.Add(device);
                        }

                        // The devices are sent as a JSON array of deviceCode and deviceName pairs,
                        // with the group id in delGroupId.
                        var movedData = JsonConvert.SerializeObject(moveDevices);

                        var moveDataDic = new Dictionary<string, string>();
                        moveDataDic.Add("delGroupId", groupId);                        
                        moveDataDic.Add("delDeviceCodesJson", movedData);

                        HttpMgr.SendPost(S_MoveGroupDeviceInfo._ID, S_MoveGroupDeviceInfo._URL, moveDataDic);
                    }
                }


                var targetGroupIds = new List<string>();
                foreach (var item in m_CheckedDic)
                {
                    // A group is deleted only if its list still holds its own group entry, which
                    // the checkbox callback keeps only while the group itself is checked.
                    if (item.Value.Where(t => t.treeViewType != (int)CheckBoxTreeViewType.Type_List3).Count() >= 1)
                    {
                        var groupEntry = item.Value.Where(t => t.treeViewType != (int)CheckBoxTreeViewType.Type_List3).FirstOrDefault();
                        targetGroupIds.Add(groupEntry.id);
                    }
                }

                if (targetGroupIds != null && targetGroupIds.Count() > 0)
                {
                    var dic = new Dictionary<string, string>();
                    // All groups go in one request as a comma list, e.g. "g1,g3".
                    dic.Add("groupId", string.Join(",", targetGroupIds));
                    // Set before posting so the responses can tell that a delete was part of this
                    // action.
                    m_haveDelData = true;
                    HttpMgr.SendPost(S_CloudRadioDeleteGroupInfo._ID, S_CloudRadioDeleteGroupInfo._URL, dic);
                }
                
                return;
            }
        }

        private void RightBtnExcute(object obj)
        {
            // From mode 1 the right button leaves management mode, hiding checkboxes and clearing
            // partial flags.
            if (MyGroupDownStyle == 1)
            {
                MyGroupDownStyle--;
                AddGroupBtnVisiable = Visibility.Collapsed;
                GroupManagerBtnVisiable = Visibility.Visible;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
                DeviceTreeFunction.SetGroupIsMult(CameraItemCollection, false);

                // With no groups, the empty-list add button is shown again.
                if (CameraItemCollection.Count < 1)
                {
                    if (this.NoDataAddGroupBtnVisiable != Visibility.Visible)
                    {
                        this.NoDataAddGroupBtnVisiable = Visibility.Visible;
                    }
                    return;
                }
            }
            else if (MyGroupDownStyle == 2)
            {
                // From mode 2 it cancels the selection: checkboxes are hidden and unchecked, and
                // setting mode 0 empties m_CheckedDic.
                MyGroupDownStyle = 0;
                AddGroupBtnVisiable = Visibility.Collapsed;
                GroupManagerBtnVisiable = Visibility.Visible;
                DeviceTreeFunction.SetDeviceTreeCheckBoxEnable(CameraItemCollection, false);
                DeviceTreeFunction.SetDeviceTreeCheckBoxCheck(CameraItemCollection, false);
                DeviceTreeFunction.SetGroupIsMult(CameraItemCollection, false);
            }
        }
        #endregion

        /// <summary>
        /// Left empty; setup happens in the constructor and in AddListener.
        /// </summary>
        public override void Init()
        {
        }
    }
}
