/*
 * View model for the patrol mode dialog: the tab control reports its selected index, which sets
 * the preview image and the patrol mode, and the next-page command then opens the group page and
 * hands that mode over to its PatrolGroupPageVM. When the last-patrol tab is chosen, the newest
 * saved PatrolTable row for the logged-in user is read instead, and its split, definition,
 * interval, run count and screen settings and its devices are copied into the group page's view
 * model. m_PatrolModeWindow is set only in Window_Loaded, so the load command must run before
 * NextPageExcute or GetMyGroupDataByCheck, which both dereference it.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using CyveNo.Views;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyveNo.Helpers;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DrareTra.Helpers;
using HandyControl.Controls;
using DrareTra;

namespace CyveNo.ViewModels
{
    public class PatrolModeWindowVM : ViewModelBase, INotifyPropertyChanged
    {
        //0摄像头选择器，1网络监控，2物模型切换菜单
        public int m_PatrolOrigin = 0;

        private bool _IsShowPatrolGroupPage;
        /// <summary>
        /// Starts at 0, so the mode already matches the single-mode preview image set on _gifSource
        /// before any tab change arrives.
        /// </summary>
        private int m_PatrolType = 0;//轮巡模式 0：单组模式 1：多组并行模式 2：多组串行模式 3：上一次轮巡

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase TabSelectChangedCmd { get; set; }
        public ImageSource GifSource
        {
            get { return _gifSource; }
            set
            {
                _gifSource = value;
                this.OnPropertyChanged("GifSource");
            }
        }
        /// <summary>
        /// Initial preview matches the default single-mode tab; the TV wall variant is only chosen
        /// once a tab change runs.
        /// </summary>
        public ImageSource _gifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/PatrolSingle.png", UriKind.RelativeOrAbsolute));

        public CommandBase NextPageCmd { get; set; }

        public PatrolModeWindowVM()
        {
            // Each dialog event is bound to a private or public handler here; the second argument
            // is null for all four.
            Window_LoadedCommand = new CommandBase(Window_Loaded, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);
            TabSelectChangedCmd = new CommandBase(TabSelectChangedExcute, null);
            NextPageCmd = new CommandBase(NextPageExcute, null);
        }

        private void Window_Loaded(object obj)
        {
            // The command parameter must be the PatrolModeWindow itself; any other object makes
            // the cast yield null and the next visibility line throw.
            m_PatrolModeWindow = obj as PatrolModeWindow;
            if (IsShowPatrolGroupPage == false)
            {
                IsShowPatrolGroupPage = false;
                // Hides the group page so the dialog opens on the mode selection tabs.
                m_PatrolModeWindow.uc_PatrolGroupPage.Visibility = Visibility.Collapsed;
            }
        }

        private void Window_Closing(object obj)
        {
        }

        /// <summary>
        /// Set by Window_Loaded and read by the next-page logic to reach the title, the group page
        /// and its st_chooseWin panel.
        /// </summary>
        public PatrolModeWindow m_PatrolModeWindow = null;

        public void TabSelectChangedExcute(object obj)
        {
            if (obj == null)
            {
                return;
            }

            // The parameter must be the TabControl; the selected index alone decides image and
            // mode, e.g. index 2 gives the serial preview and MultipleConcatenated.
            switch ((obj as System.Windows.Controls.TabControl).SelectedIndex)
            {
                case 0://单组平铺
                    // On the TvWallCtrl page the wall variants of the preview images are used
                    // instead of the workbench ones.
                    if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                        GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WallPatrolSingle.png", UriKind.RelativeOrAbsolute));
                    else
                        GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/PatrolSingle.png", UriKind.RelativeOrAbsolute));
                    m_PatrolType = (int)PatrolModelEnum.SingleMode;
                    TalleViaLogHelper.AddTalleViaLogByAction("011001", "工作台_发起轮巡_单组平铺模式");
                    break;
                case 1://多组并行
                    if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                    {
                        GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WallPatrolMoreSerial.png", UriKind.RelativeOrAbsolute));
                        // On the TV wall page this tab sets MultipleConcatenated, the same value
                        // as the serial tab, while the log entry below still records the parallel
                        // action.
                        m_PatrolType = (int)PatrolModelEnum.MultipleConcatenated;
                    }
                    else
                    {
                        GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/PatrolMoreParallel.png", UriKind.RelativeOrAbsolute));
                        m_PatrolType = (int)PatrolModelEnum.MultipleMode;
                    }
                    TalleViaLogHelper.AddTalleViaLogByAction("011002", "工作台_发起轮巡_多组并行模式");
                    break;
                case 2://多组串行
                    GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/PatrolMoreSerial.png", UriKind.RelativeOrAbsolute));
                    m_PatrolType = (int)PatrolModelEnum.MultipleConcatenated;
                    TalleViaLogHelper.AddTalleViaLogByAction("011003", "工作台_发起轮巡_多组串行模式");
                    break;
                // This tab writes no action log entry, unlike tabs 0 to 2.
                case 3://上一次轮巡
                    if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                        GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WallPatrolLast.png", UriKind.RelativeOrAbsolute));
                    else
                        GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/PatrolLast.png", UriKind.RelativeOrAbsolute));
                    m_PatrolType = (int)PatrolModelEnum.PatrolLast;
                    break;
                // Any other index only resets the image; m_PatrolType keeps the value from the
                // previous tab.
                default:
                    GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/PatrolSingle.png", UriKind.RelativeOrAbsolute));
                    break;
            }
        }

        /// <summary>
        /// 根据选择的设备ids 将我的分组下的可选摄像头数据返回
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private ObservableCollection<CameraItemVM> GetMyGroupDataByCheck(List<string> ids)
        {
            // Keeps MyGroupDataList order, not the order of ids, and takes every entry whose id is
            // listed, so duplicate entries with one id are all returned.
            PatrolGroupPageVM patrolGroupPageVM = (m_PatrolModeWindow.uc_PatrolGroupPage.DataContext) as PatrolGroupPageVM;
            ObservableCollection<CameraItemVM> list = new ObservableCollection<CameraItemVM>();
            foreach (CameraItemVM cm in patrolGroupPageVM.MyGroupDataList)
            {
                if (ids.Contains(cm.id))
                {
                    list.Add(cm);
                }
            }
            return list;
        }

        public void NextPageExcute(object obj)
        {
            // The group page is shown and the title changed before the branch, so both stay set
            // even if the last-patrol lookup later fails inside the try.
            TalleViaLogHelper.AddTalleViaLogByAction("011004", "工作台_发起轮巡_下一步");

            m_PatrolModeWindow.txtTitle.Content = "选择分组及设备";
            IsShowPatrolGroupPage = true;
            m_PatrolModeWindow.uc_PatrolGroupPage.Visibility = Visibility.Visible;
            PatrolGroupPageVM patrolGroupPageVM = (m_PatrolModeWindow.uc_PatrolGroupPage.DataContext) as PatrolGroupPageVM;

            // For a new patrol only the type and origin are copied; interval, split and device
            // choices keep whatever the group page view model already holds.
            if (m_PatrolType != (int)PatrolModelEnum.PatrolLast)    //选择单组平铺，多组并发，多组串行轮巡
            {
                patrolGroupPageVM.PatrolType = m_PatrolType;
                patrolGroupPageVM.PatrolOrigin = m_PatrolOrigin;

                // st_chooseWin is hidden for single mode and shown for MultipleConcatenated, and
                // only on the TV wall page; other modes and pages leave its visibility unchanged.
                if (patrolGroupPageVM.PatrolType == (int)PatrolModelEnum.SingleMode)
                {
                    if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                        m_PatrolModeWindow.uc_PatrolGroupPage.st_chooseWin.Visibility = Visibility.Collapsed;
                }

                if (patrolGroupPageVM.PatrolType == (int)PatrolModelEnum.MultipleConcatenated)
                {
                    if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                        m_PatrolModeWindow.uc_PatrolGroupPage.st_chooseWin.Visibility = Visibility.Visible;
                }
            }

            else                                                    //选择上一次轮巡
            {
                #region 检索上一次轮巡记录
                try
                {
                    DateTime pa = DateTime.Now;
                    pa = pa.AddDays(-30);
                    DateTime.Parse(pa.ToString("yyyy-MM-dd") + " 00:00:00");
                    // Takes the single newest row by Id for the current user, and only rows with
                    // PatrolMode below 3, so a saved last-patrol entry is never itself restored.
                    string strSql = "SELECT * FROM PatrolTable WHERE " +
                                       " UserID=" + LoginUserModel.userTableId.ToString() + " and PatrolMode<3 ORDER BY Id DESC LIMIT 1 ;";

                    DataTable dt = App.db.GetDataTable(strSql);
                    // With no saved run, the dialog returns to the mode page: the group page is
                    // hidden and the title restored, while patrolGroupPageVM stays untouched.
                    if (dt.AsEnumerable().Count() == 0)
                    {
                        MessageBox_Ext.Show("没有上一次轮巡的记录，请重新选择轮巡模式");
                        PatrolGroupPage groupPage = m_PatrolModeWindow.uc_PatrolGroupPage;
                        if (groupPage != null)
                        {
                            groupPage.Visibility = Visibility.Hidden;
                            PatrolModeWindow patrolModeWindow = System.Windows.Window.GetWindow(groupPage) as PatrolModeWindow;
                            if (patrolModeWindow != null)
                            {
                                patrolModeWindow.txtTitle.Content = "选择轮巡方式";
                            }
                        }
                        return;
                    }

                    // With LIMIT 1 in the query this loop runs at most once.
                    foreach (DataRow dr in dt.AsEnumerable())
                    {
                        // Columns are read by position, so the PatrolTable column order must not
                        // change. A DBNull makes Convert.ToInt32 throw; the outer catch only logs
                        // it, leaving patrolGroupPageVM partly filled.
                        int PatrolTableID = Convert.ToInt32(dr[0]);
                        int PatrolScreenType = Convert.ToInt32(dr[4]);
                        int PatrolMode = Convert.ToInt32(dr[7]);
                        int Definition = Convert.ToInt32(dr[8]);
                        int PatrolInterval = Convert.ToInt32(dr[9]);
                        int IsOnlyOnline = Convert.ToInt32(dr[10]);
                        int IsMultiScreen = Convert.ToInt32(dr[11]);
                        int PatrolTimes = Convert.ToInt32(dr[12]);

                        // Logged once per restored record, before any of its settings are applied.
                        TalleViaLogHelper.AddTalleViaLogByAction("01100407", "工作台_发起轮巡_下一步_开始轮巡");
                        //先把组下的设备id找出来
                        List<string> DeviceIDs = new List<string>();

                        //初始化配置
                        patrolGroupPageVM.IsMultiScreen = IsMultiScreen == 0 ? true : false;//多组上墙或者逐组上墙
                        patrolGroupPageVM.IsStepbyStepOnScreen = IsMultiScreen == 1 ? true : false;//逐步上墙。暂时添加该处判断。

                        patrolGroupPageVM.PatrolInterval = PatrolInterval.ToString();
                        patrolGroupPageVM.PatrolTimes = PatrolTimes.ToString();
                        // IsPatrolTimesLimit is set true exactly when the stored count is -1, the
                        // unlimited value.
                        patrolGroupPageVM.IsPatrolTimesLimit = PatrolTimes == -1 ? true : false;
                        patrolGroupPageVM.PatrolType = PatrolMode;
                        // The origin is always reset to 0 here, whatever m_PatrolOrigin holds.
                        patrolGroupPageVM.PatrolOrigin = 0;

                        // Same st_chooseWin rule as for a new patrol, applied to the restored
                        // mode.
                        if (patrolGroupPageVM.PatrolType == (int)PatrolModelEnum.SingleMode)
                        {
                            if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                                m_PatrolModeWindow.uc_PatrolGroupPage.st_chooseWin.Visibility = Visibility.Collapsed;
                        }

                        if (patrolGroupPageVM.PatrolType == (int)PatrolModelEnum.MultipleConcatenated)
                        {
                            if (DrareTra.PageHelper.IsPage("TvWallCtrl"))
                                m_PatrolModeWindow.uc_PatrolGroupPage.st_chooseWin.Visibility = Visibility.Visible;
                        }

                        // The label is built from the stored number, e.g. 9 gives "9分屏" and the
                        // NineSplit index; a value with no case, such as 2, still sets the label
                        // but leaves SquaredNumIndex as it was.
                        patrolGroupPageVM.SquaredNum = PatrolScreenType.ToString() + "分屏";
                        switch (PatrolScreenType)
                        {
                            case 01:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.SingleSplit;
                                break;
                            case 04:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.FourSplit;
                                break;
                            case 05:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.FiveSplit;
                                break;
                            case 06:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.SixSplit;
                                break;
                            case 8:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.EightSplit;
                                break;
                            case 9:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.NineSplit;
                                break;
                            case 12:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.TwelveSplit;
                                break;
                            case 16:
                                patrolGroupPageVM.SquaredNumIndex = (int)SquaredType.SixteenSplit;
                                break;
                        }

                        patrolGroupPageVM.IsOnlyOnline = IsOnlyOnline == 1 ? true : false;

                        //清晰度
                        if (Definition == 0)
                        {
                            patrolGroupPageVM.IsStandardDefinition = true;
                            patrolGroupPageVM.IsHighDefinition = false;
                            patrolGroupPageVM.IsTipChooseDefinition = false;
                        }
                        else
                        {
                            patrolGroupPageVM.IsStandardDefinition = false;
                            patrolGroupPageVM.IsHighDefinition = true;
                            if (patrolGroupPageVM.SquaredNum == "16分屏")
                            {
                                patrolGroupPageVM.IsTipChooseDefinition = true;
                            }
                            else
                            {
                                patrolGroupPageVM.IsTipChooseDefinition = false;
                            }
                        }
                        // PatrolInterval was set from the stored integer, so e.g. 30 becomes "30"
                        // and selects Second30; an interval with no case, such as 45, falls to
                        // index 1.
                        switch (patrolGroupPageVM.PatrolInterval)
                        {
                            case "10": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second10; break;
                            case "20": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second20; break;
                            case "30": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second30; break;
                            case "40": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second40; break;
                            case "50": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second50; break;
                            case "60": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second60; break;
                            case "120": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second120; break;
                            case "180": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second180; break;
                            case "240": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second240; break;
                            case "300": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second300; break;
                            case "600": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second600; break;
                            case "900": patrolGroupPageVM.PatrolIntervalIndex = (int)PatrolIntervalEnum.Second900; break;
                            case "20分": patrolGroupPageVM.PatrolIntervalIndex = 1200; break;
                            default:
                                patrolGroupPageVM.PatrolIntervalIndex = 1;
                                break;
                        }

                        // A stored count with no case, such as 40, is shown as the infinite choice
                        // even though PatrolTimes keeps "40".
                        switch (patrolGroupPageVM.PatrolTimes)
                        {
                            case "-1": patrolGroupPageVM.PatrolTimesIndex = (int)PatrolTimesEnum.Infinite; break;
                            case "20": patrolGroupPageVM.PatrolTimesIndex = (int)PatrolTimesEnum.Times20; break;
                            case "30": patrolGroupPageVM.PatrolTimesIndex = (int)PatrolTimesEnum.Times30; break;
                            case "50": patrolGroupPageVM.PatrolTimesIndex = (int)PatrolTimesEnum.Times50; break;
                            case "100": patrolGroupPageVM.PatrolTimesIndex = (int)PatrolTimesEnum.Times100; break;
                            default:
                                patrolGroupPageVM.PatrolTimesIndex = (int)PatrolTimesEnum.Infinite;
                                break;
                        }

                        //选中设备
                        try
                        {
                            // Detail rows are linked to the restored record through the
                            // PatrolTableID read from column 0.
                            string deviceSql = @"select * from PatrolDetailTable WHERE  PatrolTableID=" + PatrolTableID.ToString() + ";";
                            DataTable dataTable = App.db.GetDataTable(deviceSql);

                            if (dataTable.AsEnumerable().Count() != 0)
                            {
                                foreach (DataRow deviceDr in dataTable.AsEnumerable())
                                {
                                    // Column 6 holds the device id; DeviceIDs drops repeats so
                                    // each device is checked and refreshed once.
                                    string deviceId = deviceDr[6].ToString();
                                    if (!DeviceIDs.Contains(deviceId))
                                    {
                                        DeviceIDs.Add(deviceId);
                                        // A device missing from MyGroupDataList is not checked but
                                        // is still refreshed on the next call.
                                        CameraItemVM cameraItemVM = patrolGroupPageVM.MyGroupDataList.Where(p => p.id == deviceId).FirstOrDefault();
                                        if (cameraItemVM != null)
                                        {
                                            cameraItemVM.IsChecked = true;
                                        }

                                        GroupDataMgr.PatrolRefreshGroupDeviceInfo(deviceId);//查询一次设备
                                    }
                                }
                            }
                        }
                        catch (Exception ecc)
                        {
                            LogHelper.WriteLog("数据库错误：" + ecc.Message);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Failures in the main query or row conversion are only logged; the group page
                    // stays visible with whatever settings were applied before the exception.
                    LogHelper.WriteLog("数据库错误：" + exc.Message);
                }
                #endregion

            }
        }

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsShowPatrolGroupPage { get { return _IsShowPatrolGroupPage; } set { _IsShowPatrolGroupPage = value; this.OnPropertyChanged("IsShowPatrolGroupPage"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises this class's own PropertyChanged event and does nothing when no handler is
        /// attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
