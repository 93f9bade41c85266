/*
 * Backs a group-call intercom panel: it holds the device rows of one chosen group, their
 * checkboxes, and counters of selected and talking devices, and it opens or closes intercom
 * sessions for those rows in batches. Commands check the selection, the row states and the
 * GroupDataMgr.g_MaxGroupCount limit, then run each row's AudioIntercomGroupCall open or close on
 * a background task and report the outcome through MessageBox_Ext. DeviceStateType is the shared
 * state: rows start at 1 or 0 from online status, go to 3 while queued to open, become 2 after a
 * successful open, and return to DeviceOnlineState after a successful close. Listeners registered
 * in the constructor refill or clear the list. When the window closes they are removed, after open
 * sessions have been closed without prompts.
 */
using IModelDataHandle.NetData.AlroRen;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.GroupCallPage.Add;

namespace CyveNo.Views.GroupCallPage.VM
{
    /// <summary>
    /// View model for the group-call panel; the rows, the two checkbox levels and the talking
    /// counter must stay consistent, because the batch commands read them to decide which devices
    /// to open or close.
    /// </summary>
    public class GroupCallVM : ViewModelBase
    {
        /// <summary>
        /// Starts true and is later set from the bool payload of the NotifyGroupCallDataIsNone
        /// event.
        /// </summary>
        private bool _isShownAddGroup = true;
        public bool IsShownAddGroup
        {
            get { return _isShownAddGroup; }
            set
            {
                _isShownAddGroup = value;
                this.OnPropertyChanged(() => IsShownAddGroup);
            }
        }

        private bool _isChecked;
        /// <summary>
        /// Select-all flag that SwitchCheckedExcute toggles; the batch open and close paths reset
        /// it to false after they clear the row checkboxes.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                this.OnPropertyChanged(() => IsChecked);

