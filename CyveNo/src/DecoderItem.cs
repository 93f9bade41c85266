using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CyveNo.ViewModels;

namespace CyveNo
{
    /// <summary>
    /// One decoder (a PC driving TV outputs) as stored in t_decoder and shown in the decoder lists.
    /// Instances are shared: the decoder service hands out the same object for the same decoder,
    /// and the connector map and the wall cells compare decoders by reference.
    /// </summary>
    public class DecoderItem : ViewModelBase
    {
        /// <summary>
        /// Raised after a connect or re-registration reply has been applied to this decoder.
        /// </summary>
        public event Action<DecoderItem> OnConnected;

        public int DecoderId { get; set; } = -1;

        private string _DecoderName = "";
        public string DecoderName
        {
            get => _DecoderName;
            set
            {
                _DecoderName = value;
                OnPropertyChanged(() => DecoderName);
            }
        }

        private string _IP = "";
        public string IP
        {
            get => _IP;
            set
            {
                _IP = value;
                OnPropertyChanged(() => IP);
            }
        }

        /// <summary>
        /// RPC port of the decoder client.
        /// </summary>
        public int Port { get; set; } = 9090;

        private string _deviceType = "";
        /// <summary>
        /// 计算机名
        /// </summary>
        public string deviceType
        {
            get => _deviceType;
            set
            {
                _deviceType = value;
                OnPropertyChanged(() => deviceType);
            }
        }

        private string _deviceNumber = "";
        /// <summary>
        /// 解码器标识(identify)
        /// </summary>
        public string deviceNumber
        {
            get => _deviceNumber;
            set
            {
                _deviceNumber = value;
                OnPropertyChanged(() => deviceNumber);
            }
        }

        /// <summary>
        /// The identify sent with background requests (snapshot, daily activity).
        /// </summary>
        [JsonIgnore]
        public string TempUid => deviceNumber;

        private string _decoderClientAppVersion = "";
        /// <summary>
        /// 解码器(电视墙客户端)版本
        /// </summary>
        public string decoderClientAppVersion
        {
            get => _decoderClientAppVersion;
            set
            {
                _decoderClientAppVersion = value;
                OnPropertyChanged(() => decoderClientAppVersion);
            }
        }

        public int windowAppVersionID { get; set; }

        /// <summary>
        /// 1 for a 64-bit system.
        /// </summary>
        public int is64BitOperatingSystem { get; set; } = 1;

        private string _netStatus = "未连接";
        public string netStatus
        {
            get => _netStatus;
            set
            {
                _netStatus = value;
                OnPropertyChanged(() => netStatus);
            }
        }

        private bool _IsOnline;
        [JsonIgnore]
        public bool IsOnline
        {
            get => _IsOnline;
            set
            {
                _IsOnline = value;
                OnPropertyChanged(() => IsOnline);
            }
        }

        private string _Channels = "";
        /// <summary>
        /// Comma-separated output names, e.g. "1,2".
        /// </summary>
        public string Channels
        {
            get => _Channels;
            set
            {
                _Channels = value;
                OnPropertyChanged(() => Channels);
            }
        }

        private string _Accepted = "否";
        /// <summary>
        /// For search results: "是" when the decoder is already added.
        /// </summary>
        public string Accepted
        {
            get => _Accepted;
            set
            {
                _Accepted = value;
                OnPropertyChanged(() => Accepted);
            }
        }

        private bool? _Selected = false;
        [JsonIgnore]
        public bool? Selected
        {
            get => _Selected;
            set
            {
                _Selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// Completes once the current connector has connected; replaced for every new connector.
        /// </summary>
        [JsonIgnore]
        public Task DecoderConnencted { get; set; } = Task.CompletedTask;

        [JsonIgnore]
        public CancellationTokenSource CancellationToken { get; set; }

        #region 升级

        private bool _IsNeedUpdate;
        [JsonIgnore]
        public bool IsNeedUpdate
        {
            get => _IsNeedUpdate;
            set
            {
                _IsNeedUpdate = value;
                OnPropertyChanged(() => IsNeedUpdate);
            }
        }

        private bool _IsUpdatedating;
        [JsonIgnore]
        public bool IsUpdatedating
        {
            get => _IsUpdatedating;
            set
            {
                _IsUpdatedating = value;
                OnPropertyChanged(() => IsUpdatedating);
            }
        }

        private string _NewVersion;
        [JsonIgnore]
        public string NewVersion
        {
            get => _NewVersion;
            set
            {
                _NewVersion = value;
                OnPropertyChanged(() => NewVersion);
            }
        }

        [JsonIgnore]
        public string updateUrl { get; set; } = "";

        [JsonIgnore]
        public string md5 { get; set; } = "";

        [JsonIgnore]
        public DateTime StartUpdateTime { get; set; }

        #endregion

        /// <summary>
        /// Set while a log upload was asked for in the background; its result then shows no popup.
        /// </summary>
        [JsonIgnore]
        public bool IsUploadLogBackground { get; set; }

        public void ConnectedNotify()
        {
            OnConnected?.Invoke(this);
        }

        /// <summary>
        /// Starts a new batch of work on this decoder: the previous batch's token is cancelled and
        /// a fresh one takes its place.
        /// </summary>
        public void AllocToken()
        {
            CancellationToken?.Cancel();
            CancellationToken = new CancellationTokenSource();
        }
    }
}
