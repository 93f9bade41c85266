using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using CyveNo.Event;
using CyveNo.Live;
using CyveNo.SaveData;

namespace CyveNo.Views
{
    /// <summary>
    /// One square of a TV-wall window. Playing a device means fetching its stream address (keyed
    /// by Guid, answered through MultiTvWallFormsViewModel) and sending it to the decoder output of
    /// the window; the decoder reports the player state back through PlayCallBack.
    /// State read by MultiTvWallManager from worker threads lives in plain fields; only the visuals
    /// are touched on the UI thread.
    /// </summary>
    public partial class TvWallItemView : System.Windows.Controls.UserControl, IBlockGridItem, IBlockGridItemSelector, IDecoderPlayer
    {
        private readonly DecoderController _controller = new DecoderController();
        private readonly System.Timers.Timer _reconnectTimer = new System.Timers.Timer(10000) { AutoReset = true };
        private DeviceFormItem _deviceFormItem;
        private UserInfor _userInfo;
        private bool _visible = true;
        private bool _isSelected;
        private volatile bool _isLiving;
        /// <summary>
        /// The (encrypted) address last sent to the decoder.
        /// </summary>
        private string _url = "";
        private string _description = "";

        public TvWallItemView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                _deviceFormItem = e.NewValue as DeviceFormItem;
                TrySetStatus();
            };
            _controller.OnHandlerResult += (success, msg, decoder) =>
            {
                if (!success)
                {
                    _description = msg;
                    TrySetStatus();
                }
            };
            _reconnectTimer.Elapsed += (s, e) =>
            {
                // Asks for a new address while a device is held but no stream runs.
                if (!_isLiving && IsPreUsed && !string.IsNullOrWhiteSpace(_userInfo?.uid) && DecoderItem?.IsOnline == true)
                {
                    RestorePlay();
                }
            };
        }

        public event Action<IBlockGridItemSelector, UserInfor> OnUserInforChanged;
        public event Action<IDecoderPlayer> OnStopped;
        public event Action<IBlockGridItemSelector, int> OnPalyCallback;

        #region 宫格

        /// <summary>
        /// Square number in the window, 0-based.
        /// </summary>
        public int Id { get; set; }

        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                RunOnUi(() => Visibility = value ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Window number (DeviceFormItem.WinNumber).
        /// </summary>
        public int WinId { get; set; }

        public MultiTvWallManager<IBlockGridItemSelector> ItemSelector { get; set; }

        public DecoderItem DecoderItem { get; set; }

        /// <summary>
        /// Set on every square of the window while one of them is zoomed.
        /// </summary>
        public bool hasZoom;

        /// <summary>
        /// This square is the zoomed one.
        /// </summary>
        public bool zoom;

        public IDecoderPlayer Player => this;

        public IBlockGridItem BlockGridItem => this;

        public string Guid { get; } = System.Guid.NewGuid().ToString("N");

        /// <summary>
        /// The window this square belongs to (the DataContext it inherits).
        /// </summary>
        public DeviceFormItem DeviceFormItem => _deviceFormItem;

        public int DecoderId => _deviceFormItem?.DecoderId ?? DecoderItem?.DecoderId ?? -1;

        public string Channel => _deviceFormItem?.channel;

        /// <summary>
        /// The window's output is one the decoder reported.
        /// </summary>
        public bool IsChannelAvailable
        {
            get
            {
                var channels = DecoderItem?.Channels;
                return !string.IsNullOrWhiteSpace(Channel) && !string.IsNullOrWhiteSpace(channels)
                       && channels.Split(',').Contains(Channel);
            }
        }

        public UserInfor UserInfo
        {
            get => _userInfo;
            set
            {
                _userInfo = value;
                OnUserInforChanged?.Invoke(this, value);
                TrySetStatus();
            }
        }

        public bool IsLiving => _isLiving;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RunOnUi(() => bdSelected.BorderBrush = value ? Brushes.DodgerBlue : Brushes.Gray);
            }
        }

        public bool IsPreUsed { get; set; }

        public bool IsPlayPatroling { get; set; }

        public void CanCloseWindow(bool canClose)
        {
            RunOnUi(() => btnClose.Visibility = canClose ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// A deleted decoder can no longer be told anything, so the square just forgets it.
        /// </summary>
        public void DeleteDecoder(DecoderItem decoder)
        {
            if (decoder == null || DecoderItem != decoder)
                return;
            _isLiving = false;
            IsPreUsed = false;
            _url = "";
            DecoderItem = null;
            UserInfo = null;
            CanCloseWindow(false);
        }

        /// <summary>
        /// The stream stops with the link; the device is kept so DecoderConnected can restore it.
        /// </summary>
        public void OnDecoderDisConnected()
        {
            _isLiving = false;
            _description = "";
            TrySetStatus();
        }

        public void DecoderConnected()
        {
            _description = "";
            TrySetStatus();
            if (IsPreUsed && !string.IsNullOrWhiteSpace(_userInfo?.uid))
            {
                RestorePlay();
            }
        }

        /// <summary>
        /// The decoder asks for this square's stream again (e.g. its player restarted).
        /// </summary>
        public void OnRecoveryWindow()
        {
            if (!string.IsNullOrWhiteSpace(_url) && _userInfo != null && _deviceFormItem?.DecoderItem != null)
            {
                _ = _controller.PlayAsync(_userInfo, _url, _deviceFormItem, Id);
            }
        }

        public void UpdateBackground(string background)
        {
            RunOnUi(() =>
            {
                try
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    // Loaded at once so the snapshot file is not kept open; the next snapshot
                    // overwrites it.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    image.UriSource = new Uri(background, UriKind.RelativeOrAbsolute);
                    image.EndInit();
                    imgBackground.Source = image;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("电视墙背景图加载失败：" + ex.Message, LogType.Error);
                }
            });
        }

        /// <summary>
        /// 放大(1)/还原(0) this square on the decoder.
        /// </summary>
        public Task LV_MouseDoubleClick(TvWallItemView item, int zoom)
        {
            return _controller.ZoomAsync(zoom, item.DeviceFormItem, item.Id);
        }

        #endregion

        #region 播放

        /// <summary>
        /// Reserves the square and asks for the device's stream address; OpenUrl follows when it
        /// arrives.
        /// </summary>
        public Task OpenDevice(UserInfor userInfo)
        {
            if (userInfo == null)
                return Task.CompletedTask;
            IsPreUsed = true;
            _url = "";
            _description = "正在获取播放地址";
            userInfo.url = string.Empty;
            UserInfo = userInfo;
            MultiTvWallFormsViewModel.Instance.GetLiveUrl(userInfo.uid, (ResolutionTypeEnum)userInfo.resolution,
                userInfo.treeType, LivePatrol.IsPlayPatroling, Guid);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends the address to the decoder output of this window.
        /// </summary>
        public void OpenUrl(string url)
        {
            _url = url;
            Task.Run(async () =>
            {
                if (_userInfo == null || _deviceFormItem?.DecoderItem == null)
                    return;
                _description = "";
                await _controller.PlayAsync(_userInfo, url, _deviceFormItem, Id);
                _isLiving = true;
                TrySetStatus();
                ItemSelector?.NotifyClosed(this);
            });
        }

        /// <summary>
        /// Stops the square on the decoder. The device stays in UserInfo (callers announce it);
        /// it is taken off the playing list here.
        /// </summary>
        public async Task Stop(bool isPatrol)
        {
            SetReconnectTimer(false);
            var wasUsed = _isLiving || IsPreUsed;
            _isLiving = false;
            IsPreUsed = false;
            _url = "";
            _description = "";
            var uid = _userInfo?.uid;
            if (!string.IsNullOrWhiteSpace(uid))
            {
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new[] { "1", uid });
                EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new[] { "1", uid });
                SaveDataPlayDevice.RemovePlayingDeviceList(uid);
            }
            TrySetStatus();
            if (wasUsed && _deviceFormItem?.DecoderItem != null)
            {
                await _controller.Stop(_deviceFormItem, Id, isPatrol);
            }
            CanCloseWindow(false);
            OnStopped?.Invoke(this);
        }

        /// <summary>
        /// Plays the held device again with a fresh address.
        /// </summary>
        public void RestorePlay()
        {
            if (!string.IsNullOrWhiteSpace(_userInfo?.uid))
            {
                OpenDevice(_userInfo);
            }
        }

        /// <summary>
        /// UserInfo.resolution has been changed by the caller; the stream is fetched again with it.
        /// </summary>
        public void SwitchResolution()
        {
            RestorePlay();
        }

        public void PlayCallBack(PlayCallBackInfo info)
        {
            if (info == null)
                return;
            _description = info.description ?? "";
            TrySetStatus();
            OnPalyCallback?.Invoke(this, info.state);
        }

        public void UpdateStatus(int code, string msg, bool sendToDecoder)
        {
            _description = msg ?? "";
            TrySetStatus();
            if (sendToDecoder && _deviceFormItem?.DecoderItem != null)
            {
                _ = _controller.UpdateStatus(Id, _deviceFormItem, code, msg, _userInfo?.uid, _userInfo?.currentDevice);
            }
        }

        /// <summary>
        /// Shows what the square is doing: missing decoder or output, the device and its last
        /// state, or the square's number.
        /// </summary>
        public void TrySetStatus()
        {
            string text;
            if (DecoderItem == null)
                text = "未配置解码器";
            else if (!DecoderItem.IsOnline)
                text = "解码器未连接";
            else if (!IsChannelAvailable)
                text = "通道未接入";
            else if (IsPreUsed && !string.IsNullOrWhiteSpace(_userInfo?.currentDevice))
                text = string.IsNullOrWhiteSpace(_description) ? _userInfo.currentDevice : _userInfo.currentDevice + "\n" + _description;
            else
                text = $"窗口{WinId}-{Id + 1}";
            RunOnUi(() => tbStatus.Text = text);
        }

        public void SetReconnectTimer(bool enable)
        {
            _reconnectTimer.Enabled = enable;
        }

        #endregion

        private async void Close_Click(object sender, RoutedEventArgs e)
        {
            await Stop(false);
            UserInfo = null;
            ItemSelector?.NotifyClosed(this);
        }

        private void RunOnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.InvokeAsync(action);
        }
    }
}