                // Only a true value clears IsAnyChecked; setting IsChecked to false leaves
                // IsAnyChecked as it was.
                if (IsChecked)
                {
                    IsAnyChecked = !IsChecked;
                }
            }
        }

        /// <summary>
        /// The initial text is replaced in the constructor with one built from
        /// GroupDataMgr.g_MaxGroupCount, so the shown limit follows that value.
        /// </summary>
        private string _maxGroupCallTipStr = "支持最多32路设备同时对讲";
        public string MaxGroupCallTipStr
        {
            get { return _maxGroupCallTipStr; }
            set
            {
                _maxGroupCallTipStr = value;
                this.OnPropertyChanged(() => MaxGroupCallTipStr);
            }
        }

        /// <summary>
        /// Within this class it is written only by the IsChecked setter, which sets it to false.
        /// </summary>
        private bool _isAnyChecked;
        public bool IsAnyChecked
        {
            get { return _isAnyChecked; }
            set
            {
                _isAnyChecked = value;
                this.OnPropertyChanged(() => IsAnyChecked);
            }
        }

        /// <summary>
        /// Rows are replaced through Clear and Add rather than the setter, so views bound to the
        /// collection keep the same instance and receive change notifications.
        /// </summary>
        private ObservableCollection<GroupCallDeviceModel> _groupCallDeviceModelList = new ObservableCollection<GroupCallDeviceModel>();
        public ObservableCollection<GroupCallDeviceModel> GroupCallDeviceModelList
        {
            get { return _groupCallDeviceModelList; }
            set
            {
                _groupCallDeviceModelList = value;
                this.OnPropertyChanged(() => GroupCallDeviceModelList);
            }
        }

        private string _groupCallName;
        public string GroupCallName
        {
            get { return _groupCallName; }
            set
            {
                _groupCallName = value;
                this.OnPropertyChanged(() => GroupCallName);
            }
        }

        /// <summary>
        /// Holds display text such as "(5)", built from CameraItemVM.DeviceCount when a group is
        /// loaded; it is not a number.
        /// </summary>
        private string _groupCallCount;
        public string GroupCallCount
        {
            get { return _groupCallCount; }
            set
            {
                _groupCallCount = value;
                this.OnPropertyChanged(() => GroupCallCount);
            }
        }


        /// <summary>
        /// Number of rows with an open intercom session: successful opens add one and successful
        /// closes subtract one, and the reset paths set it to 0.
        /// </summary>
        private int _groupCallDeviceOnlineCount;
        public int GroupCallDeviceOnlineCount
        {
            get { return _groupCallDeviceOnlineCount; }
            set
            {
                _groupCallDeviceOnlineCount = value;
                this.OnPropertyChanged(() => GroupCallDeviceOnlineCount);

                // Example: a value of 3 shows "3个设备对讲中..." and triggers both lock events with
                // false; 0 or a negative value clears the text and triggers them with true.
                if (GroupCallDeviceOnlineCount <= 0)
                {
                    GroupCallDeviceOnline = "";
                    EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);
                    EventMgr.TriggerEvent(EventId.NotifyLockGroupViewControl, true);
                }
                else
                {
                    GroupCallDeviceOnline = GroupCallDeviceOnlineCount.ToString() + "个设备对讲中...";
                    EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, false);
                    EventMgr.TriggerEvent(EventId.NotifyLockGroupViewControl, false);
                }

            }
        }

        private string _groupCallDeviceOnline;
        public string GroupCallDeviceOnline
        {
            get { return _groupCallDeviceOnline; }
            set
            {
                _groupCallDeviceOnline = value;
                this.OnPropertyChanged(() => GroupCallDeviceOnline);
            }
        }

        /// <summary>
        /// Number of rows whose IsSingleChecked is set; the toggle commands keep it in step, and
        /// the batch paths zero it after unchecking the rows.
        /// </summary>
        private int _groupCallChooseDeviceCount;
        public int GroupCallChooseDeviceCount
        {
            get { return _groupCallChooseDeviceCount; }
            set
            {
                _groupCallChooseDeviceCount = value;
                this.OnPropertyChanged(() => GroupCallChooseDeviceCount);

                // Example: 2 yields "已勾选2个设备"; 0 or below gives an empty string, which hides the
                // hint.
                if (GroupCallChooseDeviceCount > 0)
                {
                    GroupCallChooseDevice = "已勾选" + GroupCallChooseDeviceCount.ToString() + "个设备";
                }
                else
                {
                    GroupCallChooseDevice = "";
                }
            }
        }

        private string _groupCallChooseDevice;
        public string GroupCallChooseDevice
        {
            get { return _groupCallChooseDevice; }
            set
            {
                _groupCallChooseDevice = value;
                this.OnPropertyChanged(() => GroupCallChooseDevice);
            }
        }

        /// <summary>
        /// Last close task started by MoreCloseGroupCall; a second close request is ignored while
        /// this task is still running.
        /// </summary>
        private Task<bool> taskCloseTask;

        public CommandBase AddGroupCmd { get; set; }
        public CommandBase CloseGourpCallCmd { get; set; }
        public CommandBase MoreOpenGroupCallCmd { get; set; }
        public CommandBase MoreCloseGroupCallCmd { get; set; }
        public CommandBase SwitchSingleCheckedCmd { get; set; }
        public CommandBase SwitchCheckedCmd { get; set; }

        /// <summary>
        /// Base key for the device-type cache used by the older open path; CallBackGetDeviceType
        /// writes under the current value of this field.
        /// </summary>
        private string _cacheUrlKey = "GroupCallVM";
        /// <summary>
        /// Commands are bound first and the event listeners registered next, so the instance reacts
        /// to group events as soon as it is built; RemoveListen undoes the registration.
        /// </summary>
        public GroupCallVM()
        {
            AddGroupCmd = new CommandBase(AddGroupExcute);
            CloseGourpCallCmd = new CommandBase(CloseGourpCallExcute);
            MoreOpenGroupCallCmd = new CommandBase(MoreOpenGroupCallExcute);
            MoreCloseGroupCallCmd = new CommandBase(MoreCloseGroupCallExcute);
            SwitchSingleCheckedCmd = new CommandBase(SwitchSingleCheckedExcute);
            SwitchCheckedCmd = new CommandBase(SwitchCheckedExcute);

            AddListener();

            MaxGroupCallTipStr = string.Format("支持最多{0}路设备同时对讲", GroupDataMgr.g_MaxGroupCount);
        }

        /// <summary>
        /// Shows the add-group dialog unless the custom-group limit checked by
        /// CheckGroupCountIsOver10 is reached, in which case a limit message is shown instead.
        /// </summary>
        private void AddGroupExcute(object obj)
        {
            if (CheckGroupCountIsOver10())
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加分组数量限制弹窗", () =>
                {
                    MessageBox_Ext.Show("自定义分组不能超出10个");
                });

                return;
            }

            // The dialog is created and shown modally inside
            // AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke, at a fixed 580 by 260 size and centred
            // on screen.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加分组弹窗", () =>
            {
                AddGroupCtrl addGroupCtrl = new AddGroupCtrl();
                addGroupCtrl.Width = 580;
                addGroupCtrl.Height = 260;
                addGroupCtrl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                addGroupCtrl.ShowDialog();
            });
        }


        /// <summary>
        /// Closes every talking device in the group. obj is an optional bool that controls the
        /// result prompts: null means show them, and RemoveListen passes false to close silently.
        /// </summary>
        public void CloseGourpCallExcute(object obj)
        {
            var IsTips = true;
            if (obj != null)
            {
                IsTips = Convert.ToBoolean(obj);
            }

            if (GroupCallDeviceModelList != null && GroupCallDeviceModelList.Count > 0)
            {
                // States 2 and 3 both count as in a session: 3 is set when a row is queued for
                // opening and 2 after the open succeeds, so rows still opening are also closed.
                var groupCallDeviceOnlineList = GroupCallDeviceModelList.Where(p => p.DeviceStateType == 2 || p.DeviceStateType == 3);
                long groupCallDeviceOnlineCounts = groupCallDeviceOnlineList.Count();//设备对讲状态的数量
                if (groupCallDeviceOnlineCounts < 1)
                {
                    if (IsTips)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("没有设备在对讲中。");
                    }

                    return;
                }

                //批量关闭UserBehavior
                TalleViaLogHelper.AddTalleViaLog(null, "100000", "", "pc_realtimeCall_batchCloseTalkBtn", "", null);

                // IsAllClose true makes MoreCloseGroupCall ignore the checkboxes and close each
                // row in state 2 or 3.
                this.MoreCloseGroupCall(IsTips, true);//关闭所有对讲
            }
        }


        /// <summary>
        /// Batch open that first fetches each selected device's type over HTTP before opening with
        /// OpenAudioIntercomOld; it makes the same checks as MoreOpenGroupCallExcute before doing
        /// any work.
        /// </summary>
        private void MoreOpenGroupCallExcuteOld(object obj)
        {
            if (GroupCallDeviceModelList != null && GroupCallDeviceModelList.Count > 0)
            {
                if (GroupCallChooseDeviceCount == 0)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("没有选中任何设备。");
                    return;
                }

                // This test counts rows in state 1 or -1 across the whole list, checked or not;
                // the loop below then counts only the checked ones.
                if (GroupCallDeviceModelList.Where(p => p.DeviceStateType == 1 || p.DeviceStateType == -1).Count() < 1)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("选中设备状态不支持打开对讲。");
                    return;
                }
                else
                {
                    var tempGroupCallDeviceOnlineCount = 0;

                    foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                    {
                        if (groupCallDeviceModel.IsSingleChecked)
                        {
                            if (groupCallDeviceModel.DeviceStateType == 1 || groupCallDeviceModel.DeviceStateType == -1)
                            {
                                tempGroupCallDeviceOnlineCount += 1;
                            }
                        }
                    }

                    // Example: with g_MaxGroupCount 32, 30 devices already talking and 3 checked
                    // openable rows, 30 + 3 = 33 exceeds the limit, so nothing opens and the user
                    // is asked to select fewer.
                    if (GroupCallDeviceOnlineCount + tempGroupCallDeviceOnlineCount > GroupDataMgr.g_MaxGroupCount)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show(string.Format("支持最多{0}路设备同时对讲，请减少选中设备数量。", GroupDataMgr.g_MaxGroupCount));
                        return;
                    }

                    // Refuses to open when LumiSoft's AudioIn reports no capture devices, since
                    // the sessions need a microphone.
                    if (LumiSoft.Net.Media.AudioIn.Devices.Length == 0)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("未检测到麦克风");
                        return;
                    }

                    var m_groupCallDeviceModelList = new List<GroupCallDeviceModel>();

                    // Runs the device-type lookups on a thread-pool task so the waits for the HTTP
                    // replies happen off the calling thread; the task returns whether at least one
                    // checked row was openable.
                    var taskSetDeviceType = Task<bool>.Factory.StartNew(() =>
                    {
                        var IsExist = false;
                        foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                        {
                            if (groupCallDeviceModel.IsSingleChecked)
                            {
                                if (groupCallDeviceModel.DeviceStateType == 1 || groupCallDeviceModel.DeviceStateType == -1)
                                {
                                    _cacheUrlKey = _cacheUrlKey + groupCallDeviceModel.DeviceCode;
                                    // The type is requested only when nothing is cached under the
                                    // key. The request is sent with the device code as extra data,
                                    // and CallBackGetDeviceType stores the reply under
                                    // _cacheUrlKey; the loop polls every 5 ms until that value
                                    // appears.
                                    if (CodingHelper.GetCache(_cacheUrlKey) == null)
                                    {
                                        CodingHelper.SetCache(_cacheUrlKey, null);
                                        EventMgr.AddListener(S_GetDeviceType_Pro._ID, CallBackGetDeviceType);
                                        Dictionary<string, string> parastr = new Dictionary<string, string>();
                                        parastr.Add("deviceCode", groupCallDeviceModel.DeviceCode);
                                        HttpMgr.SendPost(S_GetDeviceType_Pro._ID, S_GetDeviceType_Pro._URL, parastr, new object[] { groupCallDeviceModel.DeviceCode });
                                        while (CodingHelper.GetCache(_cacheUrlKey) == null)
                                        {
                                            Thread.Sleep(5);
                                        }
                                    }
                                    // The callback stores "0" for a type of -1, so the value
                                    // converted here is the reported type or 0.
                                    groupCallDeviceModel.DeviceType = Convert.ToInt32(CodingHelper.GetCache(_cacheUrlKey));

                                    IsExist = true;
                                    // State 3 marks the row as queued for opening; the close paths
                                    // also treat 3 as in a session.
                                    groupCallDeviceModel.DeviceStateType = 3;

                                    m_groupCallDeviceModelList.Add(groupCallDeviceModel);
                                }
                            }
                            //勾选统一取消
                            groupCallDeviceModel.IsSingleChecked = false;
                        }
                        // The checkbox state is reset inside the task after every row has been
                        // unchecked, so the selection count and select-all flag match the rows.
                        IsChecked = false;//勾选取消
                        GroupCallChooseDeviceCount = 0;

                        return IsExist;
                    });

                    // The continuation runs after the lookups: it warns when no checked row was
                    // openable, otherwise it starts the open batch on another task.
                    taskSetDeviceType.GetAwaiter().OnCompleted(() =>
                    {
                        if (!taskSetDeviceType.Result)
                        {
                            CyveNo.ViewModels.MessageBox_Ext.Show("选中设备不支持对讲功能。");
                        }
                        else
                        {
                            AsyncExecuteHelper.CreateTask("批量打开设备对讲", () =>
                            {
                                var time_Statr = DateTime.Now;//开始时间
                                // Shows the main-window loading state and triggers
                                // NotifyLockGroupCallControl with false for the batch; the end of
                                // the task triggers both again with the opposite values.
                                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                                EventMgr.TriggerEvent(EventId.NotifyLockGroupCallControl, false);

                                //批量打开UserBehavior
                                TalleViaLogHelper.AddTalleViaLog(null, "100000", "", "pc_realtimeCall_batchOpenTalkBtn", "", null);

                                var openCount = 0;

                                m_groupCallDeviceModelList.ForEach(item =>
                                {
                                    var task_OpenAudioIntercom = OpenAudioIntercomOld(item);
                                    openCount++;
                                    // Reading Result blocks until this device's open finishes, so
                                    // devices open one after another; success sets state 2 and
                                    // adds one to the talking count, failure sets -1.
                                    if (task_OpenAudioIntercom.Result)
                                    {
                                        item.DeviceStateType = 2;

                                        GroupCallDeviceOnlineCount += 1;
                                    }
                                    else
                                    {
                                        item.DeviceStateType = -1;
                                    }

                                });
                                while (openCount != m_groupCallDeviceModelList.Count)
                                {
                                    Task.Delay(50);
                                }
                                var time_End = DateTime.Now;//结束时间
                                // Logs the elapsed time of the batch from the two DateTime.Now
                                // samples.
                                Console.WriteLine($"打开{m_groupCallDeviceModelList.Count}个设备对讲总耗时：{time_End.Subtract(time_Statr)}");
                                var dicData = new Dictionary<string, int>()
                                {
                                    {
                                        "GroupCallDeviceOnlineCount" , GroupCallDeviceOnlineCount
                                    }
                                };
                                var countStr = JsonHelper.JsonSerializerByObj(dicData, false);
                                //当前对讲设备数量        UserBehavior
                                TalleViaLogHelper.AddTalleViaLog(null, "100000", "", "pc_realtimeCall_TalkDeviceCounts", "", countStr);

                                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                                EventMgr.TriggerEvent(EventId.NotifyLockGroupCallControl, true);
                            });
                        }
                    });


                }
            }
        }

        /// <summary>
        /// Current batch open: it repeats the selection, limit and microphone checks, queues the
        /// checked openable rows, then opens them one by one on a background task and sets each
        /// row's state from the result code.
        /// </summary>
        private void MoreOpenGroupCallExcute(object obj)
        {
            if (GroupCallDeviceModelList != null && GroupCallDeviceModelList.Count > 0)
            {
                if (GroupCallChooseDeviceCount == 0)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("没有选中任何设备。");
                    return;
                }

                // As in the older path, this counts rows in state 1 or -1 across the whole list;
                // the checked-only count follows.
                if (GroupCallDeviceModelList.Where(p => p.DeviceStateType == 1 || p.DeviceStateType == -1).Count() < 1)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("选中设备状态不支持打开对讲。");
                    return;
                }
                else
                {
                    var tempGroupCallDeviceOnlineCount = 0;

                    foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                    {
                        if (groupCallDeviceModel.IsSingleChecked)
                        {
                            if (groupCallDeviceModel.DeviceStateType == 1 || groupCallDeviceModel.DeviceStateType == -1)
                            {
                                tempGroupCallDeviceOnlineCount += 1;
                            }
                        }
                    }

                    // The limit counts devices already talking plus the checked openable rows,
                    // e.g. 28 talking + 5 checked = 33, refused when g_MaxGroupCount is 32.
                    if (GroupCallDeviceOnlineCount + tempGroupCallDeviceOnlineCount > GroupDataMgr.g_MaxGroupCount)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show(string.Format("支持最多{0}路设备同时对讲，请减少选中设备数量。", GroupDataMgr.g_MaxGroupCount));
                        return;
                    }

                    if (LumiSoft.Net.Media.AudioIn.Devices.Length == 0)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("未检测到麦克风");
                        return;
                    }

                    var m_groupCallDeviceModelList = new List<GroupCallDeviceModel>();

                    var taskSetDeviceType = Task<bool>.Factory.StartNew(() =>
                    {
                        var IsExist = false;

                        // The selection pass runs through
                        // AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke because it changes bound
                        // rows and the selection properties: checked rows in state 1 or -1 move to
                        // 3 and are collected, and every row is unchecked.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查分组设备是否勾选", () =>
                        {
                            foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                            {
                                if (groupCallDeviceModel.IsSingleChecked)
                                {
                                    if (groupCallDeviceModel.DeviceStateType == 1 || groupCallDeviceModel.DeviceStateType == -1)
                                    {
                                        IsExist = true;
                                        groupCallDeviceModel.DeviceStateType = 3;

                                        m_groupCallDeviceModelList.Add(groupCallDeviceModel);
                                    }
                                }
                                //勾选统一取消
                                groupCallDeviceModel.IsSingleChecked = false;
                            }
                            IsChecked = false;//勾选取消
                            GroupCallChooseDeviceCount = 0;

                        });

                        return IsExist;
                    });

                    // The open batch starts only when the selection task returned true; otherwise
                    // nothing further happens and no message is shown.
                    taskSetDeviceType.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskSetDeviceType.Result)
                        {
                            try
                            {
                                AsyncExecuteHelper.CreateTask("批量打开对讲", () =>
                                {
                                    // NotifyLockGroupCallControl is triggered with false at the
                                    // start of the batch and with true at its end or in the catch
                                    // below.
                                    EventMgr.TriggerEvent(EventId.NotifyLockGroupCallControl, false);

                                    //批量打开UserBehavior
                                    TalleViaLogHelper.AddTalleViaLog(null, "100000", "", "pc_realtimeCall_batchOpenTalkBtn", "", null);

                                    Task.Delay(10);
                                    var openCount = 0;

                                    m_groupCallDeviceModelList.ForEach(item =>
                                    {
                                        // OpenAudioIntercom returns result 0 without reopening
                                        // when the session is already open, so such rows also
                                        // count as successes here.
                                        var task_OpenAudioIntercom = OpenAudioIntercom(item);
                                        // Result blocks until the open finishes. Code 0 sets state
                                        // 2 and adds one to the talking count; 1 restores the
                                        // row's online state; 4 keeps 4 as the state; any other
                                        // code sets -1. Each branch increments openCount.
                                        switch (task_OpenAudioIntercom.Result.result)
                                        {
                                            //成功
                                            case 0:
                                                openCount++;
                                                item.DeviceStateType = 2;
                                                GroupCallDeviceOnlineCount += 1;
                                                break;
                                            //失败 
                                            case 1:
                                                {
                                                    openCount++;
                                                    item.DeviceStateType = item.DeviceOnlineState;
                                                    break;
                                                }
                                            //单播模式
                                            case 4:
                                                {
                                                    openCount++;
                                                    item.DeviceStateType = 4;
                                                    break;
                                                }
                                            default:
                                                {
                                                    openCount++;
                                                    item.DeviceStateType = -1;
                                                    break;
                                                }
                                        }
                                    });
                                    while (openCount != m_groupCallDeviceModelList.Count)
                                    {
                                        Task.Delay(50);
                                    }

                                    Task.Delay(500);

                                    // Logs the talking count after the batch as a JSON object
                                    // keyed GroupCallDeviceOnlineCount, e.g.
                                    // {"GroupCallDeviceOnlineCount":5}.
                                    var dicData = new Dictionary<string, int>()
                            {
                                {
                                    "GroupCallDeviceOnlineCount" , GroupCallDeviceOnlineCount
                                }
                            };
                                    var countStr = JsonHelper.JsonSerializerByObj(dicData, false);
                                    //当前对讲设备数量        UserBehavior
                                    TalleViaLogHelper.AddTalleViaLog(null, "100000", "", "pc_realtimeCall_TalkDeviceCounts", "", countStr);

                                    EventMgr.TriggerEvent(EventId.NotifyLockGroupCallControl, true);

                                });
                            }
                            catch (Exception ex)
                            {
                                // On an exception NotifyLockGroupCallControl is triggered with
                                // true again and the error is logged.
                                EventMgr.TriggerEvent(EventId.NotifyLockGroupCallControl, true);

                                LogHelper.WriteLog("实时群呼-批量打开对讲发生异常：" + ex.ToString(), LogType.ERROR);

                            }

                        }
                    });
                }
            }
        }

        /// <summary>
        /// Closes only the checked rows that are in a session; it needs a selection, and it needs
        /// at least one row in state 2 or 3.
        /// </summary>
        private void MoreCloseGroupCallExcute(object obj)
        {
            if (GroupCallDeviceModelList != null && GroupCallDeviceModelList.Count > 0)
            {
                if (GroupCallChooseDeviceCount == 0)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("没有选中任何设备。");
                    return;
                }

                // This test looks at the whole list; MoreCloseGroupCall then narrows the close to
                // checked rows because IsAllClose is false.
                var listGCD = GroupCallDeviceModelList.Where(
                            p => (p.DeviceStateType == 2 || p.DeviceStateType == 3));
                if (listGCD.Count() < 1)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("选中设备没有在对讲中。");
                    return;
                }

                //批量关闭UserBehavior
                TalleViaLogHelper.AddTalleViaLog(null, "100000", "", "pc_realtimeCall_batchCloseTalkBtn", "", null);

                // Prompts are always shown for a selective close, and IsAllClose false limits the
                // close to checked rows.
                this.MoreCloseGroupCall(true, false);
            }
        }

        /// <summary>
        /// Shared close routine. IsAllClose chooses between every in-session row and only the
        /// checked ones, and IsTips controls the prompts for a full close; a selective close always
        /// prompts. Outcomes are counted in locals that the continuation reads.
        /// </summary>
        private void MoreCloseGroupCall(bool IsTips, bool IsAllClose)
        {
            if (taskCloseTask != null && !taskCloseTask.IsCompleted)
            {
                return;
            }

            int suceessCount = 0;
            int closeCount = 0;
            int closeCallCount = 0;

            // The loading state is shown before the task starts and cleared in the continuation.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            taskCloseTask = Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    // First pass: CancelWalk stops audio for each targeted session before any
                    // session is closed, so no device keeps receiving audio while the slower
                    // closes run one by one.
                    foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                    {
                        if (groupCallDeviceModel.DeviceStateType == 2 || groupCallDeviceModel.DeviceStateType == 3)
                        {
                            if (IsAllClose)
                            {
                                groupCallDeviceModel.m_AudioIntercomGroupCall?.CancelWalk();
                                LogHelper.WriteLog($"设备码：{groupCallDeviceModel.DeviceCode},设备名:{groupCallDeviceModel.DeviceName} 不再发送音频数据", LogType.DEBUG);
                            }
                            else if (groupCallDeviceModel.IsSingleChecked)
                            {
                                groupCallDeviceModel.m_AudioIntercomGroupCall?.CancelWalk();
                                LogHelper.WriteLog($"设备码：{groupCallDeviceModel.DeviceCode},设备名:{groupCallDeviceModel.DeviceName} 不再发送音频数据", LogType.DEBUG);
                            }
                        }
                    }

                    // Second pass: each targeted row is closed in turn. closeCount counts
                    // attempts, closeCallCount counts finished attempts and suceessCount counts
                    // successes.
                    foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                    {
                        if (groupCallDeviceModel.DeviceStateType == 2 || groupCallDeviceModel.DeviceStateType == 3)
                        {
                            if (IsAllClose)
                            {
                                closeCount++;
                                var task_CloseAudioIntercom = CloseAudioIntercom(groupCallDeviceModel);

                                // Result blocks until the close finishes; on success the row
                                // returns to the state saved when the group was loaded and the
                                // talking count drops by one, which can unlock the preview and
                                // group controls once it reaches 0.
                                if (task_CloseAudioIntercom.Result)
                                {
                                    closeCallCount++;
                                    suceessCount++;
                                    groupCallDeviceModel.DeviceStateType = groupCallDeviceModel.DeviceOnlineState;
                                    GroupCallDeviceOnlineCount -= 1;
                                }
                                else
                                {
                                    closeCallCount++;
                                }
                                LogHelper.WriteLog($"设备码：{groupCallDeviceModel.DeviceCode},设备名:{groupCallDeviceModel.DeviceName} 关闭语音对讲结果为:{task_CloseAudioIntercom.Result.ToString()}", LogType.DEBUG);

                            }
                            else if (groupCallDeviceModel.IsSingleChecked)
                            {
                                closeCount++;
                                var task_CloseAudioIntercom = CloseAudioIntercom(groupCallDeviceModel);

                                if (task_CloseAudioIntercom.Result)
                                {
                                    closeCallCount++;
                                    suceessCount++;
                                    groupCallDeviceModel.DeviceStateType = groupCallDeviceModel.DeviceOnlineState;
                                    GroupCallDeviceOnlineCount -= 1;
                                }
                                else
                                {
                                    closeCallCount++;
                                }
                                LogHelper.WriteLog($"设备码：{groupCallDeviceModel.DeviceCode},设备名:{groupCallDeviceModel.DeviceName} 关闭语音对讲结果为:{task_CloseAudioIntercom.Result.ToString()}", LogType.DEBUG);

                            }

                            Task.Delay(20);
                        }
                        //勾选统一取消
                        groupCallDeviceModel.IsSingleChecked = false;
                    }
                    IsChecked = false;//勾选取消
                    GroupCallChooseDeviceCount = 0;


                    while (closeCount != closeCallCount)
                    {
                        Task.Delay(50);
                    }
                    // True means at least one row was targeted; the continuation uses it to choose
                    // between result prompts and the no-device message.
                    return closeCount > 0;
                }
                catch (Exception ex)
                {
                    // An exception shows its text and returns false, which the continuation treats
                    // as nothing closed.
                    MessageBox_Ext.Show(ex.ToString());
                    return false;
                }
            });

            // Example: 4 attempted and 3 succeeded gives the partial-failure message; 4 of 4 gives
            // the success message, and for a full close this also forces the talking count to 0.
            taskCloseTask.GetAwaiter().OnCompleted(() =>
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);

                if (taskCloseTask.Result)
                {
                    if (IsAllClose)
                    {
                        if (IsTips)
                        {
                            if (suceessCount == 0)
                            {
                                MessageBox_Ext.Show("关闭群呼失败。");
                            }
                            else if (suceessCount != closeCount)
                            {
                                MessageBox_Ext.Show("部分设备关闭对讲失败。");
                            }
                            else
                            {
                                MessageBox_Ext.Show("关闭群呼成功。");
                                GroupCallDeviceOnlineCount = 0;
                            }
                        }
                    }
                    else
                    {
                        if (suceessCount == 0)
                        {
                            MessageBox_Ext.Show("批量关闭对讲失败。");
                        }
                        else if (suceessCount != closeCount)
                        {
                            MessageBox_Ext.Show("部分设备关闭对讲失败。");
                        }
                        else
                        {
                            MessageBox_Ext.Show("批量关闭对讲成功。");
                        }
                    }
                }
                else
                {
                    // False after a selective close means no checked row was in a session, so that
                    // message is shown; a full close with no targets stays silent.
                    if (!IsAllClose)
                    {
                        MessageBox_Ext.Show("选中设备没有在对讲中。");
                    }
                }

            });

        }


        /// <summary>
        /// Toggles one row. obj is the clicked Border whose DataContext is the row, and the
        /// selection count moves with the new state without going below 0.
        /// </summary>
        public void SwitchSingleCheckedExcute(object obj)
        {
            Border border = obj as Border;
            if (border != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("单个勾选群呼分组设备", () =>
                {
                    GroupCallDeviceModel gcdm = border.DataContext as GroupCallDeviceModel;
                    if (gcdm != null)
                    {
                        // Single toggles do not check g_MaxGroupCount, so more rows than the limit
                        // can be checked this way; SwitchCheckedExcute and the open checks deal
                        // with that.
                        gcdm.IsSingleChecked = !gcdm.IsSingleChecked;
                        if (gcdm.IsSingleChecked)
                        {
                            GroupCallChooseDeviceCount += 1;
                        }
                        else
                        {
                            if (GroupCallChooseDeviceCount > 0)
                            {
                                GroupCallChooseDeviceCount -= 1;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Select-all toggle: a true IsChecked checks rows up to g_MaxGroupCount in list order,
        /// keeping rows already checked, and false unchecks every row and sets the count to 0.
        /// </summary>
        private void SwitchCheckedExcute(object obj)
        {
            IsChecked = !IsChecked;

            if (GroupCallDeviceModelList != null && GroupCallDeviceModelList.Count > 0)
            {
                var groupCallDeviceModelChooseNumber = GroupCallDeviceModelList.Where(p => p.IsSingleChecked).Count();//已勾选的设备数量

                // Case where more rows than the limit are already checked: checked states are
                // rebuilt from list order, so the first g_MaxGroupCount rows end up checked and
                // the rest unchecked, whatever was checked before.
                if (groupCallDeviceModelChooseNumber > GroupDataMgr.g_MaxGroupCount)
                {
                    int CountCurrent = 0;


                    foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                    {
                        if (IsChecked && CountCurrent < GroupDataMgr.g_MaxGroupCount)
                        {
                            CountCurrent++;
                            groupCallDeviceModel.IsSingleChecked = IsChecked;
                        }
                        else
                        {
                            groupCallDeviceModel.IsSingleChecked = false;
                        }
                    }
                    GroupCallChooseDeviceCount = IsChecked ? CountCurrent : 0;
                    return;
                }


                // Example: limit 32, 5 rows already checked, 40 rows in total. The checked rows
                // are skipped, and unchecked rows are checked while countCurrent + 5 < 32, which
                // adds 27; the rest stay unchecked and the count becomes 32.
                int countCurrent = 0;
                foreach (GroupCallDeviceModel groupCallDeviceModel in GroupCallDeviceModelList)
                {
                    if (groupCallDeviceModel.IsSingleChecked && IsChecked)
                    {
                        continue;
                    }
                    if (IsChecked && countCurrent + groupCallDeviceModelChooseNumber < GroupDataMgr.g_MaxGroupCount)
                    {
                        countCurrent++;
                        groupCallDeviceModel.IsSingleChecked = IsChecked;
                    }
                    else
                    {
                        groupCallDeviceModel.IsSingleChecked = false;
                    }
                }
                GroupCallChooseDeviceCount = IsChecked ? countCurrent + groupCallDeviceModelChooseNumber : 0;
            }
        }


        /// <summary>
        /// A null payload is ignored; otherwise the bool payload decides whether the add-group
        /// prompt is shown.
        /// </summary>
        private void NotifyGroupCallDataIsNoneCallBack(object obj)
        {
            if (obj == null)
            {
                return;
            }

            this.IsShownAddGroup = Convert.ToBoolean(obj);//数据为空
        }

        /// <summary>
        /// Loads a double-clicked group into the panel. It is refused while any device is talking,
        /// because the rows hold the open sessions.
        /// </summary>
        private void NotifyDoubleClickItemToGroupCallListCallBack(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (GroupCallDeviceOnlineCount > 0)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("正在实时群呼中，不支持该操作。请先关闭群呼！");
                return;
            }

            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            // The payload must be a CameraItemVM, whose Children become the device rows.
            CameraItemVM cameraItemVM = obj as CameraItemVM;
            if (cameraItemVM == null)
            {
                return;
            }

            // The selection, the talking count and the rows are reset before the new group's name
            // and count text are set.
            this.IsChecked = false;
            this.GroupCallDeviceOnlineCount = 0;
            this.GroupCallChooseDeviceCount = 0;
            GroupCallDeviceModelList.Clear();
            GroupCallName = cameraItemVM.DisplayName;
            GroupCallCount = "(" + cameraItemVM.DeviceCount.ToString() + ")";

            if (cameraItemVM.Children.Count > 0)
            {
                foreach (CameraItemVM cameraItem in cameraItemVM.Children)
                {
                    GroupCallDeviceModel groupCallDeviceModel = new GroupCallDeviceModel();
                    groupCallDeviceModel.DeviceCode = cameraItem.id;
                    groupCallDeviceModel.DeviceName = cameraItem.DisplayName;
                    // DeviceStateType and DeviceOnlineState both start as 1 for online and 0 for
                    // offline; DeviceOnlineState is kept so a failed open or a successful close
                    // can restore it.
                    groupCallDeviceModel.DeviceStateType = cameraItem.onlineStatus?1:0;
                    groupCallDeviceModel.DeviceOnlineState = cameraItem.onlineStatus ? 1 : 0;
                    groupCallDeviceModel.DeviceStateImg = cameraItem.IconSource;
                    groupCallDeviceModel.IsSingleChecked = false;
                    // Each row carries its own command bound to SwitchSingleCheckedExcute, so
                    // clicks on a row go through the same toggle and counting logic.
                    groupCallDeviceModel.SwitchSingleCheckedCmd = new CommandBase(SwitchSingleCheckedExcute);
                    GroupCallDeviceModelList.Add(groupCallDeviceModel);
                }
            }

            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);

        }

        /// <summary>
        /// Clears the panel when groups are refreshed, running the reset through
        /// AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke; setting the talking count to 0 also
        /// triggers the lock events with true.
        /// </summary>
        private void NotifyRefreshGroupViewControlCallBack(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("刷新群呼分组时清空设备列表", () =>
            {
                this.IsChecked = false;
                this.GroupCallDeviceOnlineCount = 0;
                this.GroupCallChooseDeviceCount = 0;
                GroupCallDeviceModelList.Clear();
                GroupCallName = "";
                GroupCallCount = "";

            });
        }

        /// <summary>
        /// Registers the four event handlers this panel reacts to; RemoveListen unregisters the
        /// same set.
        /// </summary>
        public void AddListener()
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloingCallBack);
            EventMgr.AddListener(EventId.NotifyGroupCallDataIsNone, NotifyGroupCallDataIsNoneCallBack);
            EventMgr.AddListener(EventId.NotifyRefreshGroupViewControl, NotifyRefreshGroupViewControlCallBack);

            EventMgr.AddListener(EventId.NotifyDoubleClickItemToGroupCallList, NotifyDoubleClickItemToGroupCallListCallBack);
        }


        /// <summary>
        /// Teardown: open sessions are closed silently first, by passing false, then the handlers
        /// are removed. ClearListener drops the handlers registered for NotifyLockGroupViewControl.
        /// </summary>
        public void RemoveListen()
        {
            CloseGourpCallExcute(false);

            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloingCallBack);

            EventMgr.RemoveListener(EventId.NotifyDoubleClickItemToGroupCallList, NotifyDoubleClickItemToGroupCallListCallBack);

            EventMgr.RemoveListener(EventId.NotifyGroupCallDataIsNone, NotifyGroupCallDataIsNoneCallBack);
            EventMgr.RemoveListener(EventId.NotifyRefreshGroupViewControl, NotifyRefreshGroupViewControlCallBack);
            EventMgr.ClearListener(EventId.NotifyLockGroupViewControl);
        }

        /// <summary>
        /// Window closing tears the panel down through RemoveListen.
        /// </summary>
        private void WindowCloingCallBack(object obj)
        {
            RemoveListen();
        }

        //检查分组数量
        private bool CheckGroupCountIsOver10()
        {
            // Example: with 9 groups 9 >= 10 is false, so the dialog opens and a tenth group can
            // be added; with 10 the limit message is shown.
            if (GroupDataMgr.GetAllMyGroupDataList().Keys.Count >= 10)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Receives the device-type reply for the older open path. The payload is an object array
        /// with the response at index 0 and the device code at index 1. The handler removes itself
        /// and stores the type in the cache that the open loop is polling.
        /// </summary>
        private void CallBackGetDeviceType(Object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            object[] param = pArgs as object[];
            if (param == null)
            {
                return;
            }

            //移除监听事件
            EventMgr.RemoveListener(S_GetDeviceType_Pro._ID, CallBackGetDeviceType);

            S_GetDeviceType_Pro data = param[0] as S_GetDeviceType_Pro;
            var deviceCode = param[1] as string;

            // A type of -1 is stored as "0"; the open loop treats any cached non-null value as the
            // reply and converts it with Convert.ToInt32.
            CodingHelper.SetCache(_cacheUrlKey, data.type.ToString() == "-1" ? "0" : data.type.ToString());

            LogHelper.WriteLog("当前设备【" + deviceCode + "】的标识为：" + data.type.ToString(), LogType.DEBUG);

        }


        #region 兼容精简版
        /// <summary>
        /// Creates the row's AudioIntercomGroupCall on first use and reuses it afterwards; OpenOld
        /// reports success as a bool.
        /// </summary>
        Task<bool> OpenAudioIntercomOld(GroupCallDeviceModel groupCallDeviceModel)
        {
            if (groupCallDeviceModel.m_AudioIntercomGroupCall == null)
            {
                groupCallDeviceModel.m_AudioIntercomGroupCall = new AudioIntercomGroupCall(groupCallDeviceModel);
            }
            return groupCallDeviceModel.m_AudioIntercomGroupCall.OpenOld();
        }
        #endregion

        /// <summary>
        /// Lazily creates the session object like the older helper. An already open session returns
        /// a result of 0 without another open, so repeated batch opens count it as a success.
        /// </summary>
        async Task<CallBackResult> OpenAudioIntercom(GroupCallDeviceModel groupCallDeviceModel)
        {
            CallBackResult callBackResult = new CallBackResult();
            if (groupCallDeviceModel.m_AudioIntercomGroupCall == null)
            {
                groupCallDeviceModel.m_AudioIntercomGroupCall = new AudioIntercomGroupCall(groupCallDeviceModel);

            }
            if (groupCallDeviceModel.m_AudioIntercomGroupCall.IsOpened)
            {
                callBackResult.result = 0;
                return callBackResult;
            }
            else
            {
                return await groupCallDeviceModel.m_AudioIntercomGroupCall.Open();
            }
        }

        /// <summary>
        /// With no session object the close counts as a failure (false); with a session object that
        /// is not open it counts as a success (true), so the row still returns to its online state.
        /// </summary>
        async Task<bool> CloseAudioIntercom(GroupCallDeviceModel groupCallDeviceModel)
        {
            if (groupCallDeviceModel.m_AudioIntercomGroupCall == null)
            {
                return false;
            }
            if (!groupCallDeviceModel.m_AudioIntercomGroupCall.IsOpened)
            {
                return true;
            }

            return await groupCallDeviceModel.m_AudioIntercomGroupCall.Close();
        }
    }
}
