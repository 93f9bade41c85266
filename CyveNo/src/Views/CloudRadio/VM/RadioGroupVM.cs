/*
 * Pages a list of cloud-radio group devices for a bound grid. The full result set is kept in
 * m_DataList, and only the current page is exposed through CloudRadioGroupDetailList. Rows arrive
 * two ways: an event carrying an expanded tree node (GetCloudRadioTreeDeviceList), or the server
 * reply to the POST sent by SelectInfoExcute (GetCloudRadioList). Both paths replace m_DataList
 * and call BingData to return to page one. AddListen must run before either path can fire, and the
 * group id taken from the expanded node is shared state that the query needs and that the
 * clear-data event resets.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.GroupManage;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio.VM
{
    public class RadioGroupVM : ViewModelBase
    {
        /// <summary>
        /// Full, unpaged device list for the current group; every paging method slices its page
        /// from this list.
        /// </summary>
        private List<CloudRadioGroupModel> m_DataList = new List<CloudRadioGroupModel>();
        /// <summary>
        /// Id of the expanded group; while it is null or empty, SelectInfoExcute refuses to query.
        /// </summary>
        private string m_groupId;
        private int _pageIndex = 1;
        private int _pageSize = 10;
        /// <summary>
        /// Stays 0 until a list is bound; NextPage treats 0 as nothing to page through.
        /// </summary>
        private int _pageCount;
        private string _selectUID = "";
        /// <summary>
        /// Sent as the haveSound filter of the query, as the index's integer text.
        /// </summary>
        private int _selectIndex;

        /// <summary>
        /// 当前页数
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }
        }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }

        public string SelectUID
        {
            get { return _selectUID; }
            set
            {
                _selectUID = value;
                OnPropertyChanged(() => SelectUID);
            }
        }

        public int SelectIndex
        {
            get { return _selectIndex; }
            set
            {
                _selectIndex = value;
                OnPropertyChanged(() => SelectIndex);
            }
        }

        /// <summary>
        /// Holds only the rows of the current page; BindPageData replaces the whole list rather
        /// than editing it.
        /// </summary>
        public List<CloudRadioGroupModel> CloudRadioGroupDetailList { get; set; } = new List<CloudRadioGroupModel>();
        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }
        public CommandBase SwitchCheckAllCmd { get; set; }
        public CommandBase SetMonitorCmd { get; set; }
        public CommandBase SelectInfoCmd { get; set; }

        public RadioGroupVM()
        {
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SelectInfoCmd = new CommandBase(SelectInfoExcute);
        }

        private void WindowCloing(object pArgs)
        {
        }

        public void ViewOnLineStatusExcute(object obj)
        {
            var data = obj as System.Windows.Controls.DataGrid;
            if (data != null)
            {
                var item = data.SelectedItem;
            }
        }

        /// <summary>
        /// Subscribes to the tree-expansion, query-reply, sound-setting-reply and clear-data
        /// events; RemoveListen removes exactly these handlers, so the two lists must change
        /// together.
        /// </summary>
        public void AddListen(object obj)
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.CloudRadioTreeToDetail, GetCloudRadioTreeDeviceList);

            EventMgr.AddListener(S_SetDeviceHaveSound._ID, CallBacktSetDeviceHaveSound);
            EventMgr.AddListener(S_CloudRadioGetGroupDeviceWithUidInfo._ID, GetCloudRadioList);
            EventMgr.AddListener(EventId.NotifyClearCloudRadioSoundInfo, CallBacktClearData);
        }

        public void RemoveListen(object obj)
        {
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.CloudRadioTreeToDetail, GetCloudRadioTreeDeviceList);

            EventMgr.RemoveListener(S_SetDeviceHaveSound._ID, CallBacktSetDeviceHaveSound);
            EventMgr.RemoveListener(S_CloudRadioGetGroupDeviceWithUidInfo._ID, GetCloudRadioList);
            EventMgr.RemoveListener(EventId.NotifyClearCloudRadioSoundInfo, CallBacktClearData);
        }

        /// <summary>
        /// PageIndex still names the page on screen, so the target page starts at (PageIndex - 2) *
        /// PageSize. Example with PageSize 10 on page 3: skip 10, take 10, so rows 11–20 are bound
        /// and PageIndex becomes 2.
        /// </summary>
        private void PreviousPage(object obj)
        {
            if (PageIndex == 1)
            {
                return;
            }
            List<CloudRadioGroupModel> pageItems = new List<CloudRadioGroupModel>();
            // Going from page 2 back to page 1 just takes the first PageSize rows, the same as
            // skipping 0.
            if (PageIndex == 2)
            {
                pageItems = m_DataList.Take(PageSize).ToList();
            }
            else
            {
                pageItems = m_DataList.Skip((PageIndex - 2) * PageSize).Take(PageSize).ToList();
            }
            BindPageData(pageItems);
            // Decremented only after binding, because the slice above is computed from the old
            // value.
            PageIndex -= 1;
        }

        /// <summary>
        /// Skips PageIndex * PageSize rows to reach the next page. With 25 rows at size 10, page 1
        /// binds rows 11–20 and PageIndex becomes 2; on page 3 of 3 it returns early.
        /// </summary>
        private void NextPage(object obj)
        {
            if (PageIndex == PageCount || PageCount == 0)
            {
                return;
            }
            var pageItems = m_DataList.Skip(PageIndex * PageSize).Take(PageSize).ToList();
            BindPageData(pageItems);
            PageIndex += 1;
        }

        /// <summary>
        /// Same reset as BingData, but an empty list leaves the current page, count and rows
        /// untouched.
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            if (m_DataList != null && m_DataList.Count > 0)
            {
                PageIndex = 1;
                int totalCount = m_DataList.Count();
                int count = 0;
                // Ceiling division: 25 rows at size 10 give 2 + 1 = 3 pages, and 20 rows give
                // exactly 2.
                if (totalCount % PageSize == 0)
                {
                    count = totalCount / PageSize;
                }
                else
                {
                    count = totalCount / PageSize + 1;
                }
                PageCount = count;
                var pageItems = m_DataList.Take(PageSize).ToList();
                BindPageData(pageItems);
            }
        }

        //查询
        private void SelectInfoExcute(object obj)
        {
            //调用天翼云播埋点
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_groupManage_query");

            // The group id only comes from an expanded tree node, so a query before that would
            // have no groupId to send.
            if (string.IsNullOrEmpty(m_groupId))
            {
                ViewModels.MessageBox_Ext.Show("请先展开分组");
                return;
            }

            // The special-character check runs first; an empty UID still passes and is sent as an
            // empty deviceCode.
            if (DeviceTreeFunction.IsContainsSpecailWord(SelectUID) && !string.IsNullOrEmpty(SelectUID))
            {
                ViewModels.MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("groupId", m_groupId);
            dic.Add("deviceCode", SelectUID);
            dic.Add("haveSound", SelectIndex.ToString());
            // Nothing is returned here; the reply arrives through the event registered in
            // AddListen and is handled by GetCloudRadioList.
            HttpMgr.SendPost(S_CloudRadioGetGroupDeviceWithUidInfo._ID, S_CloudRadioGetGroupDeviceWithUidInfo._URL, dic);
        }

        /// <summary>
        /// Rebuilds the list from the expanded node's children instead of asking the server. A node
        /// with no children returns before m_groupId is set, so the previous group stays current.
        /// </summary>
        private void GetCloudRadioTreeDeviceList(object pArgs)
        {
            CameraItemVM parentItem = pArgs as CameraItemVM;
            if (parentItem.Children == null || parentItem.Children.Count() < 1)
            {
                return;
            }

            m_groupId = parentItem.id;

            List<CloudRadioGroupModel> groupDevices = new List<CloudRadioGroupModel>();

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取播报分组父节点列表数据回调", () =>
            {
                foreach (CameraItemVM child in parentItem.Children)
                {
                    CloudRadioGroupModel model = new CloudRadioGroupModel();
                    model.groupId = parentItem.id;
                    model.Uid = child.id;
                    model.DeviceName = child.DisplayName;
                    // The online flag becomes the display text that the grid shows directly.
                    model.OnLineStatusStr = child.onlineStatus ? "在线" : "离线";
                    model.IsConnHorn = (IsConnHorn)child.HaveSound;
                    groupDevices.Add(model);
                }
                // Assigned inside the delegate, after all rows are built, so the swap and the
                // rebinding happen together.
                m_DataList = groupDevices;
                BingData();
            });
        }

        private void GetCloudRadioList(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // For a failed reply, code -1 shows the server message as it is, and other non-zero
            // codes go to NetDataCommon.ShowNetMsg; in both cases the current list is kept.
            S_CloudRadioGetGroupDeviceWithUidInfo input = pArgs as S_CloudRadioGetGroupDeviceWithUidInfo;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("接收天翼云播树展开设备信息", () =>
            {
                if (input.code != 0)
                {
                    if (input.code == -1)
                    {
                        ViewModels.MessageBox_Ext.Show(input.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(input);
                    return;
                }

                // A successful but empty reply clears the grid: m_DataList becomes empty and
                // BingData sets PageCount to 0.
                if (input.data == null || input.data.deviceList == null || input.data.deviceList.Count() < 1)
                {
                    m_DataList = new List<CloudRadioGroupModel>();
                    BingData();
                    return;
                }

                List<CloudRadioGroupModel> groupDevices = new List<CloudRadioGroupModel>();
                foreach (var item in input.data.deviceList)
                {
                    CloudRadioGroupModel model = new CloudRadioGroupModel();
                    // The group id comes from the reply, not from m_groupId.
                    model.groupId = input.data.groupId.ToString();
                    model.Uid = item.deviceCode;
                    model.DeviceName = item.deviceName;
                    model.OnLineStatusStr = item.onlineStatus ? "在线" : "离线";
                    // A missing haveSound value is taken as 0 before the cast.
                    model.IsConnHorn = (IsConnHorn)item.haveSound.GetValueOrDefault();
                    groupDevices.Add(model);
                }

                m_DataList = groupDevices;
                BingData();
            });
        }

        //外接音柱回调
        private void CallBacktSetDeviceHaveSound(object pArgs)
        {
            // Only error codes produce a message; a success reply leaves the list and grid
            // unchanged.
            if (pArgs == null)
            {
                return;
            }
            S_SetDeviceHaveSound input = pArgs as S_SetDeviceHaveSound;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置外接音柱回调", () =>
            {
                if (input.code != 0)
                {
                    if (input.code == -1)
                    {
                        ViewModels.MessageBox_Ext.Show(input.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(input);
                }
            });
        }



        /// <summary>
        /// Clearing m_groupId makes the next query ask the user to expand a group again; rows are
        /// rebound only if any existed.
        /// </summary>
        private void CallBacktClearData(object pArgs)
        {
            m_groupId = "";
            if (m_DataList != null && m_DataList.Count > 0)
            {
                // Empties the list in place, so the same instance is kept.
                m_DataList.Clear();
                BingData();
            }
        }

        /// <summary>
        /// Resets to page 1, recomputes PageCount with ceiling division and binds the first
        /// PageSize rows; an empty list gives PageCount 0 and an empty page.
        /// </summary>
        private void BingData()
        {
            PageIndex = 1;
            int totalCount = m_DataList.Count();
            int count = 0;
            if (totalCount % PageSize == 0)
            {
                count = totalCount / PageSize;
            }
            else
            {
                count = totalCount / PageSize + 1;
            }
            PageCount = count;
            var pageItems = m_DataList.Take(PageSize).ToList();
            BindPageData(pageItems);
        }

        /// <summary>
        /// Copies the page into a new list, assigns it and then raises the change. A plain List
        /// raises no collection notifications, so the binding only sees a new page through this
        /// property change.
        /// </summary>
        private void BindPageData(List<CloudRadioGroupModel> input)
        {
            CloudRadioGroupDetailList.Clear();
            if (input == null)
            {
                return;
            }

            List<CloudRadioGroupModel> tsource = new List<CloudRadioGroupModel>();
            foreach (var item in input)
            {
                tsource.Add(item);
            }

            CloudRadioGroupDetailList = tsource;

            OnPropertyChanged(() => CloudRadioGroupDetailList);
        }
    }
}
