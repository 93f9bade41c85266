/*
 * A grid tile control that hosts one video player and picks its engine from the "Core" app
 * setting: "vlc" builds a SampeVlcPalyerV1, and any other value builds a SampeFastPalyerV1. The
 * tile is nested: the control's padded frame shows its back colour as the selection border, _panel
 * fills it, and the drawing panel Pb inside _panel gives its window handle to the player. PlayUrl
 * stores the URL so the two state handlers can replay it after a failure. Engine state changes
 * pass through those handlers, which raise PlayerStateChanged only when the state differs from
 * PlayerStateType. Requests from the player go out through BusinessCallback. The file also
 * declares AddinVlcPlayer, an IVlcPlayer that starts the first player add-in found beside the
 * program in a separate process and forwards calls to it.
 */
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Helpers;
using DrareTra.Utilities;
using DrareTra.UserInfors;
using TELNERIO.VLC;
using TELNERIO.VLCPlayerForm.VlcPlayers;
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace TELNERIO.VLCPlayerForm
{
    public class VlcPlayerFromCtl : UserControl, IBlockGridItem, IVlcPlayerCtl
    {
        public const int MAX_RETRY_COUNT = 0;
        /// <summary>
        /// Reset to 0 when playback reaches Playing and lowered by one on each failure notice; a
        /// failure replays the URL only while this is at or above MAX_RETRY_COUNT.
        /// </summary>
        int _retryCount = 0;
        /// <summary>
        /// Docked to fill inside this control's Padding, so the padding band around it shows this
        /// control's BackColor as the border.
        /// </summary>
        public Panel _panel { get; private set; } // 布局容器
        /// <summary>
        /// Surface whose window handle is given to the player; in vlc mode it is replaced by a new
        /// panel on every PlayUrl after the first.
        /// </summary>
        public Panel Pb { get; private set; } 
        /// <summary>
        /// IsSelected compares BackColor with SelectedBgColor, so changing SelectedBgColor at run
        /// time makes tiles that are already selected read as not selected.
        /// </summary>
        public static Color PanelBgColor = Color.FromArgb(57, 57, 73); 
        public static Color ItemBgColor = Color.FromArgb(43, 44, 59);
        public static Color SelectedBgColor = Color.FromArgb(56, 123, 255);
        public IVlcPlayer VlcPlayer { get; private set; }
        public int Id { get; set; }
        public int? CornerRadius { get; set; } = null; // 圆角半径
        /// <summary>
        /// Read from Padding.Left but written to all four sides, so a Padding set unevenly
        /// elsewhere reports only its left side.
        /// </summary>
        public int BorderThickness
        {
            get { return this.Padding.Left; }
            set { this.Padding = new Padding(value); }
        } // 边框厚度
        public PlayerStateTypeEnum PlayerStateType { get; private set; }

        /// <summary>
        /// 是否选中状态(背景颜色会与其他item区分开)
        /// </summary>
        public bool IsSelected
        {
            // Selection lives only in BackColor: any colour other than SelectedBgColor,
            // PanelBgColor included, reads as not selected.
            get => this.BackColor == VlcPlayerFromCtl.SelectedBgColor;
            set => this.BackColor = value ? VlcPlayerFromCtl.SelectedBgColor : VlcPlayerFromCtl.PanelBgColor;
        }

        /// <summary>
        /// 图片是否显示
        /// </summary>
        public bool IsPictureShow
        {
            get => Pb.Visible;
            set => Pb.Visible = value;
        }
        /// <summary>
        /// Both sizes report the whole control, frame included, not Pb.
        /// </summary>
        public int PictureWidth => this.Width;
        public int PictureHeight => this.Height;
        public UserInfor userInfor { get; set; }
        bool IBlockGridItem.Visible { get => this.Visible; set => this.Visible = value; }

        public event Action<PlayerStateTypeEnum> PlayerStateChanged;
        public event Action<object, object> CallBackTrigger;

        /// <summary>
        /// Requests raised by the player; InvokeBusinessCallback turns the subscribed handlers into
        /// one answer for it.
        /// </summary>
        public event Func<string, object, object> BusinessCallback;

        private static Image _default ;
        private static Image _loading ;
        /// <summary>
        /// Read once in the constructor; "vlc" selects the VLC engine, and every branch treats any
        /// other value as the fast engine.
        /// </summary>
        readonly string Core;
        /// <summary>
        /// Last URL given to PlayUrl; Stop leaves it in place, and the state handlers replay it
        /// after a failure.
        /// </summary>
        private string _playingUrl;
        /// <summary>
        /// Null until the first vlc-mode PlayUrl; once it is set, each later PlayUrl rebuilds Pb
        /// and the player before playing.
        /// </summary>
        private Panel _lastPb;

        #region 构造函数
        public VlcPlayerFromCtl()
        {
            _panel = new Panel();
            _panel.BackColor = VlcPlayerFromCtl.ItemBgColor;
            _panel.Dock = DockStyle.Fill;
            _panel.Margin = new Padding(this.BorderThickness);
            // _panel and Pb are disabled so they take no mouse or keyboard input.
            _panel.Enabled = false;
            this.Controls.Add(_panel);
            // IsSelected = false sets BackColor to PanelBgColor, and BorderThickness = 2 then
            // leaves a 2-pixel band of that colour around _panel.
            this.IsSelected = false;
            this.BorderThickness = 2;
            this.Margin = new Padding(0);

            // Settings["Core"] is read without a check, so a config without a Core key throws
            // here.
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Core = configFile.AppSettings.Settings["Core"].Value;
            if (Core == "vlc")  //VLCplayer方式
            {
                // Order matters: CreateVlcPlayer makes Pb, and InitVLCPlayer passes Pb.Handle to
                // the player; Pb is still null here, so no teardown runs.
                CreateVlcPlayer();
                this.InitVLCPlayer();
            }
            else
            {
                // The fast engine keeps this one Pb for the life of the control; only the vlc path
                // replaces it.
                Pb = CreatePb();
                _panel.Controls.Add(Pb); 
                InitFastPlayer();
            }
        }

        /// <summary>
        /// Each new panel gets the size and visibility handlers; CreateVlcPlayer unhooks them
        /// before it disposes the panel it replaces.
        /// </summary>
        private Panel CreatePb()
        {

            var pb = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Enabled = false
            };
            pb.SizeChanged += Pb_SizeChanged;
            pb.VisibleChanged += Pb_VisibleChanged;
            return pb;
        }

        /// <summary>
        /// Logs each visibility change of Pb with the panel's name, to the console and the info
        /// log.
        /// </summary>
        private void Pb_VisibleChanged(object sender, EventArgs e)
        {
            var pb = sender as Panel;
            if (pb.Visible) pb.Show(); else pb.Hide();
            Console.WriteLine(pb.Name + " 宫格窗口发生变化："+ pb.Visible);
            LogHelper.WriteLog(pb.Name + " 宫格窗口发生变化："+ pb.Visible, LogType.Info);
        }

        /// <summary>
        /// When a panel exists, stops and disposes the player, unhooks the handlers so the disposed
        /// panel cannot call back, then removes and disposes Pb before making a new one;
        /// InitVLCPlayer must follow, since VlcPlayer still refers to the disposed player.
        /// </summary>
        private void CreateVlcPlayer()
        {
            if (Pb != null)
            {
                _lastPb = Pb;
                VlcPlayer.Stop();
                VlcPlayer.Dispose(); 
                Pb.SizeChanged -= Pb_SizeChanged;
                Pb.VisibleChanged -= Pb_VisibleChanged;
                _panel.Controls.Remove(Pb);  
                Pb.Dispose();
            }
            Pb = CreatePb();
            // The name uses the child count of _panel before the add; with no other children that
            // count is 0 each time, since the old panel was removed, so the name is "Panel0".
            Pb.Name = "Panel" + _panel.Controls.Count.ToString();
            _panel.Controls.Add(Pb);
            
        }


        #endregion

        /// <summary>
        /// 1.重新设置大小
        /// 2.视图比例
        /// </summary>
        private void Pb_SizeChanged(object sender, EventArgs e)
        {
            // In vlc mode the aspect ratio is set from Pb's own size, e.g. a 640×360 panel sends
            // "640:360"; a zero width, as on a collapsed panel, is skipped.
            if(Core == "vlc")
            {
                if (VlcPlayer != null && Pb.Width > 0)
                {
                    VlcPlayer.VideoSetAspectRatio(string.Format("{0}:{1}", this.Pb.Width, this.Pb.Height));
                }
            }
            else
            {
                // The fast engine gets the whole control's size, queued onto the UI thread; before
                // the handle exists the change is dropped, and PlayUrl calls this again after each
                // play.
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        this.VlcPlayer.setWindowSize(this.Width, this.Height);
                    }));
                }

            }
        }

        /// <summary>
        /// Applies only in vlc mode with a player and a panel of non-zero width; otherwise the
        /// value is dropped, not kept for later.
        /// </summary>
        private void VideoSetContrast(float value)
        {
            if (Core == "vlc" && VlcPlayer != null && Pb.Width > 0)
            {
                VlcPlayer.VideoSetContrast(value);
            }
        }

        private void VideoSetBrightness(float value)
        {
            if (Core == "vlc" && VlcPlayer != null && Pb.Width > 0)
            {
                VlcPlayer.VideoSetBrightness(value);
            }
        }

        private void VideoSetHue(float value)
        {
            if (Core == "vlc" && VlcPlayer != null && Pb.Width > 0)
            {
                VlcPlayer.VideoSetHue(value);
            }
        }

        private void VideoSetSaturation(float value)
        {
            if (Core == "vlc" && VlcPlayer != null && Pb.Width > 0)
            {
                VlcPlayer.VideoSetSaturation(value);
            }
        }

        public bool PlayUrl(string url)
        {
            _playingUrl = url;
            VlcPlayer.userInfor = this.userInfor;
            // Connecting goes through VLCPlayer_PlayerStateChanged in both modes, which updates
            // PlayerStateType and raises PlayerStateChanged when the state differs.
            VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum.Connecting);
            if (Core == "vlc")
            {
                // The first call only records Pb; every later call rebuilds the panel and player
                // on the UI thread through Invoke, which waits until they are built, so each play
                // starts on a fresh player.
                if (_lastPb != null)
                {
                    _lastPb = Pb;
                    this.Invoke(new Action(() =>
                    {
                        this.CreateVlcPlayer();
                        this.InitVLCPlayer();
                    }));
                }
                else
                {
                    _lastPb = Pb;
                }
                // The VLC result is returned as it is and logged with the URL passed through
                // LogHelper.RetEncrptMsg.
                var ret = VlcPlayer.PlayUrl(url);

                var log = $"Block{Id} Playurl:{LogHelper.RetEncrptMsg(url)} -{ret} {DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz")}";
                Console.WriteLine(log);
                LogHelper.WriteLog(log, LogType.Debug);
                return ret;
            }
            else
            {
                // The fast path queues play, log and a size push on the UI thread and returns true
                // at once, so its return value does not show whether playback started; outcomes
                // arrive through FastPlayer_PlayerStateChanged.
                this.BeginInvoke(new Action(() =>
                {
                    var ret = VlcPlayer.PlayUrl(url);

                    var log = $"Block{Id} Playurl:{LogHelper.RetEncrptMsg(url)} -{ret} {DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz")}";
                    Console.WriteLine(log);
                    LogHelper.WriteLog(log, LogType.Debug);
                    this.Pb_SizeChanged(this, null);
                }));
                return true;
            }
        }

        /// <summary>
        /// PlayerStateType is set before the handler runs, so the handler sees no change and Stop
        /// raises no PlayerStateChanged; _playingUrl and _retryCount stay as they were.
        /// </summary>
        public void Stop()
        {
            VlcPlayer.Stop();
            PlayerStateType = PlayerStateTypeEnum.BeforeConnect;
            VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum.BeforeConnect);
        }

        public void ResumeCtl()
        {

        }

        public void ResetStaus()
        {
        }

        /// <summary>
        /// Unlike the engine handlers, this sets and raises the state even when it equals the
        /// current one.
        /// </summary>
        public void InvokePlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            PlayerStateType = stateType;
            PlayerStateChanged?.Invoke(stateType);
        }
        public void InvokeCallBackTrigger(object arg1, object arg2)
        {
            CallBackTrigger?.Invoke(arg1, arg2);
        }

        /// <summary>
        /// Raises BusinessCallback for the player's request and hands the player the first answer
        /// a handler gives.
        /// </summary>
        private object InvokeBusinessCallback(string method, object args)
        {
            object answer = null;
            // Copied to a local so that a handler removed on another thread between the check and
            // the loop cannot leave a null delegate.
            var handlers = BusinessCallback;
            if (handlers != null)
            {
                // Every handler runs and the first non-null result is kept, e.g. answers null,
                // "a", "b" give "a"; no handlers, or only null answers, give null.
                foreach (Func<string, object, object> handler in handlers.GetInvocationList())
                {
                    var ret = handler(method, args);
                    if (answer == null)
                    {
                        answer = ret;
                    }
                }
            }
            return answer;
        }

        #region VlcPlay

        /// <summary>
        /// Builds the VLC player with this control's business callback and binds it to Pb's handle.
        /// Its id is one more than the entry count of VLCPlayer._vlcPlayerDict. Its state and
        /// trigger callbacks go to the handlers below, and the setup time is logged in seconds.
        /// </summary>
        private void InitVLCPlayer()
        {
            var start = DateTime.Now;
            this.VlcPlayer = new SampeVlcPalyerV1 { BusinessCallback = InvokeBusinessCallback };

            this.VlcPlayer.InitVLCPlayer(Pb.Handle,
                VLCPlayer._vlcPlayerDict.Count + 1,
                VLCPlayer_PlayerStateChanged,
                VLCPlayer_CallBackTrigger);
            var end = DateTime.Now;
            Console.WriteLine($"初始化播放器对象V1耗时：{end.Subtract(start).TotalSeconds}秒 id：{VLCPlayer._vlcPlayerDict.Count + 1}");
            LogHelper.WriteLog($"初始化播放器对象V1耗时：{end.Subtract(start).TotalSeconds}秒 id：{VLCPlayer._vlcPlayerDict.Count + 1}", LogType.Info);
        }

        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            //增加重试功能
            if (stateType == PlayerStateTypeEnum.Playing)
            {
                // Reaching Playing clears the failure count, so the next failure is retried again.
                _retryCount = 0;
            }
            if (stateType == PlayerStateTypeEnum.PlayError)
            {
                // The decrement below runs only when no URL is stored or the count is negative.
                // With a limit of 0 and a URL, one retry runs until Playing resets the count.
                if (_retryCount >= MAX_RETRY_COUNT && !string.IsNullOrWhiteSpace(_playingUrl))
                {
                    _retryCount--;
                    Console.WriteLine($"Block{Id}PlayError--播放失败重试");
                    // The replay re-enters this handler with Connecting through PlayUrl, and in
                    // vlc mode it rebuilds the panel and player.
                    this.PlayUrl(_playingUrl);
                    // Returning here keeps PlayError from being reported for the attempt that is
                    // being retried.
                    return;
                }
                else
                {
                    // E.g. from 0: the first PlayError replays and leaves -1; a second PlayError
                    // before Playing comes here, leaves -2, and is reported below.
                    _retryCount--;
                }
            }
            // PlayerStateChanged fires only when the state differs from PlayerStateType, so
            // repeated notices of the same state are raised once.
            if (!(_retryCount >= 1 && stateType == PlayerStateTypeEnum.PlayError)) // 满足条件不改变状态
            {
                if (stateType != PlayerStateType)
                {
                    PlayerStateType = stateType;
                    PlayerStateChanged?.Invoke(stateType);
                }
            }
        }

        /// <summary>
        /// Triggers from the VLC engine are not passed on, so in vlc mode CallBackTrigger fires
        /// only through InvokeCallBackTrigger.
        /// </summary>
        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
        }
        #endregion

        #region 绘制布局

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        /// <summary>
        /// Traces a rounded rectangle from the top edge around clockwise, each edge followed by a
        /// quarter arc in a 2·radius square, and clips Pb to it; a radius of 0 or less leaves Pb's
        /// region unchanged. For X=0, Y=0, width 100, height 50 and radius 10, the top-right arc's
        /// 20×20 box sits at (80,0) and sweeps from 270° to 360°.
        /// </summary>
        void DrawRoundRect(float X, float Y, float width, float height, float radius)
        {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();
            if (radius > 0)
            {
                System.Drawing.Region myRegion = new System.Drawing.Region(gp);
                this.Pb.Region = myRegion;
            }
            gp.Dispose();
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// Reads the whole file into memory and builds the image from a MemoryStream over those
        /// bytes, so the file can be closed while the image stays usable; any error is written to
        /// the console and gives null.
        /// </summary>
        private static Image ConvertGifFileToImage(string GifFilePath)
        {
            try
            {
                //载入gif图片
                FileStream fs = new FileStream(GifFilePath, FileMode.Open);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Seek(0, SeekOrigin.Begin);
                System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(bytes));
                fs.Dispose();
                fs.Close();
                return image;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return null;
        }
        /// <summary>
        /// Finds an embedded resource by its exact full name under the
        /// TELNERIO.VLCPlayerForm.Assets prefix and returns its stream, or null when none matches;
        /// the caller disposes the stream.
        /// </summary>
        private static Stream FindStream(string fileName)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            foreach (var name in assembly.GetManifestResourceNames())
                if (name == (("TELNERIO.VLCPlayerForm.Assets.") + fileName))
                    return assembly.GetManifestResourceStream(name);
            return null;
        }
        /// <summary>
        /// Loads the icon into the shared static _default once for all instances; later calls
        /// return at once, and a missing resource leaves _default null, so the next call tries
        /// again.
        /// </summary>
        private void InitImageResources()
        {
            if (VlcPlayerFromCtl._default != null) return;
            var stream = FindStream("iCON_Loading_normal_small.png");
            if (stream != null)
            {
                VlcPlayerFromCtl._default = Image.FromStream(stream);
                stream.Dispose();
            } 
        }

        #endregion

        #region FastPlay
        /// <summary>
        /// Fast-engine counterpart of InitVLCPlayer: binds a SampeFastPalyerV1 to Pb's handle with
        /// id -1 and routes its callbacks to the FastPlayer handlers.
        /// </summary>
        private void InitFastPlayer()
        {
            var start = DateTime.Now;
            this.VlcPlayer = new SampeFastPalyerV1 { BusinessCallback = InvokeBusinessCallback };
            this.VlcPlayer.InitVLCPlayer(Pb.Handle,
               -1,
               FastPlayer_PlayerStateChanged,
               FastPlayer_CallBackTrigger);
            var end = DateTime.Now;
            Console.WriteLine($"初始化FastPlayer播放器对象V1耗时：{end.Subtract(start).TotalSeconds}秒");
            LogHelper.WriteLog($"初始化FastPlayer播放器对象V1耗时：{end.Subtract(start).TotalSeconds}秒", LogType.Info);
        }

        /// <summary>
        /// Same retry and change-only rules as VLCPlayer_PlayerStateChanged, except that
        /// SourceNotExists also counts as a failure and triggers the replay.
        /// </summary>
        private void FastPlayer_PlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            //增加重试功能
            if (stateType == PlayerStateTypeEnum.Playing)
            {
                _retryCount = 0;
            }
            if (stateType == PlayerStateTypeEnum.PlayError || stateType == PlayerStateTypeEnum.SourceNotExists)
            {
                if (_retryCount >= MAX_RETRY_COUNT && !string.IsNullOrWhiteSpace(_playingUrl))
                {
                    _retryCount--;
                    Console.WriteLine($"Block{Id}PlayError--播放失败重试");
                    this.PlayUrl(_playingUrl);
                    return;
                }
                else
                {
                    _retryCount--;
                }
            }
            // Only PlayError is named here, so a SourceNotExists that is not retried is reported
            // like any other state.
            if (!(_retryCount >= 1 && stateType == PlayerStateTypeEnum.PlayError)) // 满足条件不改变状态
            {
                if (stateType != PlayerStateType)
                {
                    PlayerStateType = stateType;
                    PlayerStateChanged?.Invoke(stateType);
                }
            }
        }

        /// <summary>
        /// Fast-engine triggers are passed straight to CallBackTrigger subscribers.
        /// </summary>
        private void FastPlayer_CallBackTrigger(object arg1, object arg2)
        {
            CallBackTrigger?.Invoke(arg1, arg2);
        }
        #endregion


    }
    /// <summary>
    /// IVlcPlayer whose constructor starts a player add-in in a separate process; members forward
    /// to the add-in view held in VlcPlayer.
    /// </summary>
    public class AddinVlcPlayer : IVlcPlayer
    {
        public AddinViews.IVlcPlayerCtlAddin VlcPlayer { get; private set; }

        public AddinVlcPlayer()
        {
            InitAddins();
        }

        public void setWindowSize(int w, int h)
        {

        }

        public void InitAddins()
        {
            // 获取程序目录
            var path = AppDomain.CurrentDomain.BaseDirectory;
            //如果路径中存在AddIns目录。则AddInStore会对该目录的相应文件进行处理，以创建或更新AddInAdapters、AddInViews、Contracts、或PipelineSegments目录中的管道文件
            System.AddIn.Hosting.AddInStore.Update(path);
            //查找所有的插件对象
            var addIns = System.AddIn.Hosting.AddInStore.FindAddIns(typeof(AddinViews.IVlcPlayerCtlAddin), path);

            // Lists each add-in found on the console with a 1-based index.
            Console.WriteLine("当前共有{0}个插件可以选择。它们分别为：", addIns.Count);
            int i = 1;
            foreach (var k in addIns)
            {
                Console.WriteLine("[{4}]名称：{0}，描述：{1}，版本：{2}，发布者：{3}", k.Name, k.Description, k.Version, k.Publisher, i++);
            }

            // With no add-in found, VlcPlayer stays null: Pause, SetVideoVolume and Stop then do
            // nothing, and the other forwarding members throw NullReferenceException.
            if (addIns.Count < 1) return;
            // Only the first add-in found is used, whatever the count, and it runs inside a new
            // AddInProcess rather than in this process.
            var tocken = addIns[0];
            var hosting = new System.AddIn.Hosting.AddInProcess();
            hosting.Start();
            VlcPlayer = tocken.Activate<AddinViews.IVlcPlayerCtlAddin>(hosting, System.AddIn.Hosting.AddInSecurityLevel.FullTrust);
        }

        private void VlcPlayer_StateChanged(PlayerStateTypeEnum state)
        {

        }

        #region 对象属性

        public string Url { get; private set; }

        public UserInfor userInfor { get; set; } = null;

        #endregion

        public void setVideoTime(string date)
        {

        }

        #region 对象方法
        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {
        }
        public int GetVideoVolume()
        {
            return this.VlcPlayer.GetVideoVolume();
        }

        public void Pause()
        {
            this.VlcPlayer?.Pause();
        }

        public bool PlayUrl(object param, int type = 0)
        {
            // param is turned to text with ToString, so a null param throws before the add-in is
            // called; Url is used by GetDebugInfo and cleared by Stop.
            this.Url = param.ToString();
            return this.VlcPlayer.PlayUrl(this.Url);
        }

        /// <summary>
        /// The add-in plays every type from its url and opens it in place of the last one, so a
        /// reset asks nothing more here.
        /// </summary>
        public bool Play(object param, PlayType type = PlayType.STREAM, bool reset = true, int isUpload = 0)
        {
            return PlayUrl(param, type == PlayType.SdCardPlayBack ? 1 : 0);
        }

        /// <summary>
        /// The add-in has one player for every play type, so a reset stops it.
        /// </summary>
        public void Reset(PlayType type)
        {
            Stop();
        }

        /// <summary>
        /// The add-in contract reports no media length: -1, the players' "unknown".
        /// </summary>
        public long GetDuration()
        {
            return -1;
        }

        /// <summary>
        /// The protocol and the state the add-in reports; it gives no picture size.
        /// </summary>
        public string GetDebugInfo()
        {
            return PlayerDebugInfo.ToJson(this.Url, 0, 0, this.VlcPlayer.GetStatus()?.PlayState ?? PlayerStateTypeEnum.None);
        }

        /// <summary>
        /// Sent to the add-in as a command, like its other commands from the host.
        /// </summary>
        public void VideoGaussianblur(int value)
        {
            // A value of 1 turns blur on; any other value, such as 0 or 2, sends false.
            this.VlcPlayer.Invoke(new PlayerBlockCmdModel { CmdType = PlayerBlockCmdEnum.Gaussianblur, Value = value == 1 });
        }

        public void SetVideoVolume(int value)
        {
            this.VlcPlayer?.SetVideoVolume(value);
        }

        public void Stop()
        {
            this.Url = null;
            this.VlcPlayer?.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            this.VlcPlayer.VideoSetAspectRatio(aRatio);
        }
        public void VideoSetContrast(float value)
        {
            this.VlcPlayer.VideoSetContrast(value);
        }
        public void VideoSetBrightness(float value)
        {
            this.VlcPlayer.VideoSetBrightness(value);
        }
        public void VideoSetHue(float value)
        {
            this.VlcPlayer.VideoSetHue(value);
        }
        public void VideoSetSaturation(float value)
        {
            this.VlcPlayer.VideoSetSaturation(value);
        }
        public float VideoGetContrast()
        {
            return this.VlcPlayer.VideoGetContrast();
        }
        public float VideoGetBrightness()
        {
            return this.VlcPlayer.VideoGetBrightness();
        }
        public float VideoGetHue()
        {
            return this.VlcPlayer.VideoGetHue();
        }
        public float VideoGetSaturation()
        {
            return this.VlcPlayer.VideoGetSaturation();
        }
        public bool VideoTakeSnapShot(string path, string name)
        {
            return this.VlcPlayer.VideoTakeSnapShot(path, name);
        }
        public bool VideoToggleRecord(string path, string name)
        {
            return this.VlcPlayer.VideoToggleRecord(path, name);
        }
        public void VideoRecordSearchIFrame(bool enable)
        {
            this.VlcPlayer.VideoRecordSearchIFrame(enable);
        }
        public void SetMute(bool isMute)
        {
            System.Diagnostics.Debugger.Break();
            throw new Exception("未实现");
        }
        public void setVideoTime(long time)
        {
            this.VlcPlayer.setVideoTime(time);
        }
        public void VideoMediaPlayerSetRate(float rate)
        {
            this.VlcPlayer.VideoMediaPlayerSetRate(rate);

        }
        public void VideoNextFrame()
        {
            this.VlcPlayer.VideoNextFrame();
        }
        #endregion

        public void Dispose()
        {
        }

        public void SetTags(string key, object value)
        {
        }

        public object UserAction(string act, object param)
        {
            return null;
        }
    }
}
