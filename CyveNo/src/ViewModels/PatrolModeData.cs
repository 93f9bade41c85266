/*
 * Carries one patrol request's settings in public fields: the chosen mode, split count,
 * definition, interval, run count, time window, the online-only filter and where the request came
 * from. It also holds the cameras and patrol devices picked for it, plus a window id that decides
 * where a group is placed.
 */
using System;
using DrareTra.Helpers;
using CyveNo.Views;
using System.Collections.ObjectModel;
using System.Windows;
using DrareTra;
using HandyControl.Controls;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 轮巡传输数据
    /// </summary>
    public class PatrolModeData
    {
        /// <summary>
        /// 模式
        /// </summary>
        public int m_PatrolType;//轮巡模式 0：单组模式 1：多组并行模式 2：多组串行模式
        public int m_SquaredNum;//分屏数
        public int m_Definition;//清晰度
        public int m_PullFlowType;//拉流方式
        public int m_PatrolInterval;//轮巡间隔
        public int m_PatrolTimes;//轮巡次数。-1：为无限制次数
        public DateTime startTime;
        public DateTime endTime;
        //只看在线设备
        public bool m_IsOnlyOnline;
        //来源于：0摄像头选择器，1网络监控，2物模型切换菜单
        public int m_PatrolOrigin;

        /// <summary>
        /// Both lists start empty, never null, so readers can enumerate them before anything is
        /// added.
        /// </summary>
        public ObservableCollection<CameraItemVM> MyGroupDataList = new ObservableCollection<CameraItemVM>();
        public ObservableCollection<PatrolDeviceItem> MyGroupPatrolDevice = new ObservableCollection<PatrolDeviceItem>();
        //视频组巡查
        public bool m_IsNotIot = true;
        //组巡查id,匹配窗口数量，-1表示顺序填充
        public int m_WinId = -1;
    }
}
