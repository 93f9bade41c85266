/*
 * Drives a paged device list for the tree node opened in the message center. OpenNode shows the
 * main loading indicator and asks AlarmMessageMgr.GetDeviceList for page 1. The reply arrives
 * later through the NotifyDeviceListMsg event, and LoadDeviceItems rebuilds DevicesList from it
 * and hides the indicator. The paging commands request neighbouring pages the same way. SetMonitor
 * sends the checked device codes to ModifyDeviceOption, and a NotifyModifyDeviceOptionMsg event
 * then reloads page 1 of the same node. All three listeners are added in the constructor and
 * removed on WindowCloing.
 */
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.ViewModels;
using DrareTra.Event;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class MonitoringSettingVM : ViewModelBase
    {
        public int PageIndex { set; get; }
        /// <summary>
        /// Starts at 20 and is overwritten by the pageSize of each successful reply.
        /// </summary>
        public int PageSize { set; get; } = 20;
        public int PageCount { set; get; }

        bool _isCheckAll;
        public bool IsCheckAll
        {
            set
            {
                _isCheckAll = value;
                OnPropertyChanged(() => IsCheckAll);

                // Pushes the new state to every row currently in DevicesList; rows added later are
                // not affected.
                foreach (var item in DevicesList)
                {
                    item.IsChecked = value;
                }
            }
            get { return _isCheckAll; }
        }

        public CommandBase PreviousPageCmd { set; get; }
        public CommandBase NextPageCmd { set; get; }
        public CommandBase SwitchCheckAllCmd { set; get; }
        public CommandBase SetMonitorCmd { set; get; }

        /// <summary>
        /// Replaced as a whole on each load, so views learn of changes through OnPropertyChanged on
        /// DevicesList rather than through collection events.
        /// </summary>
        public List<MonitorDeviceItemVM> DevicesList { set; get; } = new List<MonitorDeviceItemVM>();
        /// <summary>
        /// The node whose devices are listed; paging and refresh reuse its id.
        /// </summary>
        ViewModels.CameraItemVM _cameraItem;

        public MonitoringSettingVM()
        {
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SwitchCheckAllCmd = new CommandBase(SwitchCheckAll);
            SetMonitorCmd = new CommandBase(SetMonitor);

            EventMgr.AddListener(EventId.NotifyDeviceListMsg, LoadDeviceItems);
            EventMgr.AddListener(EventId.NotifyModifyDeviceOptionMsg, RefreshOpenNode);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
        }

       
        private void WindowCloing(object pArgs)
        {
            EventMgr.RemoveListener(EventId.NotifyDeviceListMsg, LoadDeviceItems);
            EventMgr.RemoveListener(EventId.NotifyModifyDeviceOptionMsg, RefreshOpenNode);
            EventMgr.RemoveListener(Event.EventId.WindowCloing, WindowCloing);
        }

        public void OpenNode(ViewModels.CameraItemVM cameraItem)
        {
            if (MyBase == null)
            {
                // MyBase is resolved once, lazily, from the main window's DataContext.
                MyBase = ((System.Windows.Application.Current.MainWindow as RalleRel).DataContext as VM.MainWindowVM)?.CommonBase;
            }
            // Requests go out only while the message center page is current; otherwise the call
            // returns and the remembered node stays unchanged.
            if (MyBase.CurrentPage != "MessagesCenterCtrl")
            {
                return;
            }
            _cameraItem = cameraItem;
            if (_cameraItem != null)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

                AlarmMessageMgr.GetDeviceList(_cameraItem.id, 1, PageSize);
            }
        }

        /// <summary>
        /// 刷新布撤防数据
        /// </summary>
        /// <param name="obj"></param>
        public void RefreshOpenNode(object obj)
        {
            // Reloads page 1 of the remembered node, not the page currently shown.
            OpenNode(_cameraItem);
        }


        /// <summary>
        /// 加载布撤防列表
        /// </summary>
        /// <param name="obj"></param>
        private void LoadDeviceItems(object obj)
        {
            S_GetDeviceList_Push_Pro ret = obj as S_GetDeviceList_Push_Pro;
            // On a missing reply or a non-zero code, the indicator is hidden and the current list
            // and paging values are kept.
            if (ret == null || ret.code != 0)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                return;
            }
            PageIndex = (int)ret.pageNo;
            PageSize = (int)ret.pageSize;
            PageCount = (int)ret.totalPage;
            // Runs while the old rows are still in DevicesList, so it unchecks those rows and
            // clears the header check box before the list is replaced.
            IsCheckAll = false;

            List<MonitorDeviceItemVM> lstDtos = new List<MonitorDeviceItemVM>();
            if (ret.data != null)
            {
                int index = 0;
                foreach (var item in ret.data)
                {
                    // Index is 1-based within the page, so the rows of page 3 are also numbered 1,
                    // 2, 3 and so on.
                    lstDtos.Add(new MonitorDeviceItemVM(item) { Index = ++index });
                }
            }
            DevicesList = lstDtos;

            // Notifications are raised only after every value is set, so bindings read a
            // consistent page.
            OnPropertyChanged(() => PageIndex);
            OnPropertyChanged(() => PageSize);
            OnPropertyChanged(() => PageCount);
            OnPropertyChanged(() => DevicesList);

            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            if (PageIndex > 1)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                // PageIndex is decremented before the request, e.g. 3 becomes 2 and page 2 is
                // requested; the reply then sets it again from pageNo.
                AlarmMessageMgr.GetDeviceList(_cameraItem.id, --PageIndex, PageSize);
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(object obj)
        {
            // With PageIndex 2 and PageCount 5, page 3 is requested; at page 5 nothing happens.
            if (PageIndex < PageCount)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
                AlarmMessageMgr.GetDeviceList(_cameraItem.id, ++PageIndex, PageSize);
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchCheckAll(object obj)
        {
            IsCheckAll = !IsCheckAll;
            LogHelper.WriteLog($"布撤防管理全选状态：{IsCheckAll}", LogType.Info);
        }

        /// <summary>
        /// 点击设置按钮
        /// </summary>
        /// <param name="obj"></param>
        private void SetMonitor(object obj)
        {
            // The command parameter is converted to the option value sent, e.g. "1" becomes 1.
            int value = Convert.ToInt32(obj);
            List<string> deviceCodes = new List<string>();
            foreach (var item in DevicesList)
            {
                if (item.IsChecked)
                {
                    deviceCodes.Add(item.DeviceCode);
                }
            }
            if (deviceCodes.Count < 1)
            {
                MessageBox_Ext.Show("请选择要设置的设备...");
                return;
            }
            // The list is not reloaded here; the NotifyModifyDeviceOptionMsg event triggers the
            // refresh.
            AlarmMessageMgr.ModifyDeviceOption(deviceCodes, value);
        }
    }
}
