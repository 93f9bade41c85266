/*
 * Holds the account's video gathering counts (total, consumed, remaining) and a per-package
 * breakdown for display, fetched from two server endpoints. A single lazily created instance
 * subscribes to both responses and starts the first fetch during construction. RefreshCMD fetches
 * again only when more than five minutes have passed since the last fetch; otherwise it shows the
 * waiting indicator for two seconds. Each response handler moves onto the dispatcher thread, fills
 * Details or the three GatherCount objects, and stamps UpdateTime with the local time.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.BottomPage;
using System.Text.RegularExpressions;
using IModelDataHandle.RunData;
using System.Windows;
using IModelDataHandle;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// 视频集中监控统计情况
    /// </summary>
    public class LiveGatherInfoVM : ViewModelBase
    {
        /// <summary>
        /// The constructor is private, so the model is only created through Instance. RefreshCMD
        /// runs before the listeners are added; lateTime is still default at that point, so this
        /// first call posts both requests.
        /// </summary>
        private LiveGatherInfoVM() 
        {
            //事件监听
            this.RefreshCMD = new CommandBase(OnRefresh);

            this.RefreshCMD.Execute(null);
            EventMgr.AddListener(S_GetVideoGatherDetailData._ID, OnGetVideoGatherDetailData);
            EventMgr.AddListener(S_GetVideoGatherData._ID, OnGetVideoGatherData);
            // This replaces the empty dictionary created by the field initializer.
            this.Descriptions = new Dictionary<string, string>();
            this.Descriptions.Add("6", "0.5国标级联设备");
            this.Descriptions.Add("7", "绑定国标设备");
            this.Descriptions.Add("8", "2.0拉取国标设备");
            this.Descriptions.Add("11", "绑定社标");
            this.Descriptions.Add("12", "手机摄像头");
            this.Descriptions.Add("0", "级联");
        }
        public int MaxRadioCount = 500;
        /// <summary>
        /// 更新按钮是否显示等待动图
        /// </summary>
        private bool _isShownWaitingGif;
        public bool IsShownWaitingGif
        {
            get { return _isShownWaitingGif; }
            set
            {
                _isShownWaitingGif = value;
                OnPropertyChanged(() => this.IsShownWaitingGif);
            }
        }
        /// <summary>
        /// Time of the last fetch. It is default(DateTime) until the first refresh, which OnRefresh
        /// detects by its formatted text.
        /// </summary>
        public DateTime lateTime;

        /// <summary>
        /// Lazy&lt;T&gt; uses thread-safe initialization by default, so concurrent first reads of
        /// Instance still build one object and run the constructor's fetch once.
        /// </summary>
        private static readonly Lazy<LiveGatherInfoVM> LazyInstance = new Lazy<LiveGatherInfoVM>(() => new LiveGatherInfoVM());
        public static LiveGatherInfoVM Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }

        /// <summary>
        /// Masks the middle four of eleven consecutive digits, so 13812345678 becomes 138****5678.
        /// It is evaluated once, when the instance is built, so RunDataMgr.login must already be
        /// set by the first read of Instance.
        /// </summary>
        private string _PhoneNum = Regex.Replace(RunDataMgr.login.mobileName, @"(\d{3})\d{4}(\d{4})", "$1****$2");
        /// <summary>
        /// 当前用户名
        /// </summary>
        public string PhoneNum
        {
            get
            {
                return _PhoneNum;
            }
            set
            {
                _PhoneNum = value;
                OnPropertyChanged(() => this.PhoneNum);
            }
        }

        /// <summary>
        /// OnGetVideoGatherData changes Total, Consumed and Left in place rather than replacing
        /// them, so these setters are not called by those updates.
        /// </summary>
        private GatherCount _Total = new GatherCount();
        public GatherCount Total
        {
            get
            {
                return _Total;
            }
            set
            {
                _Total = value;
                OnPropertyChanged(() => this.Total);
            }
        }

        private GatherCount _Consumed = new GatherCount();
        public GatherCount Consumed
        {
            get
            {
                return _Consumed;
            }
            set
            {
                _Consumed = value;
                OnPropertyChanged(() => this.Consumed);
            }
        }

        private GatherCount _Left = new GatherCount();
        public GatherCount Left
        {
            get
            {
                return _Left;
            }
            set
            {
                _Left = value;
                OnPropertyChanged(() => this.Left);
            }
        }

        private string _UpdateTime = "2023-08-20 19:20:20";
        public string UpdateTime
        {
            get
            {
                return _UpdateTime;
            }
            set
            {
                _UpdateTime = value;
                OnPropertyChanged(() => this.UpdateTime);
            }
        }

        private ObservableCollection<GatherDetail> _Details = new ObservableCollection<GatherDetail>();
        public ObservableCollection<GatherDetail> Details
        {
            get
            {
                return _Details;
            }
            set
            {
                _Details = value;
                OnPropertyChanged(() => this.Details);
            }
        }

        public CommandBase RefreshCMD { get; set; }
        private Dictionary<string, string> Descriptions = new Dictionary<string, string>();

        /// <summary>
        /// Shared timer that ends the waiting indicator two seconds after a refresh that was not
        /// sent.
        /// </summary>
        public System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// Throttles server fetches. A default lateTime formats as "0001/1/1 12:00:00" because hh
        /// renders midnight as 12, and that marks the first call. For example, after a fetch at
        /// 10:00, a click at 10:03 (3 minutes elapsed) sends nothing and shows the indicator for 2
        /// s; a click at 10:06 (6 minutes) posts both requests and resets lateTime.
        /// </summary>
        private void OnRefresh(object obj)
        {
            var current = DateTime.Now;
            Console.WriteLine(lateTime.ToString("yyyy/M/d hh:mm:ss"));
            if (lateTime.ToString("yyyy/M/d hh:mm:ss") == "0001/1/1 12:00:00")
            {
                lateTime = DateTime.Now;
                HttpMgr.SendPost(S_GetVideoGatherDetailData._ID, S_GetVideoGatherDetailData._URL);
                HttpMgr.SendPost(S_GetVideoGatherData._ID, S_GetVideoGatherData._URL);
                IsShownWaitingGif = false;
            }
            else
            {
                // When current equals lateTime exactly, the else branch below fetches immediately.
                if (current != lateTime)
                {
                    var elapsedMinutes = current.Subtract(lateTime).TotalMinutes;
                    if(elapsedMinutes > 5)
                    {
                        lateTime = DateTime.Now;
                        HttpMgr.SendPost(S_GetVideoGatherDetailData._ID, S_GetVideoGatherDetailData._URL);
                        HttpMgr.SendPost(S_GetVideoGatherData._ID, S_GetVideoGatherData._URL);
                        IsShownWaitingGif = false;
                    }
                    else
                    {
                        Console.WriteLine(current.Subtract(lateTime).TotalMinutes);
                        IsShownWaitingGif = true;
                        // The 2000 ms interval gives the indicator its two-second duration.
                        // Timer_Elapsed clears the indicator and stops the timer, so it fires once
                        // per start.
                        this.timer.Interval = 2000;
                        timer.Elapsed += this.Timer_Elapsed;
                        this.timer.Start();
                    }
                }
                else
                {
                    lateTime = DateTime.Now;
                    HttpMgr.SendPost(S_GetVideoGatherDetailData._ID, S_GetVideoGatherDetailData._URL);
                    HttpMgr.SendPost(S_GetVideoGatherData._ID, S_GetVideoGatherData._URL);
                    IsShownWaitingGif = false;
                }
            }
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            IsShownWaitingGif = false;
            this.timer.Stop();
        }
        /// <summary>
        /// The handler re-invokes itself synchronously through the dispatcher, so Details, an
        /// ObservableCollection, is only changed on the UI thread. Details is cleared before the
        /// code is checked, so a failed response leaves it empty; UpdateTime is refreshed either
        /// way.
        /// </summary>
        public void OnGetVideoGatherDetailData(object obj)
        {
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    OnGetVideoGatherDetailData(obj);
                });
                return;
            }
            Details.Clear();
            var info = obj as S_GetVideoGatherDetailData;
            if (info.code == NetState.Succeed)
            {
                foreach (var item in info.data.videoGatherDetail)
                {
                    GatherDetail gatherDetail = new GatherDetail();
                    try
                    {
                        gatherDetail.Description = item.costPackageName;
                        gatherDetail.Basic = item.baseNum.ToString();
                        gatherDetail.Smart = item.smartNum.ToString();
                    }
                    catch { }
                    // An entry whose fields throw while being copied is still added, with whatever
                    // properties were set before the exception.
                    Details.Add(gatherDetail);
                }
            }
            UpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// Uses the same dispatcher re-entry as the detail handler. The first row of each numType
        /// fills one group: "3" fills Total, "2" Consumed and "1" Left. A missing type leaves that
        /// group's previous values untouched, and the total smart count is also copied into
        /// RunDataMgr.smartNum.
        /// </summary>
        public void OnGetVideoGatherData(object obj)
        {
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    OnGetVideoGatherData(obj);
                });
                return;
            }
            var info = obj as S_GetVideoGatherData;
            if (info.code == NetState.Succeed)
            {
                var total = info.data.FirstOrDefault(detail => detail.numType == "3");
                if (total != null)
                {
                    Total.Smart = total.smartNum.ToString();
                    RunDataMgr.smartNum = total.smartNum;
                    Total.Basic = total.baseNum.ToString();
                    Total.Total = total.totalNum.ToString();
                }
                var consume = info.data.FirstOrDefault(detail => detail.numType == "2");
                if (consume != null)
                {
                    Consumed.Smart = consume.smartNum.ToString();
                    Consumed.Basic = consume.baseNum.ToString();
                    Consumed.Total = consume.totalNum.ToString();
                }
                var remaining = info.data.FirstOrDefault(detail => detail.numType == "1");
                if (remaining != null)
                {
                    Left.Smart = remaining.smartNum.ToString();
                    Left.Basic = remaining.baseNum.ToString();
                    Left.Total = remaining.totalNum.ToString();
                }
            }
            UpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
