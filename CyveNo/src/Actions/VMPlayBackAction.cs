/*
 * Routes playback searches and pane-status changes through public static delegates. A caller
 * raises a search for one camera over a time range and video type, the device results come back as
 * cloud or local record arrays through the two Get methods, and the status methods ask whichever
 * handler is assigned to switch the pane to its loading, no-video, loaded or no-pane state or
 * clear it. Each method forwards its arguments unchanged and does nothing while its handler is
 * null.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Windows;
using CyveNo.ViewModels;

namespace CyveNo.Actions
{
    /// <summary>
    /// 界面数据处理方法委托<br></br>
    /// 1、按时间段搜索通道存储记录（支持本地和云端）--Action--->VelsaTra
    /// </summary>
    public class VMPlayBackAction
    {
        //搜索视频
        public static Action<CameraItemVM, DateTime, DateTime, VideoType> NotifySearchVideoCloudDataHandler;

        //设备回调视频-云存储
        public static Action<NetDataVideoCloud[]> GetNetDataVideoCloudHandler;

        //设备回调视频-本地录像
        public static Action<NetDataLocalRecord[]> GetNetDataLocalRecordHandler;

        //窗格状态初始化
        public static Action NotifyShowLoadingStatusPageHandler;

        //窗格状态无视频
        public static Action NotifyShowNoVideoStatusPageHandler;

        //窗格状态已加载
        public static Action NotifyShowBindPackageStatusPageHandler;

        //窗格状态无窗格
        public static Action NotifyShowInitStatusPageHandler;

        //窗格状态清除
        public static Action ReSetAllStatusHandler;

        /// <summary>
        /// The begin and end times are not checked against each other; the handler receives them
        /// exactly as given.
        /// </summary>
        public static void SearchVideoCloudData(CameraItemVM cameraItemVM, DateTime beginDateTime, DateTime endDateTime, VideoType recordType)
        {
            NotifySearchVideoCloudDataHandler?.Invoke(cameraItemVM, beginDateTime, endDateTime, recordType);
        }

        /// <summary>
        /// The array reference itself is handed on, so the handler sees the same array the caller
        /// passed, and a null array is forwarded as null.
        /// </summary>
        public static void GetNetDataVideoCloud(NetDataVideoCloud[] r)
        {
            GetNetDataVideoCloudHandler?.Invoke(r);
        }

        public static void GetNetDataLocalRecord(NetDataLocalRecord[] r)
        {
            GetNetDataLocalRecordHandler?.Invoke(r);
        }

        public static void NotifyShowLoadingStatusPage()
        {
            NotifyShowLoadingStatusPageHandler?.Invoke();
        }

        public static void NotifyShowNoVideoStatusPage()
        {
            NotifyShowNoVideoStatusPageHandler?.Invoke();
        }

        public static void NotifyShowBindPackageStatusPage()
        {
            NotifyShowBindPackageStatusPageHandler?.Invoke();
        }

        public static void NotifyShowInitStatusPage()
        {
            NotifyShowInitStatusPageHandler?.Invoke();
        }

        public static void ReSetAllStatus()
        {
            ReSetAllStatusHandler?.Invoke();
        }
    }
}
