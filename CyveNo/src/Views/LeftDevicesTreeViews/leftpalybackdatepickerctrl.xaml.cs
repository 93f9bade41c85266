/*
 * Collects a time range and a file source ("云回看" or "本地录像") and starts a recording search for the
 * selected camera. On Loaded it subscribes to events chosen by the control's Name, and on Unloaded
 * it removes them. Those events carry a CameraItemVM: the handler sets the source label, stores
 * the camera as VM and runs the search. Search validates the range and rejects "云回看" for device
 * sources 6 and 8. It then broadcasts whether local-record mode is active, resets playback, starts
 * the search and records the current device in shared static state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using DrareTra.Helpers;
using CyveNo.Actions;
using CyveNo.SaveData;
using IModelDataHandle.RunData;
using CyveNo.Styles.Controls;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// LeftPalybackDatePickerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftPalybackDatePickerCtrl : UserControl
    {
        /// <summary>
        /// Only tree nodes of type 3 are accepted. Null or any other node type leaves the previous
        /// DataContext in place, so a later search still targets the earlier camera.
        /// </summary>
        public CameraItemVM VM
        {
            get { return DataContext as CameraItemVM; }
            set
            {
                if (value?.TreeNodeType == 3)
                {
                    DataContext = value;
                }
            }
        }

        public LeftPalybackDatePickerCtrl()
        {
            InitializeComponent();
            this.dtpBegin.Title = "开始";
            btnReset.Click += BtnReset_Click;
            btnSearch.Click += BtnSearch_Click;
            LogHelper.WriteLog("初始化云回看时间查询面板。", LogType.Info, "", "");
        }

        /// <summary>
        /// The label must be set before BtnSearch_Click runs, because the search reads the source
        /// from FileSourceName.Text.
        /// </summary>
        private void FindRecordExcute(object obj)
        {
            FileSourceName.Text = "云回看";
            VM = obj as CameraItemVM;
            BtnSearch_Click(null, null);
        }

        private void FindLocalRecordExcute(object obj)
        {
            FileSourceName.Text = "本地录像";
            VM = obj as CameraItemVM;
            BtnSearch_Click(null, null);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (VM == null)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("没有选择摄像头设备!");
                return;
            }
            // Both times come from the pickers' view models, not from the controls' own
            // properties.
            var beginDateTime = this.dtpBegin.Vm.DTime;
            var endDateTime = this.dtpEnd.Vm.DTime;
            var fileSource = FileSourceName.Text;
            this.Search(beginDateTime, endDateTime, fileSource);
        }

        /// <summary>
        /// 搜索录像/图片
        /// </summary>
        /// <param name="beginDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="fileSource"></param>
        private void Search(DateTime beginDateTime, DateTime endDateTime, string fileSource)
        {
            // Equal begin and end times pass this check.
            if (beginDateTime > endDateTime)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("开始时间不能大于结束时间！");
                return;
            }
            // Only "云回看" has an extra check. "本地录像" and any other text fall through to the search.
            switch (fileSource)
            {
                case "云回看":
                    if (VM.deviceSource == 6 || VM.deviceSource == 8)
                    {
                        CyveNo.ViewModels.MessageBox_Ext.Show("该设备不支持云回看");
                        return;
                    }
                    break;
                case "本地录像":
                    break;
                default:
                    break;
            }
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyLocalRecordBtnChanged, fileSource == "本地录像");
            VMPlayBackAction.ReSetAllStatus();
            SaveDataPlayDevice.g_playBackDevice = this.VM.id;
            // Any source text except exactly "本地录像" searches cloud video, including the default
            // case.
            VideoType fileType = fileSource == "本地录像" ? VideoType.LocalRecord : VideoType.CloudVideo;
            VMPlayBackAction.SearchVideoCloudData(this.VM, beginDateTime, endDateTime, fileType);

            RunDataMgr.CurrentDeviceCode = this.VM.id;
            RunDataMgr.CurrentDeviceName = this.VM.DisplayName;
            // Only the begin day is stored, in yyyyMMdd form, even when the range covers several
            // days.
            RunDataMgr.CurrentCloudVideoDate = beginDateTime.ToString("yyyyMMdd");
            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_query", "");

        }

        /// <summary>
        /// DataContext is cleared directly because the VM setter cannot assign null. The end time
        /// is midnight plus one day minus one second, giving 23:59:59 today.
        /// </summary>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            this.DataContext = null;
            this.dtpBegin.Vm.DTime = DateTime.Now.Date;
            this.dtpEnd.Vm.DTime = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
        }

        private void CloudLeftPanel_Loaded(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(EventId.NotifyCloudDateTimeChanged, NotifyCloudDateTimeChangedCallBack);

            // The instance named "shareDatePickerCtrl" reacts only to the share event. Every other
            // instance reacts to the cloud-page and local-record events.
            if (this.Name.ToString() == "shareDatePickerCtrl")
            {
                EventMgr.AddListener(EventId.NotifyShareDeviceToCloudPage, FindRecordExcute);
            }
            else
            {
                EventMgr.AddListener(EventId.NotifyCloudPage, FindRecordExcute);
                EventMgr.AddListener(EventId.NotifyGBDeviceLocalRecordToCloudPage, FindLocalRecordExcute);
            }            


            this.DataContext = null;
            this.dtpBegin.Vm.DTime = System.DateTime.Now.Date;

            // Unlike Reset, the initial end time is the current moment, not the end of today.
            this.dtpEnd.Vm.DTime = System.DateTime.Now;
        }

        private void CloudLeftPanel_UnLoaded(object sender, RoutedEventArgs e)
        {
            // Removes the listeners added in Loaded; the same instance may be loaded
            // and unloaded more than once.
            EventMgr.RemoveListener(EventId.NotifyCloudDateTimeChanged, NotifyCloudDateTimeChangedCallBack);
            // The source-event listeners are removed whichever branch Loaded took, along with the
            // double-click listener.
            EventMgr.RemoveListener(EventId.NotifyCloudPage, FindRecordExcute);
            EventMgr.RemoveListener(EventId.NotifyShareDeviceToCloudPage, FindRecordExcute);
            EventMgr.RemoveListener(EventId.NotifyGBDeviceLocalRecordToCloudPage, FindLocalRecordExcute);
            EventMgr.RemoveListener(EventId.NotifyDoubleClickItemToCloudPlay, HandleCloudPageClick);
        }

        /// <summary>
        /// Searches the whole of today as cloud playback for the current VM, ignoring the pickers.
        /// </summary>
        private void HandleCloudPageClick(object obj)
        {
            if (this.VM == null)
            {
                return;
            }
            var beginDateTime = DateTime.Now.Date;
            var endDateTime = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            Search(beginDateTime, endDateTime, "云回看");
        }

        private void NotifyCloudDateTimeChangedCallBack(object obj)
        {
            // The event value is converted to a DateTime and formatted as a year-month-day text.
            // Both pickers get the same EndDate.
            dtpBegin.Vm.EndDate = Convert.ToDateTime(obj).ToString("yyyy年MM月dd日");
            dtpEnd.Vm.EndDate = Convert.ToDateTime(obj).ToString("yyyy年MM月dd日");
        }

        /// <summary>
        /// Expects an object[] holding a date string and a source string. The range runs from the
        /// parsed time to one day later minus a second, so midnight gives midnight to 23:59:59.
        /// Parse or cast errors are logged and swallowed.
        /// </summary>
        private void HandlePLaybackDateChanged(object obj)
        {
            try
            {
                if (this.VM == null)
                {
                    return;
                }
                object[] ps = obj as object[];
                var beginDateTime = DateTime.Parse(ps[0] as string);
                var endDateTime = beginDateTime.AddDays(1).AddSeconds(-1);
                this.Search(beginDateTime, endDateTime, ps[1] as string);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error, "", "");
            }
        }

        private void SoureList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lstSender = sender as ListBox;
            // The label takes the selected ListBoxItem's content text. The mode change is
            // broadcast without starting a search.
            FileSourceName.Text = ((lstSender.SelectedItem as ListBoxItem).Content).ToString();
            PopupBtnFileSource.IsChecked = false;
            EventMgr.TriggerEvent(EventId.NotifyLocalRecordBtnChanged,FileSourceName.Text== "本地录像");
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing before opening makes each click reopen the popup, even if it was already
            // open.
            this.source_Popup.IsOpen = false;
            this.source_Popup.IsOpen = true;
        }

        private void source_Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            this.source_Popup.IsOpen = false;
        }
    }

}
