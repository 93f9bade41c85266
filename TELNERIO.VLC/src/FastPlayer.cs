/*
 * Drives two kinds of player behind one singleton: UnionVideoPlayerNode plays a URL, and
 * KJuniSDCard plays an SD card recording chosen by device code and date. A caller first binds a
 * window with createCloudPlayer or CreateSDCardPlayer, then starts a source with playUrl or
 * PlaySDCard. The start call sets the play type, and Act, InnerResume and InnerPause use it to
 * route every later control call to one player. Player events go through FastPlayerEventCallback,
 * which posts them to the dispatcher captured when the singleton was built. There they update
 * static state (seek flag, buffering counter, state, progress timer) and raise PlayerStateChanged
 * or CallBackTrigger. Stop, OtherStop, Dispose and the child-process termination callback tear the
 * players and the timer down again.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;
using System.Timers;
using TalraLio;
using DrareTra.Contracts;
using TalraLio.Shared;
using System.Collections.Generic;
using DrareTra.Helpers;
using DrareTra.Enums;
using DrareTra.UserInfors;
using static DrareTra.Contracts.PlayerCallBack;
using System.Runtime.InteropServices;

namespace TELNERIO.VLC
{
    /// <summary>
    /// Holds at most one current cloud player and one current SD card player. Most of its state is
    /// static, so the singleton behaves as one shared controller for the whole process.
    /// </summary>
    public class FastPlayer : IDisposable
    {
        #region 定义属性与实体变量等
        /// <summary>
        /// 保存多云存播放器字典
        /// </summary>
        public static Dictionary<long, UnionVideoPlayerNode> _cloudVideoPlayerDict = new Dictionary<long, UnionVideoPlayerNode>();

        //保存多sd卡播放器字典
        public static Dictionary<long, KJuniSDCard> _sdCardPlayerDict = new Dictionary<long, KJuniSDCard>();

        //当前云存播放器
        private UnionVideoPlayerNode _cloudPlayer;
        /// <summary>
        /// Setting null clears the cloud dictionary and disposes the current player before dropping
        /// it. A non-null value only overwrites the field. Setting null twice disposes once,
        /// because the second call finds the field already null.
        /// </summary>
        private UnionVideoPlayerNode cloudPlayer { get { return _cloudPlayer; } set { if (value == null) { _cloudVideoPlayerDict.Clear(); _cloudPlayer?.Dispose(); } _cloudPlayer = value; } }//KJUNI_PLAYER 播放器指针

        //当前sd卡播放器
        private KJuniSDCard _sdCardPlayer;
        /// <summary>
        /// Follows the same rule as cloudPlayer: null disposes the current SD card player, and a
        /// new value just overwrites the field. That is why CreateSDCardPlayer assigns null before
        /// it creates a new player.
        /// </summary>
        private KJuniSDCard sdCardPlayerer { get { return _sdCardPlayer; } set { if (value == null) { _sdCardPlayer?.Dispose(); } _sdCardPlayer = value; } }//KJUNI_SDCARD 播放器指针

        /// <summary>
        /// When true, CreateSDCardPlayer and playUrl switch the player to the
        /// scale-to-fit-with-crop mode before playback starts.
        /// </summary>
        public bool IsDouble;

        private static Dispatcher _dispatcher;//用于在子线程中回调父线程的UI
        /// <summary>
        /// StructToIntPtr copies this value into unmanaged memory, and the copy is handed to the
        /// players as callback user data. FastPlayerEventCallback reads playInfo back from that
        /// copy, so only values set before the copy is made reach the callback.
        /// </summary>
        private fastplayer_event_para1 eventPara;//传输状态
        private static int tryConnectNum = 0;//尝试连接次数

        /// <summary>
        /// Set by both setVideoTime overloads and cleared only when playUrl or PlaySDCard starts a
        /// new source. While it is true, the STARTED event takes its seek branch and the PREPARED
        /// state is ignored.
        /// </summary>
        static bool isSeek = false; //快慢流切换控制标识，防止sd卡seek时卡顿后自动重置流，播放预加载的帧数据
        /// <summary>
        /// Counts BUFFERING events. The fourth event raises Buffering and zeroes the counter; a new
        /// source or a non-seek first frame also zeroes it.
        /// </summary>
        static int isBuffered = 0;//启动网络缓存标志

        /// <summary>
        /// Holds the last volume a player accepted through setVideoVolume. getVideoVolume returns
        /// it without asking the player, and setMute sends it when unmuting. It starts at 0.
        /// </summary>
        static int volumnSize = 0;//当前声音大小
        private string deviceCode;//当前视频id
        public string DeviceCode { get => deviceCode; set => deviceCode = value; }
        public UserInfor playInfo;
        /// <summary>
        /// Static, so every instance and path shares one state value. Play start, stop and the
        /// event callback write it.
        /// </summary>
        static PlayerStateTypeEnum StateType = PlayerStateTypeEnum.Opening;//当前状态

        private bool isOpen;//播放器是否已打开
        private string recordPath;//当前录像文件路径
        private bool m_disposed;
        /// <summary>
        /// Static, and built on first use by playUrl or PlaySDCard. It stays stopped until a
        /// first-frame event starts it. child_terminated_cb disposes it and sets it to null, so the
        /// next play call builds a new one.
        /// </summary>
        private static System.Timers.Timer timer;//刷新播放进度的定时器
        private const string fastPlayerChildProcessName = "KJuni_ChildPro";//播放器子进程名称

        /// <summary>
        /// Holds the one object GetInstance creates. The static event callback reaches the events
        /// and squareNumber through it.
        /// </summary>
        private static FastPlayer instance = null;
        private static readonly object padlock = new object();

        [DllImport("user32", EntryPoint = "GetWindowLong")]
        private static extern long GetWindowLong(IntPtr hWnd, int n);
        #endregion
        #region 事件与委托
        /// <summary>
        /// The event callback and child_terminated_cb raise this on the dispatcher thread. Stop and
        /// OtherStop raise it synchronously on the caller's thread.
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;//播放器状态改变通知
        /// <summary>
        /// Receives the player's error code arg1 as a boxed long, plus the playInfo read back from
        /// the callback user data; playInfo is null when that read failed.
        /// </summary>
        public event Action<object, object> CallBackTrigger;//播放回调触发错误信息通知
        #endregion
        #region  Instanse
        /// <summary>
        /// Takes the lock on every call, so two threads can never each create an instance. The
        /// first caller's thread becomes the dispatcher thread for all player events. That first
        /// call therefore has to come from a thread that runs a dispatcher loop, such as the UI
        /// thread.
        /// </summary>
        public static FastPlayer GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new FastPlayer();
                }
                return instance;
            }
        }
        /// <summary>
        /// Allocates a block of the marshalled size on the unmanaged heap and copies the value into
        /// it. The block stays allocated until Marshal.FreeHGlobal is called on it. Later changes
        /// to the managed value are not seen through the pointer.
        /// </summary>
        public static IntPtr StructToIntPtr<T>(T info)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
            Marshal.StructureToPtr(info, intPtr, false);
            return intPtr;
        }
        /// <summary>
        /// A marshalling exception is logged and turned into default(T). A result that is not a T,
        /// null included, also gives default(T). Callers therefore never see an exception from
        /// here, and for a reference-type T they get null.
        /// </summary>
        public static T IntPtrToStruct<T>(IntPtr info)
        {
            try
            {
                var structure = Marshal.PtrToStructure(info, typeof(T));
                if (structure is T)
                {
                    return (T)structure;
                }
                else
                {
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("IntPtrToStruct exception:" + ex.Message, LogType.ERROR);
                return default(T);
            }
        }
        #endregion
        #region 构造与析构函数
        /// <summary>
        /// Stores the window id given to createCloudPlayer or CreateSDCardPlayer. The event
        /// callback reads it from the singleton and passes it to VLCActions on a non-seek first
        /// frame. It is -2 until a player is created.
        /// </summary>
        private int squareNumber = -2;

        static bool _once = false;
        /// <summary>
        /// Private, so only GetInstance can build the object. Here the SDK is initialized once, and
        /// the child-termination and log callbacks are registered. Their delegates sit in static
        /// KJuniSdk fields, so they stay reachable while the SDK may call them. Exceptions are only
        /// logged, so GetInstance still returns an instance when setup fails.
        /// </summary>
        private FastPlayer()
        {
            try
            {
                string[] strcmdargs = Environment.GetCommandLineArgs();
                // Captured from the constructing thread. FastPlayerEventCallback and
                // child_terminated_cb post their work to this dispatcher, so that work runs on
                // this thread.
                _dispatcher = Dispatcher.CurrentDispatcher;

                KJUNI_CONFIG config = new KJUNI_CONFIG()
                {
                    defaultNum = (byte)1,
                    maxNum = (byte)10,
                    perNum = (byte)10,
                    logPath = AppDomain.CurrentDomain.BaseDirectory + "logs"
                };
                KJuniSdk.instance.initialize(ref config);
                KJuniSdk.ctcb = new KJuniSdk.child_terminated_cb(child_terminated_cb);
                KJuniSdk.instance.addChildTerminatedCallback(KJuniSdk.ctcb);

                KJuniSdk.logcb = new KJuniSdk.fastplayer_log_back(fastplayer_log_cb);
                KJuniSdk.instance.setLogCallback(KJuniSdk.logcb);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("FastPlayer initialize error：" + ex.ToString(), LogType.ERROR);
            }
        }
        /// <summary>
        /// 释放播放器资源
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases both players through their null setters. SuppressFinalize
            // then stops the finalizer from running Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
            LogHelper.WriteLog("Dispose", LogType.INFO);
        }
        /// <summary>
        /// The m_disposed flag makes repeated calls do nothing. Only the disposing path touches the
        /// players, because other managed objects may already be finalized when the finalizer runs.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    sdCardPlayerer = null;
                    cloudPlayer = null;
                }
                m_disposed = true;
            }
        }
        /// <summary>
        /// Only marks the object disposed; this path releases no players.
        /// </summary>
        ~FastPlayer()
        {
            Dispose(false);
        }
        /// <summary>
        /// Receives a child process id and a reason. An SD card player registered under that id is
        /// disposed and removed. In every case the timer is stopped and dropped and isOpen is
        /// cleared. Stop is then posted to the dispatcher, so listeners run on its thread. The
        /// current player fields are left as they are.
        /// </summary>
        public void child_terminated_cb(long pid, int reason)
        {
            if (_cloudVideoPlayerDict.ContainsKey(pid))
            {
                var player = _cloudVideoPlayerDict[pid];
            }
            if (_sdCardPlayerDict.ContainsKey(pid))
            {
                _sdCardPlayerDict[pid]?.Dispose();
                _sdCardPlayerDict.Remove(pid);
            }
            timer?.Stop();
            timer?.Dispose();
            timer = null;
            isOpen = false;//完全停止播放，不关闭界面
            _dispatcher.BeginInvoke(new Action(() =>
            {
                instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Stop);//停止播放
            }));
        }
        #endregion
        #region 声明变量数据
        //切换成C开发的快速播放器的核心库

        //播放局类型
        private PlayType _currentPlayType;//播放器类型
        /// <summary>
        /// playUrl sets Cloud and PlaySDCard sets SDCard. Act, InnerResume, InnerPause and the step
        /// methods read it to pick a player. Before either play call it holds Cloud, the enum's
        /// first member and its default value.
        /// </summary>
        private PlayType currentPlayType { get { return _currentPlayType; } set { _currentPlayType = value; } }//当前的播放类型和播放对象
                                                                                                                /*******播放器函数*******/
        /// <summary>
        /// 播放器类型
        /// </summary>
        public enum PlayType
        {
            /// <summary>
            ///热资源播放器 
            /// </summary>
            Cloud,
            /// <summary>
            /// SD卡播放器
            /// </summary>
            SDCard
        }
        #endregion
        #region 播放接口
        /// <summary>
        /// 查看播放器当前播放视频的时间
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void getCurrnetTime(object source, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread every 300 ms while the timer is started. The position
            // comes back in milliseconds and integer division cuts it to whole seconds, e.g. 65400
            // ms reports 65. A result that is not a boxed long, such as null from a failed call,
            // skips the report.
            if (IsPlaying() && Act(nameof(UnionVideoPlayerNode.getCurrentPosition), nameof(KJuniSDCard.getCurrentPosition)) is long positionMs)
            {
                VLCActions.SecondPositionChanged(-1, positionMs / 1000);
            }
        }

        /// <summary>
        /// 中控层调用，创建云存播放器实例,已修改
        /// </summary>
        /// <param name="handle">播放窗口句柄，由wpf层提供</param>
        public void createCloudPlayer(IntPtr handle, int id)
        {
            // Stored so the event callback can report this window id.
            squareNumber = id;
            // When no process with the child name exists, one is requested from the SDK, and the
            // thread waits 350 ms before any player is created.
            Process[] childProcesses = Process.GetProcessesByName(fastPlayerChildProcessName);
            if (childProcesses.Length == 0)
            {
                KJuniSdk.instance.addProcess(1);
                System.Threading.Thread.Sleep(350);
            }

            // Any stream that is still playing is stopped and reset before the window is rebound.
            StopMedia();//重置流
            // An existing cloud player is reused and only rebound to the new handle. A new one is
            // made only when the field is null.
            if (cloudPlayer == null)
            {
                cloudPlayer = UnionVideoPlayerNode.newInstance();
                if (cloudPlayer == null)
                    LogHelper.WriteLog("播放器创建失败", LogType.INFO);
                var pid = cloudPlayer.getChildPid();
                if (!_cloudVideoPlayerDict.ContainsKey(id))
                {
                    _cloudVideoPlayerDict.Add(pid, cloudPlayer);
                    LogHelper.WriteLog("创建新播放器", LogType.INFO);
                }
            }
            cloudPlayer.setHwnd(handle);
            // These go into the managed eventPara. playUrl copies it to unmanaged memory later, so
            // they do reach the event callback's user data.
            eventPara.id = id;
            eventPara.DeviceCode = id.ToString();

            LogHelper.WriteLog($"绑定窗口句柄：{handle}", LogType.INFO);
        }

        /// <summary>
        /// 设置监听函数
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        private KJUNI_USER_DELEGATE sdCardPlayerNetworkCallback;
        /// <summary>
        /// 设置SD卡的事件监听函数
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        private KJUNI_EVENT_CALLBACK sdCardPlayerEventCallback;
        /// <summary>
        /// 中控层调用，创建Sd卡播放器实例
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="id"></param>
        /// <param name="devicecode"></param>
        public void CreateSDCardPlayer(IntPtr handle, int id, string devicecode, NetworkCallback callback)
        {
            // Stored so the event callback can report this window id; the child-process check
            // below is the same as in createCloudPlayer.
            squareNumber = id;
            Process[] childProcesses = Process.GetProcessesByName(fastPlayerChildProcessName);
            if (childProcesses.Length == 0)
            {
                KJuniSdk.instance.addProcess(1);
                System.Threading.Thread.Sleep(350);
            }
            StopMedia();

            // Assigning null first disposes the previous SD card player through the setter;
            // assigning the new player directly would only overwrite the field.
            sdCardPlayerer = null;
            sdCardPlayerer = new KJuniSDCard(devicecode, KJUNI_GET_MODE.KJUNI_GET_TIME, handle);
            if (sdCardPlayerer == null)
            {
                LogHelper.WriteLog("sd卡播放器创建失败", LogType.INFO);
                return;
            }
            if (IsDouble)
            {
                sdCardPlayerer.setScalingMode((int)KJUNI_VIDEO_SCALING_MODE.KJUNI_VIDEO_SCALING_MODE_SCALE_TO_FIT_WITH_CROP);
            }

            // If the copy throws, IntPtr.Zero is registered as user data, and the event callback
            // then gets no playInfo.
            IntPtr eventParaPtr = IntPtr.Zero;
            try
            {
                eventParaPtr = StructToIntPtr(eventPara);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("CreateSDCardPlayer StructToIntPtr exception:" + ex.Message, LogType.ERROR);
            }

            // Kept in a field for as long as the SD card player may call it. A delegate passed
            // only as an argument could be collected while still registered. The same user-data
            // pointer is registered for this delegate and for the event callback.
            sdCardPlayerNetworkCallback = new KJUNI_USER_DELEGATE(callback);
            sdCardPlayerer.setDelegate(eventParaPtr, sdCardPlayerNetworkCallback);

            // The SD card event callback has no extra argument, so the lambda forwards IntPtr.Zero
            // for it. This sends events from both player kinds to the one static handler. The
            // lambda is also kept in a field so it stays reachable.
            sdCardPlayerEventCallback = new KJUNI_EVENT_CALLBACK((hwnd, userdata, what, arg1, arg2, strarg1, strarg2) =>
            {
                FastPlayerEventCallback(hwnd, userdata, what, arg1, arg2, strarg1, strarg2, IntPtr.Zero);
            });
            sdCardPlayerer.setEventCallBack(eventParaPtr, sdCardPlayerEventCallback);
            // Set after the copy above, so these values stay in the managed eventPara and are not
            // in the block handed to the SD card callbacks.
            eventPara.id = id;
            eventPara.DeviceCode = id.ToString();
            LogHelper.WriteLog($"绑定窗口句柄：{handle}", LogType.INFO);
        }

        /// <summary>
        /// Only reports whether a play call was accepted and no stop or child termination followed
        /// since; the player itself is not asked.
        /// </summary>
        public bool VideoIsOpen()
        {
            return isOpen;
        }
        /// <summary>
        /// 播放器策略调整参数修改
        /// </summary>
        public void playbackInit()
        {
            // playUrl uses these settings for URLs that contain "http" and not "rtsp". They are
            // applied before setDataSource. The first option that throws skips the rest, and the
            // exception is only logged; a null cloud player ends here the same way.
            try
            {
                cloudPlayer.setIntOption("fp/player/max-fps", 30);//限制最大帧率
                cloudPlayer.setIntOption("fp/player/framedrop", 15);//帧率超过限制时丢帧解码和渲染处理器空闲偏移时间
                cloudPlayer.setIntOption("fp/player/soundtouch", 0);//音频变速
                cloudPlayer.setIntOption("fp/player/packet-buffering", 0);//不设置缓冲区多,不设会导致视频读秒
                cloudPlayer.setIntOption("fp/player/seek_by_bytes", 1);//1:该播放器seek以字节为单位 0:该播放器seek以时间戳为单位
                cloudPlayer.setOption("fp/format/user_agent", "fastplayer");//设置浏览器标识;

                cloudPlayer.setIntOption("fp/player/timeout", 30000000);//超时时长，单位为us

                cloudPlayer.setIntOption("fp/player/fast_find_info", 1);//快速探测音视频流，加快起播
                cloudPlayer.setIntOption("fp/format/flush_packets", 1);//强制异步写入 加快读流速度
                cloudPlayer.setIntOption("fp/format/skip_estimate_timings", 1);//跳过缺失值 加快起播
                cloudPlayer.setIntOption("fp/player/skip_loop_filter", 48);//跳过非参考帧环路滤波
                cloudPlayer.setOption("fp/sws/sws_flags", "bilinear");///SWS转换算法参数 最低质量最快的算法
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"FastPlayer--playbackInit 标识：{squareNumber}" + ex.Message, LogType.DEBUG);
            }
        }
        /// <summary>
        /// 录播服务器配置
        /// </summary>
        public void recordInit()
        {
            // playUrl uses these settings for any URL that contains "rtsp". As in playbackInit, an
            // exception from any option skips the remaining ones and is only logged.
            try
            {
                cloudPlayer.setIntOption("fp/player/max-fps", 30);//限制最大帧率
                cloudPlayer.setIntOption("fp/player/framedrop", 15);//帧率超过限制时丢帧解码和渲染处理器空闲偏移时间

                cloudPlayer.setIntOption("fp/player/start-on-prepared", 1);//准备好时立即播放
                cloudPlayer.setIntOption("fp/format/reconnect", 5); //异步重连
                cloudPlayer.setIntOption("fp/player/packet-buffering", 0);//消除缓存
                cloudPlayer.setIntOption("fp/player/fast_find_info", 1);//快速探测音视频流，加快起播
                cloudPlayer.setIntOption("fp/format/stimeout", 60000000);//扩大超时时长
                cloudPlayer.setIntOption("fp/player/misse-gop-packets", 1);//丢弃没有出现过关键帧前面的非关键帧
                cloudPlayer.setIntOption("fp/codec/threads", 1);//解码采用几个线程来解码
                cloudPlayer.setOption("fp/format/rtsp_transport", "tcp");//RTSP协议re
                cloudPlayer.setOption("fp/sws/sws_flags", "bilinear");///SWS转换算法参数 最低质量最快的算法
                cloudPlayer.setIntOption("fp/player/rtsp_teardown", 1);//顶掉后续播放请求

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"FastPlayer--recordInit 标识：{squareNumber}" + ex.Message, LogType.DEBUG);
            }
        }
        /// <summary>
        /// 播放内部函数，用于播放热资源
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool playUrl(string url)
        {
            // Set first so that Act routes every later control call to the cloud player.
            currentPlayType = PlayType.Cloud;//当前播放类型为计划任务热资源
            // Built only once and left stopped; a first-frame event in FastPlayerEventCallback
            // starts it.
            if (timer == null)
            {
                timer = new System.Timers.Timer(300);//实例化Timer类，设置间隔时间为300毫秒；   
                timer.Elapsed += new System.Timers.ElapsedEventHandler(getCurrnetTime);//到达时间的时候执行事件；   
                timer.AutoReset = true;//设置是执行一次还是一直执行；   
                timer.Stop();//不允许Timer自动运行
            }
            // Resets per-source state, so the first STARTED event takes the non-seek branch and
            // buffering is counted from 0.
            isSeek = false;
            isBuffered = 0;
            StateType = PlayerStateTypeEnum.Opening;
            DeviceCode = url;
            eventPara.DeviceCode = url;
            eventPara.playInfo = playInfo;
            try
            {
                // Checked in this order, so a URL containing both substrings gets the RTSP
                // settings, and one containing neither gets no options. For example, a URL with
                // the rtsp scheme goes to recordInit, and an https one goes to playbackInit
                // because it contains "http".
                if (url.Contains("rtsp"))
                {
                    recordInit();
                }
                else if (url.Contains("http"))
                {
                    playbackInit();
                }

                if (IsDouble)
                {
                    cloudPlayer.setScalingMode((int)KJUNI_VIDEO_SCALING_MODE.KJUNI_VIDEO_SCALING_MODE_SCALE_TO_FIT_WITH_CROP);
                }

                IntPtr eventParaPtr = IntPtr.Zero;
                try
                {
                    // The copy carries the DeviceCode and playInfo set above. If it throws,
                    // eventParaPtr stays IntPtr.Zero and playInfo cannot be read back in the event
                    // callback.
                    eventParaPtr = StructToIntPtr(eventPara);
                }
                catch(Exception ex)
                {
                    LogHelper.WriteLog("playUrl StructToIntPtr exception:" + ex.Message, LogType.ERROR);
                }
                // Kept in a field on the player so the delegate stays reachable while it is
                // registered. It is registered before setDataSource and prepareAsync, so
                // preparation events come through it.
                cloudPlayer.event_cb = new UnionVideoPlayerNode.fastplayer_event_cb(FastPlayerEventCallback);//修改播放事件的监听函数
                cloudPlayer.setEventCallback(eventParaPtr, cloudPlayer.event_cb);
                cloudPlayer.setDataSource(url);
                // prepareAsync only starts preparing. isOpen true means the source was accepted;
                // the PREPARED and STARTED events report playback later.
                cloudPlayer.prepareAsync();
                isOpen = true;
            }
            catch (Exception)
            {
                // Any exception leaves isOpen false and makes the call return false, including a
                // null cloud player when createCloudPlayer was not called first.
                isOpen = false;
            }
            return isOpen;
        }

        public bool IsPlaying()
        {
            // Convert.ToBoolean(null) gives false, so a failed Act call reads as not playing.
            return isOpen ? Convert.ToBoolean(Act(nameof(UnionVideoPlayerNode.isPlaying), nameof(KJuniSDCard.isPlaying))) : false;
        }
        /// <summary>
        /// 播放器停止播放，包括界面都重置
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            // Does nothing and returns false when no source is open.
            if (isOpen)
            {
                LogHelper.WriteLog($"FastPlayer--Stop 标识：{squareNumber}", LogType.DEBUG);
                timer?.Stop();

                StateType = PlayerStateTypeEnum.StopFinish;
                // The stream is stopped first. The two null assignments then dispose both players
                // and clear the cloud dictionary, so a create call is needed before the next play.
                StopMedia();
                cloudPlayer = null;//sd卡也是如此
                sdCardPlayerer = null;
                isOpen = false;
                // Raised synchronously on the caller's thread rather than through the dispatcher.
                instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.StopFinish);//停止当前播放
                LogHelper.WriteLog("该播放器停止播放并界面重置", LogType.INFO);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 播放器停止，除了界面不消失，其他都回归状态
        /// </summary>
        /// <returns></returns>
        public bool OtherStop()
        {
            // Runs exactly the same steps as Stop, including disposing both players and raising
            // StopFinish.
            if (isOpen)
            {
                LogHelper.WriteLog($"FastPlayer--Stop 标识：{squareNumber}", LogType.DEBUG);
                timer?.Stop();

                StateType = PlayerStateTypeEnum.StopFinish;
                StopMedia();
                cloudPlayer = null;//sd卡也是如此
                sdCardPlayerer = null;
                isOpen = false;
                instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.StopFinish);//停止当前播放
                LogHelper.WriteLog("该播放器停止播放并界面重置", LogType.INFO);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 恢复或进行暂停播放，已添加到unit中
        /// </summary>
        /// <returns></returns>
        public bool Pause()
        {
            bool result = false;
            try
            {
                if (isOpen)
                {
                    // Reads the current player's state as an int. If Act fails, ToString on null
                    // throws, the catch below handles it, and the call returns false.
                    var i = int.Parse(Act(nameof(UnionVideoPlayerNode.getState), nameof(KJuniSDCard.getPlayerState)).ToString());
                    // Resumes when the player is paused, or when it reports STARTED after
                    // videoNextFrame stepped it; otherwise it pauses. For example, after a frame
                    // step a call resumes and clears isEachFrame, while a normally playing player
                    // gets paused.
                    if (i == (int)KJUNI_PLAYER_STATE.KJUNI_PLAYER_STATE_PAUSED || (i == (int)KJUNI_PLAYER_STATE.KJUNI_PLAYER_STATE_STARTED && isEachFrame))//开始播放
                    {
                        i = InnerResume();
                        // Zero means success: the cloud player's start result, or the 0 that
                        // InnerResume always returns for SD cards.
                        if (i == 0)
                        {
                            result = true;
                            isEachFrame = false;
                        }
                        Console.WriteLine($"FastPlayer开始播放");
                        LogHelper.WriteLog($"FastPlayer开始播放", LogType.INFO);
                    }
                    else
                    {
                        i = InnerPause();
                        if (i == 0)
                        {
                            result = true;
                        }
                        Console.WriteLine($"FastPlayer暂停播放");
                        LogHelper.WriteLog("FastPlayer暂停播放", LogType.INFO);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.DEBUG);
            }
            return result;
        }
        /// <summary>
        /// 静音设置原声和0，已存在
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool setMute(int status)
        {
            if (isOpen)
            {
                // Status 1 sends 0f, and any other value sends volumnSize, e.g. 60 becomes 60f.
                // The conditional expression is typed float, so the boxed argument fits the float
                // overload that types selects. The cached volume is not changed.
                return Act(nameof(UnionVideoPlayerNode.setPlaybackVolume), nameof(KJuniSDCard.setVolume), types: new Type[] { typeof(float) }, args: new object[] { status == 1 ? (float)0 : volumnSize }) != null;
            }
            return false;
        }
        /// <summary>
        /// 获取当前视频总时长
        /// </summary>
        /// <returns>当前视频总时长(单位:毫秒)</returns>
        public long getVideoDuration()
        {
            if (isOpen)
            {
                // Reads only the cloud player, whatever the play type. Returns -1 when nothing is
                // open or no cloud player exists.
                return cloudPlayer?.playerGetDuration() ?? -1;
            }

            return -1;//获取失败返回-1
        }
        /// <summary>
        /// 获取当前视频的时间
        /// </summary>
        /// <returns>当前视频时间</returns>
        public long getVideoTime()
        {
            // The result counts only when it is a boxed long; null from a failed call gives -1.
            if (isOpen && Act(nameof(UnionVideoPlayerNode.getCurrentPosition), nameof(KJuniSDCard.getCurrentPosition)) is long videoTime)
            {
                return videoTime;
            }
            return -1;//获取失败返回-1
        }
        /// <summary>
        /// 设置当前视频时间,当隔太久播放会报错
        /// </summary>
        /// <param name="time">需要跳转到的时间(单位:毫秒)</param>
        /// <returns></returns>
        public bool setVideoTime(long time)//已修改
        {
            if (isOpen)
            {
                // A zero time skips the seek but still returns true. A nonzero time always goes to
                // the cloud player, whatever currentPlayType holds, and sets isSeek.
                if (time != 0)
                {
                    isSeek = true;
                    cloudPlayer.seekTo(time);//seek是跳转完成的消息，看下快速播放器那里处理的逻辑
                    LogHelper.WriteLog($"该播放器进度调整", LogType.INFO);//调整到文件seek要多次才能搞定
                }
                return true;

            }

            return false;
        }
        /// <summary>
        /// 进度条调整接口
        /// </summary>
        /// <param name="date">修改日期</param>
        /// <returns></returns>
        public bool setVideoTime(string date)//已修改
        {
            if (isOpen)
            {
                // Only the empty string skips the seek. Any other date is sent to the SD card
                // player as a seek command, and true is returned either way.
                if (date != "")
                {
                    isSeek = true;
                    sdCardPlayerer.send_SDCard_vod_command(KJUNI_SD_VOD.KJUNI_SD_VOD_SEEK, date);//seek是跳转完成的消息，看下快速播放器那里处理的逻辑
                    LogHelper.WriteLog($"该播放器进度调整", LogType.INFO);//调整到文件seek要多次才能搞定
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// 播放器快进
        /// </summary>
        /// <param name="time">快进多少毫秒</param>
        /// <returns></returns>
        public bool fastForward(long time)
        {
            // Only cloud playback steps. The SD card stream is sought by a date (setVideoTime with
            // a string), and its position counts from the start of a recording this player does
            // not know, so an SD card step returns false.
            if (isOpen && PlayType.Cloud == currentPlayType && Act(nameof(UnionVideoPlayerNode.getCurrentPosition), nameof(KJuniSDCard.getCurrentPosition)) is long currtime)
            {
                // Seeks to the current position plus the step, e.g. at 10000 ms a time of 5000
                // seeks to 15000 ms.
                cloudPlayer.seekTo(currtime + time);//seek是跳转完成的消息，看下快速播放器那里处理的逻辑

                return true;
            }

            return false;
        }

        /// <summary>
        /// 播放器快退
        /// </summary>
        /// <param name="time">开始进度</param>
        /// <returns></returns>
        public bool fastBackward(long time)
        {
            // Cloud playback only, as in fastForward.
            if (isOpen && PlayType.Cloud == currentPlayType && Act(nameof(UnionVideoPlayerNode.getCurrentPosition), nameof(KJuniSDCard.getCurrentPosition)) is long currtime)
            {
                // Uses the same sum as fastForward, so the direction comes from the sign of time:
                // at 10000 ms, -5000 seeks to 5000 ms, and a positive value moves forward.
                cloudPlayer.seekTo(currtime + time);//seek是跳转完成的消息，看下快速播放器那里处理的逻辑

                return true;
            }

            return false;
        }
        /// <summary>
        /// 获得当前视频的音量
        /// </summary>
        /// <returns></returns>
        public int getVideoVolume()
        {
            if (isOpen)
            {
                // Reports the cached value, not one read from the player.
                LogHelper.WriteLog($"获取当前音量为{volumnSize}", LogType.INFO);
                return volumnSize;
            }

            return -1;
        }
        /// <summary>
        /// 设置当前视频声音
        /// </summary>
        /// <param name="volumn">声音大小 范围0~100之间</param>
        /// <returns></returns>
        public bool setVideoVolume(int volumn)
        {
            // Both players take the volume as a float.
            if (isOpen && Act(nameof(UnionVideoPlayerNode.setPlaybackVolume), nameof(KJuniSDCard.setVolume), types: new Type[] { typeof(float) }, args: new object[] { (float)volumn }) != null)
            {
                // The cache changes only after the player accepted the value, so a failed call
                // keeps the old volume.
                LogHelper.WriteLog($"设置音量为{volumn}", LogType.INFO);
                volumnSize = volumn;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 视频截图
        /// </summary>
        /// <param name="path">保存路径</param>
        /// <param name="name">保存名称</param>
        /// <returns></returns>
        public bool videoTakeSnapShot(string path, string name)//已修改
        {
            if (isOpen)
            {
                // CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Path and name are joined with a backslash, and the name is used as given: path
                // "shots" with name "a.jpg" gives "shots\a.jpg".
                return Act(nameof(UnionVideoPlayerNode.takeSnapshot), nameof(KJuniSDCard.takesnapshot), types: new Type[] { typeof(string) }, args: new object[] { $@"{path}\{name}" }) != null;
            }

            return false;
        }
        /// <summary>
        /// 设置视频窗口大小
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public bool videoSetSize(int w, int h)//已添加
        {
            // Succeeds when the size call did not fail; only then is the size logged.
            if (isOpen && Act(nameof(UnionVideoPlayerNode.setWindowSize), nameof(KJuniSDCard.setWindowSize), types: new Type[] { typeof(int), typeof(int) }, args: new object[] { w, h }) != null)
            {
                LogHelper.WriteLog($"设置视频宽{w}和高{h}", LogType.INFO);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置视频全屏
        /// </summary>
        /// <param name="isFullScreen"></param>
        /// <returns></returns>
        public bool videoSetFullScreen(int isFullScreen)
        {
            // Only reports whether a source is open; no player call is made.
            if (isOpen)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 播放下一帧画面
        /// </summary>
        /// <returns></returns>
        bool isEachFrame = false;
        /// <summary>
        /// After a successful step, isEachFrame makes the next Pause call resume even though the
        /// player reports STARTED. The state read here is only logged.
        /// </summary>
        public bool videoNextFrame()//已修改
        {
            if (isOpen && Act(nameof(UnionVideoPlayerNode.stepPlay), nameof(KJuniSDCard.stepPlay)) != null)
            {
                //获取播放状态，如果播放完成，就显示按钮
                var state = Act(nameof(UnionVideoPlayerNode.getState), nameof(KJuniSDCard.getPlayerState));
                LogHelper.WriteLog($"播放下一帧时，当前播放器状态{state}", LogType.INFO);
                isEachFrame = true;
                return true;
            }

            return false;
        }
        /// <summary>
        /// 切换传结束开始录制的方法
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool videoToggleRecord(string path, string name)//已修改
        {
            if (isOpen)
            {
                // The extension is always appended, e.g. path "rec" and name "cam1" give
                // "rec\cam1.mp4".
                string filename = $@"{path}\{name}.mp4";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Toggles by comparing with the file of the last successful start: the same file
                // stops the recording, and a different or absent one starts a new recording.
                if (string.IsNullOrWhiteSpace(recordPath) || !recordPath.Equals(filename))
                {
                    if (Act(nameof(UnionVideoPlayerNode.startRecord), nameof(KJuniSDCard.startRecord), types: new Type[] { typeof(string) }, args: new object[] { filename }) == null)
                    {
                        return false;
                    }
                    // recordPath changes only after the player call succeeds, so a failed start or
                    // stop leaves the toggle where it was.
                    recordPath = filename;
                    Console.WriteLine($"FastPlayer开始录像");
                    LogHelper.WriteLog($"FastPlayer开始录像", LogType.INFO);
                }
                else
                {
                    if (Act(nameof(UnionVideoPlayerNode.stopRecord), nameof(KJuniSDCard.stopRecord)) == null)
                    {
                        return false;
                    }
                    recordPath = null;
                    Console.WriteLine($"FastPlayer结束录像");
                    LogHelper.WriteLog($"FastPlayer结束录像", LogType.INFO);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 在线回放倍速播放
        /// </summary>
        /// <param name="rate"></param>
        /// <returns></returns>
        public bool mediaPlayerSetRate(float rate)
        {
            // The rate is boxed as a float to match the float overload on either player.
            if (isOpen && Act(nameof(UnionVideoPlayerNode.setSpeed), nameof(KJuniSDCard.setSpeed), types: new Type[] { typeof(float) }, args: new object[] { rate }) != null)
            {
                LogHelper.WriteLog($"该播放器以{rate}倍速播放", LogType.INFO);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置视频播放宽高比，留着转正方形或者横屏播放
        /// </summary>
        /// <param name="psz_aspect"></param>
        /// <returns></returns>
        public bool videoSetAspectRatio(string psz_aspect)//已修改
        {
            // Only reports whether a source is open; the ratio is not applied.
            if (isOpen)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 暂时不用
        /// </summary>
        /// <param name="enable"></param>
        public void videoRecordSearchIFrame(bool enable)
        {
        }
        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile.
        /// </summary>
        [Obsolete("目前C#版本的dll没有提供对应接口，暂时弃用", true)]
        public void videoFilter(string crop)//已添加
        {
        }
        #endregion
        #region 在线回调函数

        #endregion
        #region SD卡接口
        /// <summary>
        /// 检测SD卡回放开始播放
        /// </summary>
        /// <param name="date">回放日期</param>
        /// <param name="devicecode">设备编号</param>
        /// <returns></returns>
        public bool PlaySDCard(string date, string devicecode)
        {
            // A playing stream is stopped before the switch. An SD card player from
            // CreateSDCardPlayer is needed: without one, the start call below throws inside the
            // try, and the method returns false.
            StopMedia();
            currentPlayType = PlayType.SDCard;//当前播放类型为SD卡录像
            if (timer == null)
            {
                // Shared with playUrl: built once, left stopped, and started by a first-frame
                // event.
                timer = new System.Timers.Timer(300);//实例化Timer类，设置间隔时间为300毫秒；   
                timer.Elapsed += new System.Timers.ElapsedEventHandler(getCurrnetTime);//到达时间的时候执行事件；   
                timer.AutoReset = true;//设置是执行一次还是一直执行；   
                timer.Stop();//不允许Timer自动运行
            }
            // Resets per-source state, as playUrl does, so the first STARTED event takes the
            // non-seek branch.
            isSeek = false;
            isBuffered = 0;
            StateType = PlayerStateTypeEnum.Opening;
            DeviceCode = devicecode;
            eventPara.DeviceCode = devicecode;
            eventPara.playInfo = playInfo;

            try
            {
                // isOpen becomes true only when starting the stream for this date did not throw.
                sdCardPlayerer.start_single_SDCard_stream(date);
                isOpen = true;
            }
            catch (Exception)
            {
                isOpen = false;
            }

            return isOpen;
        }
        /// <summary>
        /// 获取SD卡指定日期的录像列表
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public string GetSDCardList(string date)
        {
            // No isOpen check is made. Without an SD card player from CreateSDCardPlayer, this
            // throws to the caller.
            return sdCardPlayerer.request_SDCard_day_list(date);
        }
        //视频工具类

        //KJUN——VIDEO 视频
        //KJUNI_AUDIO 音频
        //KJUNI_DEMUXER 多路解复用器
        #endregion
        #region 内部函数
        /// <summary>
        /// Calls the method on the player of the current play type. A void method gives true, and
        /// null comes back only when the call failed (no player, no such method, or it threw).
        /// </summary>
        private object Act(string cloudMethod, string sdCardMethod, Type[] types = null, object[] args = null)
        {
            // GetMethod uses an empty Type array to pick the parameterless overload, and the given
            // types to pick a specific overload; args are then passed to that method on the chosen
            // player.
            try
            {
                if (PlayType.Cloud == currentPlayType)
                {
                    if (cloudPlayer == null)
                    {
                        throw new Exception("云存播放实例尚未创建！");
                    }
                    Type t = typeof(UnionVideoPlayerNode);
                    return t.GetMethod(cloudMethod, types == null ? new Type[0] : types).Invoke(cloudPlayer, args == null ? new object[0] : args) ?? true;
                }
                else if (PlayType.SDCard == currentPlayType)
                {
                    if (sdCardPlayerer == null)
                    {
                        throw new Exception("sd卡播放实例尚未创建！");
                    }
                    Type t = typeof(KJuniSDCard);
                    return t.GetMethod(sdCardMethod, types == null ? new Type[0] : types).Invoke(sdCardPlayerer, args == null ? new object[0] : args) ?? true;
                }
                else
                {
                    throw new Exception("错误的播放类型！");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only at DEBUG level and turned into the null return.
                LogHelper.WriteLog(ex.Message ?? "", LogType.DEBUG);
            }
            return null;
        }
        /// <summary>
        /// 视频播放恢复
        /// </summary>
        /// <returns></returns>
        private int InnerResume()
        {
            // For cloud playback this returns the player's start result. For SD cards it sends the
            // start command and reports 0 whatever happens. It returns -1 only when the play type
            // is neither.
            if (PlayType.Cloud == currentPlayType)
            {
                return cloudPlayer.start();
            }
            else if (PlayType.SDCard == currentPlayType)
            {
                sdCardPlayerer.send_SDCard_vod_command(KJUNI_SD_VOD.KJUNI_SD_VOD_START, "");
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// 视频暂停
        /// </summary>
        /// <returns></returns>
        private int InnerPause()
        {
            // Mirrors InnerResume: the cloud player's pause result, a fixed 0 after the SD card
            // pause command, and -1 otherwise.
            if (PlayType.Cloud == currentPlayType)
            {
                return cloudPlayer.pause();
            }
            else if (PlayType.SDCard == currentPlayType)
            {
                sdCardPlayerer.send_SDCard_vod_command(KJUNI_SD_VOD.KJUNI_SD_VOD_PAUSE, "");
                return 0;
            }
            return -1;
        }

        private void StopMedia()
        {
            // Only players that report isPlaying are touched, so a paused player is left as it is.
            // The cloud player is stopped and then reset, so it can take a new data source.
            if (sdCardPlayerer != null && sdCardPlayerer.isPlaying())
            {
                sdCardPlayerer.stop_SDCard_stream();
                LogHelper.WriteLog("重置SD卡播放器", LogType.INFO);
            }
            if (cloudPlayer != null && cloudPlayer.isPlaying())
            {
                cloudPlayer.stop();
                cloudPlayer.reset();
                LogHelper.WriteLog("重置云存播放器", LogType.INFO);
            }
        }
        #endregion
        #region 监听函数

        /// <summary>
        /// Set to zero, together with tryConnectNum, when a first frame follows a seek.
        /// </summary>
        private static int resquestErrorNum = 0;
        /// <summary>
        /// 播放器播放过程的状态监听
        /// </summary>
        /// <param name="uvpn"></param>
        /// <param name="userdata"></param>
        /// <param name="what"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="strarg1"></param>
        /// <param name="strarg2"></param>
        /// <param name="extra"></param>
        internal static void FastPlayerEventCallback(IntPtr uvpn, IntPtr userdata, int what, long arg1, long arg2, string strarg1, string strarg2, IntPtr extra)
        {
            // All handling is posted to the dispatcher and runs later, in posting order. userdata
            // is read inside the posted action, so the block it points to must still be valid at
            // that time.
            _dispatcher.BeginInvoke(new Action(() =>
            {
                // what is read as a KJUNI_SDCARD_STATUS value, because events from both player
                // kinds come through this one handler.
                string Messagedesc = $"FastPlayerEventCallback what: {((TalraLio.KJUNI_SDCARD_STATUS)what).ToString()} arg1: {arg1}  arg2: {arg2}";
                LogHelper.WriteLog(string.Format(Messagedesc, (TalraLio.KJUNI_SDCARD_STATUS)what, arg1, arg2), LogType.WARN);//这个地方的主线程有限制
                // Stays -1 except in the non-seek first-frame branch, so PlayEnded and
                // MediaPlayerPlaying below receive -1.
                int id = -1;
                UserInfor playInfo = null;
                try
                {
                    // Reads playInfo from the copy made by StructToIntPtr. When the player was
                    // given IntPtr.Zero, no playInfo is obtained.
                    playInfo = IntPtrToStruct<fastplayer_event_para1>(userdata).playInfo;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("FastPlayerEventCallback IntPtrToStruct exception:" + ex.Message, LogType.ERROR);
                }
                switch ((TalraLio.KJUNI_SDCARD_STATUS)what)
                {
                    case TalraLio.KJUNI_SDCARD_STATUS.KJUNI_MSG_STARTED://第一帧播放
                        // Both branches raise Playing and start the timer. The seek branch zeroes
                        // the error counters; the other branch reads the window id and zeroes the
                        // buffering count. isSeek is not cleared here, so after one seek every
                        // later first frame takes this branch until playUrl or PlaySDCard runs
                        // again.
                        if (isSeek)//播放器seek时，定时器刷新
                        {
                            LogHelper.WriteLog($"id2:{id}", LogType.INFO);
                            LogHelper.WriteLog($"开始渲染视频第一帧", LogType.INFO);
                            tryConnectNum = 0;//清空tryConnectNum数据
                            resquestErrorNum = 0;//请求错误为0
                            StateType = PlayerStateTypeEnum.Playing;
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Playing);
                            VLCActions.MediaPlayerVout(id);
                            timer?.Start();
                        }
                        else//onSeek中正在调整过程中快慢流切换导致播放器重置
                        {
                            id = GetInstance().squareNumber;
                            LogHelper.WriteLog($"id2:{id}", LogType.INFO);
                            LogHelper.WriteLog($"开始渲染视频第一帧", LogType.INFO);
                            StateType = PlayerStateTypeEnum.Playing;
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Playing);
                            VLCActions.MediaPlayerVout(id);
                            isBuffered = 0;//加载成功，初始化标志
                            timer?.Start();
                        }
                        break;
                    case TalraLio.KJUNI_SDCARD_STATUS.KJUNI_MSG_BUFFERING://网络缓存
                        // The first three events change nothing; the fourth passes the check,
                        // raises Buffering and sets the count back to 0.
                        isBuffered++;
                        if (isBuffered > 3)
                        {
                            LogHelper.WriteLog($"网络不好", LogType.INFO);
                            // StateType stays Playing while listeners are told Buffering.
                            StateType = PlayerStateTypeEnum.Playing;
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Buffering);
                            isBuffered = 0;
                        }
                        break;
                    case TalraLio.KJUNI_SDCARD_STATUS.KJUNI_MSG_PLAYBACK_COMPLETED://播放结束
                        _once = false;
                        // arg2 carries a player state. COMPLETED restarts the timer and raises
                        // Ended. PREPARED while not seeking raises PrePared. Other values are
                        // ignored.
                        if (arg2 == (int)TalraLio.KJUNI_PLAYER_STATE.KJUNI_PLAYER_STATE_PLAYBACK_COMPLETED)//播放结束逻辑
                        {
                            timer?.Start();//结束seek 恢复刷新时间轴
                            LogHelper.WriteLog($"播放完成", LogType.INFO);
                            StateType = PlayerStateTypeEnum.Ended;
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Ended);
                            VLCActions.PlayEnded(id);
                        }
                        else if (arg2 == (int)TalraLio.KJUNI_PLAYER_STATE.KJUNI_PLAYER_STATE_PREPARED && !isSeek)//准备播放逻辑
                        {
                            Console.WriteLine($"FASTPLAYER_MSG_PREPARED");
                            LogHelper.WriteLog($"准备播放", LogType.INFO);
                            StateType = PlayerStateTypeEnum.PrePared;
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.PrePared);
                            VLCActions.MediaPlayerPlaying(id);
                        }
                        break;
                    case TalraLio.KJUNI_SDCARD_STATUS.KJUNI_MSG_ERROR:
                        // For every code except this one, CallBackTrigger receives the code and
                        // playInfo, and then StopFinish is raised. This one code only calls
                        // PlayEnded with id -1.
                        if (arg1 != -9977)//当前地址无效，换回这段代码
                        {
                            instance?.CallBackTrigger?.Invoke(arg1, playInfo);
                            LogHelper.WriteLog($"播放失败原因为{arg1}", LogType.INFO);
                            Console.WriteLine($"播放失败累计，执行PlayEnd，播放下一视频,参数为{arg1}");
                            LogHelper.WriteLog($"播放失败累计，执行PlayEnd，播放下一视频,参数为{arg1}", LogType.INFO);
                            StateType = PlayerStateTypeEnum.StopFinish;
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.StopFinish);
                        }
                        else
                        {
                            VLCActions.PlayEnded(id);//闪烁消失
                        }
                        break;
                    case TalraLio.KJUNI_SDCARD_STATUS.KJUNI_MSG_SDCARD_ERROR://sd卡调用失败
                        LogHelper.WriteLog($"SD卡异常 what: {((TalraLio.KJUNI_RESP_CODE)arg1).ToString()}", LogType.ERROR);
                        // arg1 is a response code. Only not-found and unauthorized raise a state;
                        // every other code is only logged.
                        if ((int)TalraLio.KJUNI_RESP_CODE.KJUNI_NOT_FOUND == arg1)
                        {
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.SDCardNotFound);
                        }
                        else if ((int)TalraLio.KJUNI_RESP_CODE.KJUNI_UNAUTHORIZED == arg1)
                        {
                            instance?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.SDCardUnAuthrized);
                        }
                        break;
                    default:
                        break;
                }
            }));
        }
        /// <summary>
        /// 播放器日志回调
        /// </summary>
        /// <param name="level"></param>
        /// <param name="msg"></param>
        internal static void fastplayer_log_cb(int level, IntPtr msg)
        {
            // PtrToStringAnsi copies up to the first null byte. A null pointer gives a null
            // string, which the interpolation logs as empty text.
            string logStr = Marshal.PtrToStringAnsi(msg);
            LogHelper.WriteLog($"log_back level:{level.ToString()}  msg:{logStr}", LogType.INFO);
        }

        #endregion
    }
}
