/*
 * Starts the camera SDK and opens a batch of live camera feeds into grid cells. It also defines
 * the message and play-request shapes used for live playback. RunLoadLive walks a list of
 * LivePlayData on a background task. For each entry it copies the grid index onto the camera item
 * and asks the shared LivePlayHelper to open the device. Devices are paced in groups of five, and
 * a CancellationTokenSource from the caller can stop the loop between devices or during a wait.
 */
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DrareTra.Helpers;
using CyveNo.Function;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using CyveNo.ViewModels;
using System.Management;
using CyveNo.SaveData;
using CyveNo.Sdk;
using System.Windows.Media.Media3D;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.Live
{
    /// <summary>
    /// 直播消息定义
    /// </summary>
    public class LiveMsg
    {
        /// <summary>
        /// 直播状态 0等待播放、1播放中、2正常停止、3异常停止、4失败；
        /// </summary>
        public int liveStatus;
        /// <summary>
        /// 更新的消息内容
        /// </summary>
        public string liveMessage;
    }

    /// <summary>
    /// Describes one camera to open: the camera item, the grid cell it goes into (squaredIndex) and
    /// playback options; RunLoadLive reads only deviceItem and squaredIndex.
    /// </summary>
    public class LivePlayData
    {
        public CameraItemVM deviceItem;
        public int squaredIndex;
        public int playCode;
        public int winId;
        public int patrolOrigin;
        public int patrolType;//官方 1轮播 2画面组
        public int pullType;//0TCP取流 1UDP取流3转码直播

        // members carried over from LiveData.cs.cs, a repeat of this class left out of the build
        public bool isPatrol;
    }

    public class LiveMgr
    {
        public static void Init()
        {
            // Captured before the task is scheduled, so the logged duration includes any wait
            // before the task starts running.
            DateTime dt = DateTime.Now;
            try
            {
                AsyncExecuteHelper.AsyncExecuteWaitForSeconds("RayNetSdk SDK初始化", () =>
                {
                    // The SDK has separate 32-bit and 64-bit bindings; the one matching the
                    // running process is chosen at run time.
                    if (Environment.Is64BitProcess)//如果是64位程序
                    {
                        RayNetSdk64.COM_AVD_DEV_Init();
                    }
                    else
                    {
                        RayNetSdk.COM_AVD_DEV_Init();
                    }
                    Console.WriteLine($"\r\nRayNetSdk初始化耗时：{DateTime.Now.Subtract(dt).TotalSeconds} s");
                });
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog("RayNetSdk SDK初始化异常：" + exp.ToString(), LogType.Error);
            }
        }


        /// <summary>
        /// playCount is the number of cells being filled; above 9 it turns on a 3 s pause before
        /// each fifth device. Cancellation is checked only between devices and inside waits, so a
        /// device open already in progress runs to its end.
        /// </summary>
        public static void RunLoadLive(List<LivePlayData> LivePlayDataList, int playCount, CancellationTokenSource cancellationTokenSourceByFastPlay)
        {

            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("快速播放设备操作", async () =>
            {
                for (int i = 0; i < LivePlayDataList.Count; i++)
                {
                    if (cancellationTokenSourceByFastPlay.IsCancellationRequested)
                    {
                        break;
                    }
                    // Indices 5, 10, 15 and so on start a new group of five. For example, with
                    // playCount 16, device 5 opens about 3 s after device 4 was handled. These
                    // group-start devices skip the buffering wait in the else branch.
                    if (i != 0 && i % 5 == 0)
                    {
                        if(playCount> 9)
                        {
                            Thread.Sleep(3000);
                        }

                        // Checked again after the sleep, so a cancel during the 3 s pause stops
                        // the loop before another device opens.
                        if (cancellationTokenSourceByFastPlay.IsCancellationRequested)
                        {
                            break;
                        }

                        DateTime openStartTime = DateTime.Now;

                        #region 原本处理
                        CameraItemVM cameraItemVM = LivePlayDataList[i].deviceItem;
                        // blockIndex is written onto the camera item before OpenDevice is called,
                        // because the call receives only the item.
                        cameraItemVM.blockIndex = LivePlayDataList[i].squaredIndex;
                        LivePlayHelper.GetInstance().OpenDevice(cameraItemVM, false);
                        #endregion

                        Console.WriteLine($"HandleNotifyFastPlay执行耗时:{ DateTime.Now.Subtract(openStartTime).TotalMilliseconds } ms");
                    }
                    else
                    {
                        DateTime openStartTime = DateTime.Now;

                        #region 原本处理
                        CameraItemVM cameraItemVM = LivePlayDataList[i].deviceItem;
                        cameraItemVM.blockIndex = LivePlayDataList[i].squaredIndex;
                        LivePlayHelper.GetInstance().OpenDevice(cameraItemVM, false);
                        #endregion

                        Console.WriteLine($"HandleNotifyFastPlay执行耗时:{DateTime.Now.Subtract(openStartTime).TotalMilliseconds} ms");

                        // The player cell is looked up by list position i, not by squaredIndex, so
                        // the wait is tied to the i-th cell.
                        VlcPlayerBlockItemVM vlcPlayerBlockItemVM = PreviewLivePlayVM.Instance.PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(i);
                        if (vlcPlayerBlockItemVM != null)
                        {
                            // The loop waits only when the cell has a play uid; a cell with no uid
                            // has no stream to wait for.
                            if (!string.IsNullOrWhiteSpace(vlcPlayerBlockItemVM.PlayInfo?.uid))
                            {
                                // 防止播放器结构线程堵死，增加出错机制
                                int time = 1;
                                // Spins until the player reaches buffering or a later state. The
                                // counter caps it at 100 checks, and cancellation ends it early,
                                // so a stuck player cannot hold the loop forever.
                                while ((int)vlcPlayerBlockItemVM.m_lastPlayerState < (int)Constants.PlayerState.buffering)
                                {
                                    time++;
                                    if (time > 100 || cancellationTokenSourceByFastPlay.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        Console.WriteLine($"HandleNotifyFastPlay累计执行耗时:{DateTime.Now.Subtract(openStartTime).TotalMilliseconds} ms");
                    }
                }
            });
        }

    }
}
