/*
 * Hosts one video block made of three layers: an outer control whose padding shows its back color
 * as a frame, a filled inner panel, and a hidden surface panel whose native handle the player
 * draws into. PlayUrl tears down and rebuilds that surface on the UI thread, then initialises the
 * same player object on the new handle and starts the stream. State reports from the player pass
 * through FastPlayer_PlayerStateChanged, which replays a failed URL once, drops repeated states
 * and raises PlayerStateChanged. Requests from the player reach BusinessCallback subscribers
 * through InvokeBusinessCallback. Selection is stored only as the back color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm.VlcPlayers;

namespace TELNERIO.VLCPlayerForm
{
    public class FastPlayerFormCtl : UserControl, IBlockGridItem, IVlcPlayerCtl
    {
        /// <summary>
        /// 最大重试次数
        /// </summary>
        public const int MAX_RETRY_COUNT = 0;

        //VLC的一个播放窗口
        public Panel Panel { get; private set; }
        /// <summary>
        /// VLC的父容器，容纳视频窗口
        /// </summary>
        public Panel Pb { get; private set; }

        public int CornerRadius { get; set; }

        /// <summary>
        /// 边缘宽度（大于0时绘制边框）
        /// </summary>
        public int BorderThickness
        {
            get
            {
                // Padding is always uniform because the setter below builds it from one value, so
                // the left side stands for all four. With the inner panel docked to fill, this
                // padding is the strip where BackColor shows as a border, 2 pixels by default.
                return Padding.Left;
            }
            set
            {
                this.Padding = new Padding(value);
            }
        }

        /// <summary>
        /// 播放器ID（拖拽对应播放窗口专用)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Vlc播放器对象
        /// </summary>
        public IVlcPlayer VlcPlayer { get; private set; }


        /// <summary>
        /// These colors are shared by every instance. IsSelected compares BackColor with
        /// SelectedBgColor by value, so reassigning it changes which blocks count as selected.
        /// </summary>
        public static Color PanelBgColor = Color.FromArgb(57, 57, 73);
        public static Color ItemBgColor = Color.FromArgb(43, 44, 59);
        public static Color SelectedBgColor = Color.FromArgb(56, 123, 255);


        /// <summary>
        /// 播放状态类型
        /// </summary>
        public PlayerStateTypeEnum PlayerStateType { get; private set; }

        public bool IsSelected
        {
            get
            {
                // Selection has no field of its own. Any other assignment of BackColor clears it,
                // and setting false restores PanelBgColor rather than the previous color.
                return BackColor == SelectedBgColor;
            }
            set
            {
                if (value)
                    BackColor = SelectedBgColor;
                else
                    BackColor = PanelBgColor;
            }
        }

        public bool IsPictureShow
        {
            get
            {
                // PlayUrl replaces Pb with a new surface that starts hidden, so this reads false
                // again after each rebuild until it is set again.
                return Pb.Visible;
            }
            set
            {
                Pb.Visible = value;
            }
        }
        /// <summary>
        /// Both sizes come from the outer control with the border included, the same size
        /// Pb_SizeChanged passes to the player.
        /// </summary>
        public int PictureWidth { get { return this.Width; } }

        public int PictureHeight { get { return this.Height; } }

        /// <summary>
        /// Forwards the grid interface's visibility to the control's own Visible.
        /// </summary>
        bool IBlockGridItem.Visible
        {
            get
            {
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }

        /// <summary>
        /// 播放器状态改变委托
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;

        public event Action<object, object> CallBackTrigger;

        public event Func<string, object, object> BusinessCallback;

        public UserInfor userInfor { get; set; }

        /// <summary>
        /// Builds the outer control, the inner Panel and then Pb, and only then creates the player,
        /// because initialisation binds the player to Pb's window handle.
        /// </summary>
        public FastPlayerFormCtl()
        {
            Panel = new Panel();
            Panel.BackColor = ItemBgColor;
            Panel.Dock = DockStyle.Fill;
            Panel.Margin = new Padding(this.BorderThickness);
            Panel.Enabled = false;
            this.Controls.Add(Panel);

            // Pads the outer control by 2 on each side, which leaves a 2-pixel frame in BackColor
            // around the docked panel.
            this.BorderThickness = 2;

            this.Margin = new Padding(0);

            Pb = CreatePb();
            Panel.Controls.Add(Pb);

            InitFastPlayer();
        }

        /// <summary>
        /// VLC播放器初始化方法
        /// </summary>
        private void InitFastPlayer()
        {
            // Only the time spent creating and initialising the player is measured and logged.
            var start = DateTime.Now;
            //初始化vlc播放器
            VlcPlayer = new SampeFastPalyerV1 { BusinessCallback = InvokeBusinessCallback };
			// Reading Pb.Handle creates the surface's native window if it does not exist yet. The
			// player receives that handle together with the two private handlers, so its state
			// reports and callbacks route through this control.
			VlcPlayer.InitVLCPlayer(Pb.Handle, -1, FastPlayer_PlayerStateChanged, FastPlayer_CallBackTrigger);
            var end = DateTime.Now;
            Console.WriteLine($"初始化FastPlayer播放器对象V1耗时：{end.Subtract(start).TotalSeconds}秒");
            LogHelper.WriteLog($"初始化FastPlayer播放器对象V1耗时：{end.Subtract(start).TotalSeconds}秒", LogType.Info);
        }

        /// <summary>
        /// 最后一次播放的Url
        /// </summary>
        private string _playingUrl;
        private int _retryCount = 0;

        /// <summary>
        /// 播放URL
        /// </summary>
        /// <param name="url">拉流地址</param>
        public bool PlayUrl(string url)
        {
            // Kept so that a failure report can replay the same URL.
            _playingUrl = url;
            VlcPlayer.userInfor = this.userInfor;
            // Buffering is reported at once, before the queued rebuild runs, so subscribers see it
            // before the stream is attempted.
            FastPlayer_PlayerStateChanged(PlayerStateTypeEnum.VideoBuffering);
            // The rebuild is posted to this control's message queue. PlayUrl therefore returns
            // true before the stream is tried, whatever the player's PlayUrl later returns.
            this.BeginInvoke(new Action(() =>
            {
                VlcPlayer.Stop();
                VlcPlayer.Dispose();

                // The old surface's handlers are detached before it is disposed. CreatePb attaches
                // them to the new surface, so each surface carries one subscription.
                Pb.SizeChanged -= Pb_SizeChanged;
                Pb.VisibleChanged -= Pb_VisibleChanged;

                Panel.Controls.Remove(Pb);
                Pb.Dispose();
                Pb = CreatePb();
                Panel.Controls.Add(Pb);

                // The same player object is initialised again, now on the new surface's handle,
                // before the URL is passed to it.
                VlcPlayer.InitVLCPlayer(Pb.Handle, -1, FastPlayer_PlayerStateChanged, FastPlayer_CallBackTrigger);

                var playUrlRet = VlcPlayer.PlayUrl(url);
                var msg = $"Block{Id} Playurl:{url} -{playUrlRet} {DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz")}";
                Console.WriteLine(msg);
                LogHelper.WriteLog(msg);
            }));
            return true;
        }

        /// <summary>
        /// 停止指定元素的播放
        /// </summary>
        public void Stop()
        {
            // Unlike PlayUrl, this stops the player synchronously and keeps both the current
            // surface and _playingUrl.
            VlcPlayer.Stop();
            // The common handler raises PlayerStateChanged only when the state differs from the
            // current one; the next line then sets the state regardless.
            FastPlayer_PlayerStateChanged(PlayerStateTypeEnum.VideoUninitialized);
            PlayerStateType = PlayerStateTypeEnum.VideoUninitialized;
        }

        /// <summary>
        /// Sets and raises a state directly, bypassing the retry and duplicate checks in
        /// FastPlayer_PlayerStateChanged, so the same state can be raised twice in a row.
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
            var handlers = BusinessCallback;
            if (handlers != null)
            {
                // Handlers run in subscription order. A handler that returns null does not stop a
                // later non-null answer from being used, later non-null answers are discarded, and
                // with no subscribers the player gets null.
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

        /// <summary>
        /// FastPlayer播放器播放状态改变事件
        /// </summary>
        /// <param name="stateType"></param>
        private void FastPlayer_PlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            // Only a Playing report resets the count; Buffering reports in between leave it
            // lowered.
            if (stateType == PlayerStateTypeEnum.VideoPlaying)
            {
                //播放成功后重试置0
                _retryCount = 0;
            }

            // Trace with MAX_RETRY_COUNT at 0: from a count of 0, the first failure lowers the
            // count to -1 and replays without forwarding the failure. A second failure before
            // Playing lowers it to -2 and is forwarded. Playing brings the count back to 0.
            var errronType = new[] { PlayerStateTypeEnum.VideoPlayFailed, PlayerStateTypeEnum.ConnError };
            if (errronType.Contains(stateType))
            {
                // A failure with a known URL replays at once while the count is not below
                // MAX_RETRY_COUNT; the replay lowers the count, so one replay runs until Playing
                // resets it.
                if (_retryCount >= MAX_RETRY_COUNT && !String.IsNullOrWhiteSpace(_playingUrl))
                {
                    _retryCount--;
                    Console.WriteLine($"Block{Id}PlayError--播放失败重试");
                    // The replay reports Buffering through this handler synchronously, so
                    // subscribers see Buffering in place of the failure.
                    this.PlayUrl(_playingUrl);
                    return;
                }
                else
                {
                    // Reached once the replay has run or no URL is known; each such failure lowers
                    // it further.
                    _retryCount--;
                }
            }
            //限制播放失败重试次数
            if (_retryCount < 1 || stateType != PlayerStateTypeEnum.VideoPlayFailed)
            {
                // The count is only ever reset to 0 or lowered, so the test above holds and every
                // state reaching this point is published. It is published only if it differs from
                // the current state, so a repeated failure or a repeated Buffering is swallowed.
                if (stateType != PlayerStateType)
                {
                    PlayerStateType = stateType;
                    PlayerStateChanged?.Invoke(stateType);
                }
            }
        }

        private void FastPlayer_CallBackTrigger(object arg1, object arg2)
        {
            // Forwards player callbacks unchanged; with no subscribers nothing happens.
            if (CallBackTrigger != null)
            {
                CallBackTrigger(arg1, arg2);
            }
        }

        /// <summary>
        /// VLC播放器层容器
        /// </summary>
        /// <returns></returns>
        private Panel CreatePb()
        {
            // Each surface starts hidden and disabled. The size and visibility handlers are
            // attached here so that every replacement made by PlayUrl gets them.
            var pb = new Panel();
            pb.Dock = DockStyle.Fill;
            pb.BackColor = Color.Transparent;
            pb.Enabled = false;
            pb.Visible = false;
            pb.SizeChanged += Pb_SizeChanged;
            pb.VisibleChanged += Pb_VisibleChanged;
            return pb;
        }

        /// <summary>
        /// 控制VLC容器的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pb_VisibleChanged(object sender, EventArgs e)
        {
            // Show and Hide set Visible to the value it already has, so they raise no further
            // event; the change is only logged.
            var pb = sender as Panel;
            if (pb.Visible)
            {
                pb.Show();
            }
            else
            {
                pb.Hide();
            }

            Console.WriteLine(pb.Name + " 宫格窗口发生变化：" + pb.Visible.ToString());
            LogHelper.WriteLog(pb.Name + " 宫格窗口发生变化：" + pb.Visible.ToString(), LogType.Info);
        }

        /// <summary>
        /// 容器改变时设置Vlc播放器的大小为窗口大小
        /// </summary>
        /// <param name="sender">容器</param>
        /// <param name="e"></param>
        private void Pb_SizeChanged(object sender, EventArgs e)
        {
            // Posted to the message queue so it runs after the current resize handling. It passes
            // this control's size rather than the surface's, and it uses whichever player
            // VlcPlayer holds when the queued call runs.
            this.BeginInvoke(new Action(() =>
            {
                VlcPlayer.setWindowSize(this.Width, this.Height);
            }));
        }
    }
}
