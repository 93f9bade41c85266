/*
 * Backs the window that either creates a timed broadcast or shows one that already exists. It
 * holds the chosen title, audio files, devices, play-time ranges, date range and play type. The
 * detail constructor fills that state from a passed-in S_GetBcFixedDetail and hides or disables
 * the editing controls, while the create constructor starts empty and shows the add buttons.
 * Dialogs report back through EventMgr events, which are listened for only between the load and
 * closing commands; each callback replaces a selection and redraws the window's five fixed slots.
 * The confirm command validates the state, serialises it into form fields and posts it, and the
 * reply event either shows an error or refreshes the list and closes the window.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.TimedBroadCast;
using CyveNo.ViewModels;
using static IModelDataHandle.NetData.CloudEyes.S_AddFixedBc;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// Works on the TimedbroadcastDetail window's named controls directly for the time and audio
    /// slots instead of binding them, so both constructors must copy those control references
    /// before any display method runs.
    /// </summary>
    public class TimedbroadcastDetailVM : ViewModelBase
    {
        #region Ui
        /// <summary>时间1</summary>
        private Border TimeChooseBtn1;
        /// <summary>时间2</summary>
        private Border TimeChooseBtn2;
        /// <summary>时间3</summary>
        private Border TimeChooseBtn3;
        /// <summary>时间4</summary>
        private Border TimeChooseBtn4;
        /// <summary>时间5</summary>
        private Border TimeChooseBtn5;

        /// <summary>时间1Text</summary>
        private TextBlock TimeChooseButton1Text;
        /// <summary>时间2Text</summary>
        private TextBlock TimeChooseButton2Text;
        /// <summary>时间3Text</summary>
        private TextBlock TimeChooseButton3Text;
        /// <summary>时间4Text</summary>
        private TextBlock TimeChooseButton4Text;
        /// <summary>时间5Text</summary>
        private TextBlock TimeChooseButton5Text;

        /// <summary>音频按钮1</summary>
        private Border AudioChooseBtn1;
        /// <summary>音频按钮2</summary>
        private Border AudioChooseBtn2;
        /// <summary>音频按钮3</summary>
        private Border AudioChooseBtn3;
        /// <summary>音频按钮4</summary>
        private Border AudioChooseBtn4;
        /// <summary>音频按钮5</summary>
        private Border AudioChooseBtn5;

        /// <summary>音频按钮1Text</summary>
        private TextBlock AudioChooseButton1Text;
        /// <summary>音频按钮2Text</summary>
        private TextBlock AudioChooseButton2Text;
        /// <summary>音频按钮3Text</summary>
        private TextBlock AudioChooseButton3Text;
        /// <summary>音频按钮4Text</summary>
        private TextBlock AudioChooseButton4Text;
        /// <summary>音频按钮5Text</summary>
        private TextBlock AudioChooseButton5Text;

        #endregion


        /// <summary>
        /// The window this view model drives; it is set by casting the constructor argument, and
        /// CallBackAddBcInfo closes it after a successful save.
        /// </summary>
        TimedbroadcastDetail timedbroadcastDetail;
        /// <summary>
        /// Title input box; only the detail constructor assigns it, to disable editing.
        /// </summary>
        private TextBox BroadCastTitleText;
        private Button ChooseDeviceBtn;
        private Button AddAudioBtn;
        /// <summary>
        /// The add buttons are hidden once five entries exist, and ShowSelectDateTime or
        /// ShowSelectAudio shows them again when fewer remain.
        /// </summary>
        private Button AddPlayTimeBtn;

        #region 命令
        /// <summary>加载</summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>关闭</summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>确认按钮命令</summary>
        public CommandBase DetermineCommand { get; set; }

        /// <summary>添加音频按钮命令</summary>
        public CommandBase AddAudioCommand { get; set; }

        /// <summary>选择设备按钮命令</summary>
        public CommandBase ChooseDeviceCommand { get; set; }

        /// <summary>添加定时播报按钮命令</summary>
        public CommandBase AddPlayTimeCommand { get; set; }

        #region 删除时间/音频按钮
        /// <summary>界面选择时间按钮1图标命令</summary>
        public CommandBase TimeChooseDelButton1ImgCommand { get; set; }

        /// <summary>界面选择时间按钮2图标命令</summary>
        public CommandBase TimeChooseDelButton2ImgCommand { get; set; }

        /// <summary>界面选择时间按钮3图标命令</summary>
        public CommandBase TimeChooseDelButton3ImgCommand { get; set; }

        /// <summary>界面选择时间按钮4图标命令</summary>
        public CommandBase TimeChooseDelButton4ImgCommand { get; set; }

        /// <summary>界面选择时间按钮5图标命令</summary>
        public CommandBase TimeChooseDelButton5ImgCommand { get; set; }

        /// <summary>界面选择音频文件按钮1图标命令</summary>
        public CommandBase AudioChooseDelButton1ImgCommand { get; set; }

        /// <summary>界面选择音频文件按钮2图标命令</summary>
        public CommandBase AudioChooseDelButton2ImgCommand { get; set; }

        /// <summary>界面选择音频文件按钮3图标命令</summary>
        public CommandBase AudioChooseDelButton3ImgCommand { get; set; }

        /// <summary>界面选择音频文件按钮4图标命令</summary>
        public CommandBase AudioChooseDelButton4ImgCommand { get; set; }

        /// <summary>界面选择音频文件按钮5图标命令</summary>
        public CommandBase AudioChooseDelButton5ImgCommand { get; set; }
        #endregion
        #endregion

        #region 属性
        /// <summary>标题</summary>
        public string TitleStr
        {
            get { return _titleStr; }
            set
            {
                _titleStr = value;
                OnPropertyChanged(() => this.TitleStr);
            }
        }
        /// <summary>
        /// Holds the value StartTime had before its latest assignment, so
        /// DatePicker_SelectedDateChanged can put back an earlier date when a pick is rejected;
        /// both start out as today's date in yyyy-MM-dd form.
        /// </summary>
        private string _lastQuaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string _lastQuaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// Backing values for StartTime and EndTime, in the yyyy-MM-dd form that
        /// DatePicker_SelectedDateChanged writes and DetermineCommand_Excute posts as startDate and
        /// endDate.
        /// </summary>
        private string _quaryStartTime = DateTime.Now.ToString("yyyy-MM-dd");
        private string _quaryEndTime = DateTime.Now.ToString("yyyy-MM-dd");

        private string _titleStr = "定时播报详情";
        /// <summary>
        /// Defaults to one-time play; InitSomeControl sets it from playType == 1 and
        /// DetermineCommand_Excute maps it back to "1" or "2".
        /// </summary>
        private bool _isPlayOneTimes = true;
        /// <summary>单次播报</summary>
        public bool IsPlayOneTimes
        {
            get { return _isPlayOneTimes; }
            set
            {
                _isPlayOneTimes = value;
                OnPropertyChanged(() => this.IsPlayOneTimes);
            }
        }

        /// <summary>
        /// Only InitSomeControl keeps this as the opposite of IsPlayOneTimes;
        /// DetermineCommand_Excute reads IsPlayOneTimes alone.
        /// </summary>
        private bool _isPlayMulTimes;
        /// <summary>循环型播报</summary>
        public bool IsPlayMulTimes
        {
            get { return _isPlayMulTimes; }
            set
            {
                _isPlayMulTimes = value;
                OnPropertyChanged(() => this.IsPlayMulTimes);
            }
        }

        /// <summary>
        /// The detail constructor sets this false so an existing broadcast's play type cannot be
        /// changed.
        /// </summary>
        private bool _isPlayTypeEnable = true;
        /// <summary>播报类型是否可选</summary>
        public bool IsPlayTypeEnable
        {
            get { return _isPlayTypeEnable; }
            set
            {
                _isPlayTypeEnable = value;
                OnPropertyChanged(() => this.IsPlayTypeEnable);
            }
        }

        /// <summary>
        /// Starts at 1; only the detail constructor changes it, to 0.
        /// </summary>
        private int _selectDeviceCountColumn = 1;

        public int SelectDeviceCountColumn
        {
            get { return _selectDeviceCountColumn; }
            set
            {
                _selectDeviceCountColumn = value;
                OnPropertyChanged(() => this.SelectDeviceCountColumn);
            }
        }

        private bool _isCreate = true;
        /// <summary>是否为新建</summary>
        public bool IsCreate
        {
            get { return _isCreate; }
            set
            {
                _isCreate = value;
                OnPropertyChanged(() => this.IsCreate);
            }
        }

        /// <summary>
        /// DataCheck trims this in place, and it is posted as bcName.
        /// </summary>
        private string _broadCastTitle = string.Empty;
        /// <summary>定时播报标题</summary>
        public string BroadCastTitle
        {
            get { return _broadCastTitle; }
            set
            {
                _broadCastTitle = value;
                OnPropertyChanged(() => this.BroadCastTitle);
            }
        }

        /// <summary>播放开始时间</summary>
        public string StartTime
        {
            get { return _quaryStartTime; }
            set
            {
                // Records the outgoing value before overwriting it: after assigning A and then B,
                // the last value is A and the current one is B.
                _lastQuaryStartTime = StartTime;
                _quaryStartTime = value;
                OnPropertyChanged(() => this.StartTime);
            }
        }

        /// <summary>播放结束时间</summary>
        public string EndTime
        {
            get { return _quaryEndTime; }
            set
            {
                // Same bookkeeping as StartTime, for the end date.
                _lastQuaryEndTime = EndTime;
                _quaryEndTime = value;
                OnPropertyChanged(() => this.EndTime);
            }
        }
        

        /// <summary>
        /// Text such as "已选择 3 台设备"; empty when no device is chosen.
        /// </summary>
        private string _selectDeviceCount = "";

        public string SelectDeviceCount
        {
            get { return _selectDeviceCount; }
            set
            {
                _selectDeviceCount = value;
                OnPropertyChanged(() => this.SelectDeviceCount);
            }
        }

        #region 按钮选择列
        /// <summary>
        /// Grid position of the add-time button; ShowSelectDateTime moves it to the cell right
        /// after the last visible time slot in a two-row, three-column layout.
        /// </summary>
        private int _timeAddButtonColumnIndex = 0;
        /// <summary>界面时间按钮列</summary>
        public int TimeAddButtonColumnIndex
        {
            get { return _timeAddButtonColumnIndex; }
            set
            {
                _timeAddButtonColumnIndex = value;
                OnPropertyChanged(() => this.TimeAddButtonColumnIndex);
            }
        }

        private int _timeAddButtonRowIndex = 0;
        /// <summary>界面时间按钮行</summary>
        public int TimeAddButtonRowIndex
        {
            get { return _timeAddButtonRowIndex; }
            set
            {
                _timeAddButtonRowIndex = value;
                OnPropertyChanged(() => this.TimeAddButtonRowIndex);
            }
        }



        /// <summary>
        /// Grid position of the add-audio button, moved by ShowSelectAudio with the same layout
        /// rule as the time button.
        /// </summary>
        private int _audioAddButtonColumnIndex = 0;
        /// <summary>界面音频文件按钮列</summary>
        public int AudioAddButtonColumnIndex
        {
            get { return _audioAddButtonColumnIndex; }
            set
            {
                _audioAddButtonColumnIndex = value;
                OnPropertyChanged(() => this.AudioAddButtonColumnIndex);
            }
        }

        private int _audioAddButtonRowIndex = 0;
        /// <summary>界面音频文件按钮行</summary>
        public int AudioAddButtonRowIndex
        {
            get { return _audioAddButtonRowIndex; }
            set
            {
                _audioAddButtonRowIndex = value;
                OnPropertyChanged(() => this.AudioAddButtonRowIndex);
            }
        }
        #endregion


        /// <summary>
        /// Chosen play-time ranges, each stored as "start→end"; DetermineCommand_Excute splits on
        /// the arrow, so any entry added here must keep that form. The window shows at most five.
        /// </summary>
        private List<string> m_chooseTimeList = new List<string>();

        /// <summary>
        /// Its setter raises no change notification; ShowSelectAudio writes the slot texts directly
        /// after the list is replaced.
        /// </summary>
        private ObservableCollection<AudioModel> _ChooseAudioModelList = new ObservableCollection<AudioModel>();
        /// <summary>已选择的音频集合</summary>
        public ObservableCollection<AudioModel> ChooseAudioModelList
        {
            get { return _ChooseAudioModelList; }
            set
            {
                _ChooseAudioModelList = value;
            }
        }

        /// <summary>
        /// Devices chosen in AddBroadcastDevice; CallBackAddTimedBroadCastDevice replaces the whole
        /// collection, and the confirm command reads it when posting. InitSomeControl clears it and
        /// does not refill it, so an existing broadcast shows only the device count text.
        /// </summary>
        private ObservableCollection<CameraItemVM> ChooseCameraModelList = new ObservableCollection<CameraItemVM>();
        #endregion

        #region 构造函数

        /// <summary>详情构造</summary>
        /// <param name="obj"></param>
        public TimedbroadcastDetailVM(object obj, S_GetBcFixedDetail bcFixedDetail)
        {
            // Detail mode: the title is read-only, and the date pickers, device button, delete
            // icons and both add buttons are hidden. The play type is locked, so the window only
            // displays the fetched broadcast.
            this.SelectDeviceCountColumn = 0;
            IsCreate = false;
            timedbroadcastDetail = obj as TimedbroadcastDetail;
            // BroadCastTitleText is assigned only here; the create constructor leaves it null.
            BroadCastTitleText = timedbroadcastDetail.BroadCastTitleText;
            #region 控件设置
            TimeChooseBtn1 = timedbroadcastDetail.TimeChooseBtn1;
            TimeChooseBtn2 = timedbroadcastDetail.TimeChooseBtn2;
            TimeChooseBtn3 = timedbroadcastDetail.TimeChooseBtn3;
            TimeChooseBtn4 = timedbroadcastDetail.TimeChooseBtn4;
            TimeChooseBtn5 = timedbroadcastDetail.TimeChooseBtn5;

            TimeChooseButton1Text = timedbroadcastDetail.TimeChooseButton1Text;
            TimeChooseButton2Text = timedbroadcastDetail.TimeChooseButton2Text;
            TimeChooseButton3Text = timedbroadcastDetail.TimeChooseButton3Text;
            TimeChooseButton4Text = timedbroadcastDetail.TimeChooseButton4Text;
            TimeChooseButton5Text = timedbroadcastDetail.TimeChooseButton5Text;

            ChooseDeviceBtn = timedbroadcastDetail.ChooseDeviceBtn;

            AudioChooseBtn1 = timedbroadcastDetail.AudioChooseBtn1;
            AudioChooseBtn2 = timedbroadcastDetail.AudioChooseBtn2;
            AudioChooseBtn3 = timedbroadcastDetail.AudioChooseBtn3;
            AudioChooseBtn4 = timedbroadcastDetail.AudioChooseBtn4;
            AudioChooseBtn5 = timedbroadcastDetail.AudioChooseBtn5;

            AudioChooseButton1Text = timedbroadcastDetail.AudioChooseButton1Text;
            AudioChooseButton2Text = timedbroadcastDetail.AudioChooseButton2Text;
            AudioChooseButton3Text = timedbroadcastDetail.AudioChooseButton3Text;
            AudioChooseButton4Text = timedbroadcastDetail.AudioChooseButton4Text;
            AudioChooseButton5Text = timedbroadcastDetail.AudioChooseButton5Text;

            AddPlayTimeBtn= timedbroadcastDetail.AddPlayTimeBtn;
            AddAudioBtn = timedbroadcastDetail.AddAudioBtn;
            BroadCastTitleText.IsEnabled = false;
            timedbroadcastDetail.dpStartTime.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.dpEndTime.Visibility = System.Windows.Visibility.Collapsed;
            // Null-conditional access gives a null title if the response has no data or bcFixed.
            BroadCastTitle = bcFixedDetail.data?.bcFixed?.bcName;
            // Hidden rather than Collapsed, so the button keeps its layout space.
            ChooseDeviceBtn.Visibility = System.Windows.Visibility.Hidden;

            // Collapsing the per-slot delete icons stops entries from being removed in detail
            // mode.
            timedbroadcastDetail.TimeChooseButton1Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.TimeChooseButton2Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.TimeChooseButton3Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.TimeChooseButton4Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.TimeChooseButton5Img.Visibility = System.Windows.Visibility.Collapsed;

            timedbroadcastDetail.AudioChooseButton1Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.AudioChooseButton2Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.AudioChooseButton3Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.AudioChooseButton4Img.Visibility = System.Windows.Visibility.Collapsed;
            timedbroadcastDetail.AudioChooseButton5Img.Visibility = System.Windows.Visibility.Collapsed;
            #endregion
            //命令
            #region 命令
            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);
            AddAudioCommand = new CommandBase(AddAudioCommand_Excute);
            ChooseDeviceCommand = new CommandBase(ChooseDeviceCommand_Excute);
            AddPlayTimeCommand = new CommandBase(AddPlayTimeCommand_Excute);
            // One delete handler per kind serves all five slots, because it picks the slot from
            // the Border passed as the command parameter.
            TimeChooseDelButton1ImgCommand = new CommandBase(TimeChooseDelButton1ImgCommand_Excute);
            AudioChooseDelButton1ImgCommand = new CommandBase(AudioChooseDelButton1ImgCommand_Excute);
            #endregion

            IsPlayTypeEnable = false;
            AddAudioBtn.Visibility = System.Windows.Visibility.Hidden;
            // These stay hidden, because InitSomeControl calls both display methods with isAdd set
            // to false, so neither re-shows an add button.
            AddPlayTimeBtn.Visibility = System.Windows.Visibility.Hidden;

            //控件访问要放在后面
            InitSomeControl(bcFixedDetail);
        }

        /// <summary>新增构造</summary>
        /// <param name="obj"></param>
        public TimedbroadcastDetailVM(object obj)
        {
            // Create mode: every selection starts empty and both add buttons are shown.
            // InitSomeControl is not called, so the slots keep their initial visibility until a
            // callback or delete redraws them.
            IsCreate = true;
            
            timedbroadcastDetail = obj as TimedbroadcastDetail;
            #region 控件设置
            TimeChooseBtn1 = timedbroadcastDetail.TimeChooseBtn1;
            TimeChooseBtn2 = timedbroadcastDetail.TimeChooseBtn2;
            TimeChooseBtn3 = timedbroadcastDetail.TimeChooseBtn3;
            TimeChooseBtn4 = timedbroadcastDetail.TimeChooseBtn4;
            TimeChooseBtn5 = timedbroadcastDetail.TimeChooseBtn5;

            TimeChooseButton1Text = timedbroadcastDetail.TimeChooseButton1Text;
            TimeChooseButton2Text = timedbroadcastDetail.TimeChooseButton2Text;
            TimeChooseButton3Text = timedbroadcastDetail.TimeChooseButton3Text;
            TimeChooseButton4Text = timedbroadcastDetail.TimeChooseButton4Text;
            TimeChooseButton5Text = timedbroadcastDetail.TimeChooseButton5Text;

            ChooseDeviceBtn = timedbroadcastDetail.ChooseDeviceBtn;

            AudioChooseBtn1 = timedbroadcastDetail.AudioChooseBtn1;
            AudioChooseBtn2 = timedbroadcastDetail.AudioChooseBtn2;
            AudioChooseBtn3 = timedbroadcastDetail.AudioChooseBtn3;
            AudioChooseBtn4 = timedbroadcastDetail.AudioChooseBtn4;
            AudioChooseBtn5 = timedbroadcastDetail.AudioChooseBtn5;

            AudioChooseButton1Text = timedbroadcastDetail.AudioChooseButton1Text;
            AudioChooseButton2Text = timedbroadcastDetail.AudioChooseButton2Text;
            AudioChooseButton3Text = timedbroadcastDetail.AudioChooseButton3Text;
            AudioChooseButton4Text = timedbroadcastDetail.AudioChooseButton4Text;
            AudioChooseButton5Text = timedbroadcastDetail.AudioChooseButton5Text;
            AddPlayTimeBtn = timedbroadcastDetail.AddPlayTimeBtn;
            AddAudioBtn = timedbroadcastDetail.AddAudioBtn;
            AddAudioBtn.Visibility = System.Windows.Visibility.Visible;
            AddPlayTimeBtn.Visibility = System.Windows.Visibility.Visible;
            #endregion
            //命令
            #region 命令
            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);
            AddAudioCommand = new CommandBase(AddAudioCommand_Excute);
            ChooseDeviceCommand = new CommandBase(ChooseDeviceCommand_Excute);
            AddPlayTimeCommand = new CommandBase(AddPlayTimeCommand_Excute);
            TimeChooseDelButton1ImgCommand = new CommandBase(TimeChooseDelButton1ImgCommand_Excute);
            AudioChooseDelButton1ImgCommand = new CommandBase(AudioChooseDelButton1ImgCommand_Excute);
            #endregion
            // The detail constructor keeps the default title text instead.
            TitleStr = "新建定时播报";
        }

        /// <summary>
        /// Loads an existing broadcast: media become AudioModel entries keyed by their sequence,
        /// play times become "start→end" strings, and the device list is reduced to a count
        /// message.
        /// </summary>
        private void InitSomeControl(S_GetBcFixedDetail bcFixedDetail)
        {
            // Only the device collection is cleared; audio entries are appended to
            // ChooseAudioModelList as it stands.
            ChooseCameraModelList.Clear();

            // Copies only id, MediaId and DisplayName from each media item, which is what the
            // audio slots display.
            foreach (var item in bcFixedDetail.data?.bcFixed?.mediaList)
            {
                AudioModel model = new AudioModel();
                model.id = item.sequence.ToString();
                model.MediaId = item.mediaId.ToString();
                model.DisplayName = item.fileName;
                model.IsCheckBoxEnable = true;
                model.IsEnableCameraImg = false;
                ChooseAudioModelList.Add(model);
            }
            // A range with startTime 08:00 and endTime 08:30 is stored as "08:00→08:30", the same
            // form DetermineCommand_Excute splits apart.
            m_chooseTimeList = bcFixedDetail.data?.bcFixed?.bcTimeList?.Select(t=>string.Format("{0}→{1}", t.startTime, t.endTime)).ToList();
            // If deviceList is null, the count concatenates as an empty string.
            SelectDeviceCount = "已选择 " + bcFixedDetail.data?.bcFixed?.deviceList?.Count + " 台设备";
            // isAdd false keeps the add buttons hidden even with fewer than five entries.
            ShowSelectDateTime(false);
            ShowSelectAudio(false);
            
            // These go through the setters, so the _last values become the initial today's-date
            // values.
            StartTime = bcFixedDetail.data?.bcFixed?.startDate;
            EndTime = bcFixedDetail.data?.bcFixed?.endDate;
            // playType 1 means one-time play; any other value, including a missing one, selects
            // looping play.
            IsPlayOneTimes = bcFixedDetail.data?.bcFixed?.playType == 1;
            IsPlayMulTimes = !IsPlayOneTimes;
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// Subscribes to the three dialog-result events and the add-broadcast reply. These
        /// callbacks run only between this command and ClosingCommand_Excute, which removes the
        /// same four handlers.
        /// </summary>
        private void LoadCommand_Excute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyAddTimedBroadCastPlayTime, CallBackAddTimedBroadCastPlayTime);
            EventMgr.AddListener(EventId.NotifyAddTimedBroadCastDevice, CallBackAddTimedBroadCastDevice);
            EventMgr.AddListener(EventId.NotifyAddTimedBroadCastAudio, CallBackAddTimedBroadCastAudio);
            EventMgr.AddListener(S_AddFixedBc._ID, CallBackAddBcInfo);
        }

        /// <summary>
        /// Must mirror LoadCommand_Excute exactly, so that no handler stays registered after the
        /// window closes.
        /// </summary>
        private void ClosingCommand_Excute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyAddTimedBroadCastPlayTime, CallBackAddTimedBroadCastPlayTime);
            EventMgr.RemoveListener(EventId.NotifyAddTimedBroadCastDevice, CallBackAddTimedBroadCastDevice);
            EventMgr.RemoveListener(EventId.NotifyAddTimedBroadCastAudio, CallBackAddTimedBroadCastAudio);
            EventMgr.RemoveListener(S_AddFixedBc._ID, CallBackAddBcInfo);
        }

        /// <summary>
        /// Posts a new fixed broadcast. After the usage log and DataCheck, each selection becomes
        /// its request model and is serialised to JSON, and the form goes out through
        /// HttpMgr.SendPost. The reply arrives later as the S_AddFixedBc._ID event, handled by
        /// CallBackAddBcInfo.
        /// </summary>
        private void DetermineCommand_Excute(object obj)
        {
            // Logged on every press, before validation.
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_scheduleList_newScheduleBC_summit");
            if (!DataCheck())
            {
                return;
            }
            List<BcInfoMedia> mediaList = new List<BcInfoMedia>();
            List<BcInfoDeviceInfo> deviceList = new List<BcInfoDeviceInfo>();
            List<BcInfoTime> timeList = new List<BcInfoTime>();


            string params_mediaList, params_deviceList, params_bcTimeList, params_playType;
            {
                // sequence is the position in ChooseAudioModelList, not the stored id, so play
                // order follows list order: three files get 0, 1 and 2.
                int i = 0;
                foreach (var item in ChooseAudioModelList)
                {
                    var model = new BcInfoMedia();
                    // A null MediaId becomes 0, and a non-numeric one makes Convert.ToInt64 throw
                    // a FormatException.
                    model.mediaId = Convert.ToInt64(item.MediaId);
                    model.sequence = i;
                    model.playDuration = item.PlayDuration;
                    model.fileName = item.DisplayName;
                    model.fileSize = item.FileSize.ToString();
                    i++;
                    mediaList.Add(model);
                }
                params_mediaList = JsonConvert.SerializeObject(mediaList);
            }

            // Each device posts its id as deviceCode and its DisplayName as deviceName.
            foreach (var item in this.ChooseCameraModelList)
            {
                var model = new BcInfoDeviceInfo();
                model.deviceCode = item.id;
                model.deviceName = item.DisplayName;
                deviceList.Add(model);
            }
            params_deviceList = JsonConvert.SerializeObject(deviceList);

            foreach (string item in m_chooseTimeList)
            {
                var model = new BcInfoTime();
                // Splits "08:00→08:30" into startTime 08:00 and endTime 08:30; an entry without
                // the arrow has no second part, so times[1] throws.
                string[] times = item.Split('→');
                model.startTime = times[0];
                model.endTime = times[1];
                timeList.Add(model);
            }
            params_bcTimeList = JsonConvert.SerializeObject(timeList);

            // "1" means one-time play and "2" means looping, matching the playType that
            // InitSomeControl reads.
            params_playType = IsPlayOneTimes ? "1":"2";

            // Every form value is a string; the three lists go as JSON text inside the form.
            var param = new Dictionary<string, string>();
            param.Add("bcName", BroadCastTitle);
            param.Add("mediaList", params_mediaList);
            param.Add("deviceList", params_deviceList);
            param.Add("startDate", StartTime);
            param.Add("endDate", EndTime);
            param.Add("playType", params_playType);
            param.Add("bcTimeList", params_bcTimeList);
            // Nothing is returned here; CallBackAddBcInfo handles the reply.
            HttpMgr.SendPost(S_AddFixedBc._ID, S_AddFixedBc._URL, param);
        }

        /// <summary>
        /// Gathers every problem into one message instead of stopping at the first, shows it once,
        /// and returns false if anything was found. The title is trimmed in place first, so a title
        /// of only spaces counts as empty and the posted name has no surrounding spaces.
        /// </summary>
        private bool DataCheck()
        {
            string problems = string.Empty;
            BroadCastTitle = BroadCastTitle.Trim();
            if (string.IsNullOrEmpty(BroadCastTitle))
            {
                problems += "播报名称为空；";
            }
            if (ChooseAudioModelList == null || ChooseAudioModelList.Count < 1)
            {
                problems += "没有选择音频文件；";
            }
            if (ChooseCameraModelList == null || ChooseCameraModelList.Count < 1)
            {
                problems += "没有选择设备；";
            }
            if (m_chooseTimeList == null || m_chooseTimeList.Count < 1)
            {
                problems += "没有选择时间段；";
            }
            // Runs on the trimmed title; its message comes after any missing-selection messages.
            if (DeviceTreeFunction.IsContainsWrongWord(BroadCastTitle))
            {
                problems += "播报标题不能包含特殊字符，请重新输入";
            }
            if (!string.IsNullOrEmpty(problems))
            {
                // One message box lists all problems together.
                MessageBox_Ext.Show(problems);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the dialog a new collection holding the same AudioModel references, so adding or
        /// removing entries in the dialog leaves ChooseAudioModelList unchanged. The handler for
        /// NotifyAddTimedBroadCastAudio is what replaces the list.
        /// </summary>
        private void AddAudioCommand_Excute(object obj)
        {
            ObservableCollection<AudioModel> selectionCopy = new ObservableCollection<AudioModel>();
            foreach (AudioModel item in ChooseAudioModelList)
            {
                selectionCopy.Add(item);
            }
            // The dialog is created and shown modally through the UI-invoke helper.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加音频对话框",
                () =>
                {
                    AddAudio dialog = new AddAudio(selectionCopy);
                    dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    dialog.ShowDialog();
                });
        }

        /// <summary>
        /// Same copy-then-dialog pattern as AddAudioCommand_Excute; CallBackAddTimedBroadCastDevice
        /// replaces the device collection.
        /// </summary>
        private void ChooseDeviceCommand_Excute(object obj)
        {
            ObservableCollection<CameraItemVM> selectionCopy = new ObservableCollection<CameraItemVM>();
            foreach (var item in ChooseCameraModelList)
            {
                selectionCopy.Add(item); 
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("选择设备对话框",
                () =>
                {
                    AddBroadcastDevice dialog = new AddBroadcastDevice(selectionCopy);
                    dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    dialog.ShowDialog();
                });
        }

        /// <summary>
        /// Serves the delete icon of all five time slots: the Border passed as the parameter names
        /// the slot, and slot n removes list index n-1. The later entries then shift down and the
        /// slots are redrawn. With three ranges, deleting slot 2 leaves the old third range shown
        /// in slot 2.
        /// </summary>
        private void TimeChooseDelButton1ImgCommand_Excute(object obj)
        {
            // An unrecognised name removes nothing but still redraws.
            string btnName = (obj as Border).Name;
            if (btnName == "TimeChooseBtn1")
            {
                m_chooseTimeList.RemoveAt(0);
            }
            else if (btnName == "TimeChooseBtn2")
            {
                m_chooseTimeList.RemoveAt(1);
            }
            else if (btnName == "TimeChooseBtn3")
            {
                m_chooseTimeList.RemoveAt(2);
            }
            else if (btnName == "TimeChooseBtn4")
            {
                m_chooseTimeList.RemoveAt(3);
            }
            else if (btnName == "TimeChooseBtn5")
            {
                m_chooseTimeList.RemoveAt(4);
            }

            // Redraws with isAdd true, so the add button comes back once fewer than five ranges
            // remain.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("选择时间对话框",
                () =>
                {
                    ShowSelectDateTime();
                });
        }

        /// <summary>
        /// Same slot-to-index rule as the time delete handler, applied to ChooseAudioModelList;
        /// slot n removes index n-1.
        /// </summary>
        private void AudioChooseDelButton1ImgCommand_Excute(object obj)
        {
            string btnName = (obj as Border).Name;
            if (btnName == "AudioChooseBtn1")
            {
                ChooseAudioModelList.RemoveAt(0);
            }
            else if (btnName == "AudioChooseBtn2")
            {
                ChooseAudioModelList.RemoveAt(1);
            }
            else if (btnName == "AudioChooseBtn3")
            {
                ChooseAudioModelList.RemoveAt(2);
            }
            else if (btnName == "AudioChooseBtn4")
            {
                ChooseAudioModelList.RemoveAt(3);
            }
            else if (btnName == "AudioChooseBtn5")
            {
                ChooseAudioModelList.RemoveAt(4);
            }

            // Redraws with isAdd true, so the add-audio button comes back once fewer than five
            // files remain.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加音频对话框",
                () =>
                {
                    ShowSelectAudio();
                });
        }

        /// <summary>
        /// Unlike the audio and device dialogs, the time dialog gets m_chooseTimeList itself, not a
        /// copy.
        /// </summary>
        private void AddPlayTimeCommand_Excute(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("选择时间对话框",
                () =>
                {
                    AddBroadcastPlayTime chooseTime = new AddBroadcastPlayTime(m_chooseTimeList);
                    chooseTime.ShowDialog();
                });
        }

        /// <summary>日期选择控件对话框改变回调</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps StartTime no later than EndTime. A pick that would cross the other date is
            // rejected with a message, and the property is set back to the value its setter last
            // recorded. An accepted pick is stored as yyyy-MM-dd. Any picker not named dpStartTime
            // is treated as the end picker, and a cleared picker (null date) changes nothing.
            if (sender != null)
            {
                DatePicker datePicker = (DatePicker)sender;
                if (datePicker.SelectedDate == null)
                {
                    return;
                }
                if (datePicker.Name == "dpStartTime")
                {
                    // Convert.ToDateTime parses the stored yyyy-MM-dd string; a start equal to the
                    // end is allowed.
                    if (datePicker.SelectedDate > Convert.ToDateTime(this.EndTime))
                    {
                        MessageBox_Ext.Show("开始日期大于结束日期");
                        // The setter records the current value before storing this one, so
                        // afterwards the recorded last value is what was current before the
                        // revert.
                        StartTime = _lastQuaryStartTime;
                        return;
                    }
                    StartTime = Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd");
                }
                else
                {
                    // The end picker shows the same message text, since the conflict is the same.
                    if (datePicker.SelectedDate < Convert.ToDateTime(this.StartTime))
                    {
                        MessageBox_Ext.Show("开始日期大于结束日期");
                        EndTime = _lastQuaryEndTime;
                        return;
                    }
                    EndTime = Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd");
                }
            }
        }


        /// <summary>添加播报时间回调</summary>
        /// <param name="obj"></param>
        private void CallBackAddTimedBroadCastPlayTime(object obj)
        {
            // The whole list is replaced by the event payload, and the slots are then redrawn
            // through the UI-invoke helper.
            m_chooseTimeList = obj as List<string>;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("控制时间显示控件",
                () =>
                {
                    ShowSelectDateTime();
                });
        }

        /// <summary>选择播报设备回调</summary>
        /// <param name="obj"></param>
        private void CallBackAddTimedBroadCastDevice(object obj)
        {
            // Copies the payload into a fresh collection, so later changes to the sender's
            // collection do not alter the chosen devices; the items themselves are shared.
            ObservableCollection<CameraItemVM> mylist = obj as ObservableCollection<CameraItemVM>;
            ObservableCollection<CameraItemVM> list = new ObservableCollection<CameraItemVM>();

            foreach (CameraItemVM item in mylist)
            {
                list.Add(item);
            }
            ChooseCameraModelList = list;
            // The button text and count message follow the size: for 2 devices they are "重新选择" and
            // "已选择 2 台设备"; for none, the original label and an empty message.
            if (mylist.Count > 0)
            {
                ChooseDeviceBtn.Content = "重新选择";
                SelectDeviceCount = "已选择 " + mylist.Count + " 台设备";
            }
            else
            {
                ChooseDeviceBtn.Content = "添加播报设备";
                SelectDeviceCount = "";
            }
        }

        /// <summary>选择播报音频文件回调</summary>
        /// <param name="obj"></param>
        private void CallBackAddTimedBroadCastAudio(object obj)
        {
            // Unlike the device callback, each AudioModel is rebuilt field by field, so the stored
            // entries are separate objects from the dialog's.
            ObservableCollection<AudioModel> mylist = obj as ObservableCollection<AudioModel>;
            ObservableCollection<AudioModel> list = new ObservableCollection<AudioModel>();

            foreach (AudioModel item in mylist)
            {
                AudioModel model = new AudioModel();
                model.id = item.id;
                model.MediaId = item.MediaId;
                model.PlayDuration = item.PlayDuration;
                model.FileSize = item.FileSize;
                model.DisplayName = item.DisplayName;
                model.IsEnableCameraImg = item.IsEnableCameraImg;
                model.IsCheckBoxEnable = item.IsCheckBoxEnable;
                model.TreeNodeType = item.TreeNodeType;
                list.Add(model);
            }
            // Replaced through the setter, which raises no change notification; the redraw that
            // follows updates the visible slots.
            ChooseAudioModelList = list;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("控制音频文件显示控件",
                () =>
                {
                    ShowSelectAudio();
                });
        }

        #endregion

        #region 界面元素显示/隐藏
        /// <summary>选择日期时间按钮/界面控制</summary>
        private void ShowSelectDateTime(bool isAdd = true)
        {
            //添加时间控制
            if (this.AddPlayTimeBtn.Visibility != System.Windows.Visibility.Visible && this.m_chooseTimeList.Count < 5 && isAdd)
            {
                // Shows the add button again only when isAdd is true and fewer than five ranges
                // exist; InitSomeControl passes false.
                this.AddPlayTimeBtn.Visibility = System.Windows.Visibility.Visible;
            }

            // All five slots are hidden, then the first Count are shown with their texts, so a
            // shorter list never leaves old slots visible. The add button moves to the next free
            // cell of a three-column grid: counts 0, 1 and 2 put it at row 0, columns 0 to 2;
            // counts 3 and 4 put it at row 1, columns 0 and 1.
            TimeChooseBtn1.Visibility = System.Windows.Visibility.Hidden;
            TimeChooseBtn2.Visibility = System.Windows.Visibility.Hidden;
            TimeChooseBtn3.Visibility = System.Windows.Visibility.Hidden;
            TimeChooseBtn4.Visibility = System.Windows.Visibility.Hidden;
            TimeChooseBtn5.Visibility = System.Windows.Visibility.Hidden;
            switch (m_chooseTimeList.Count)
            {
                case 0:
                    TimeAddButtonRowIndex = 0;
                    TimeAddButtonColumnIndex = 0;
                    break;
                case 1:
                    TimeChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton1Text.Text = this.m_chooseTimeList[0];

                    TimeAddButtonRowIndex = 0;
                    TimeAddButtonColumnIndex = 1;
                    break;
                case 2:
                    TimeChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton1Text.Text = this.m_chooseTimeList[0];
                    TimeChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton2Text.Text = this.m_chooseTimeList[1];

                    TimeAddButtonRowIndex = 0;
                    TimeAddButtonColumnIndex = 2;
                    break;
                case 3:
                    TimeChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton1Text.Text = this.m_chooseTimeList[0];
                    TimeChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton2Text.Text = this.m_chooseTimeList[1];
                    TimeChooseBtn3.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton3Text.Text = this.m_chooseTimeList[2];

                    TimeAddButtonRowIndex = 1;
                    TimeAddButtonColumnIndex = 0;
                    break;
                case 4:
                    TimeChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton1Text.Text = this.m_chooseTimeList[0];
                    TimeChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton2Text.Text = this.m_chooseTimeList[1];
                    TimeChooseBtn3.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton3Text.Text = this.m_chooseTimeList[2];
                    TimeChooseBtn4.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton4Text.Text = this.m_chooseTimeList[3];

                    TimeAddButtonRowIndex = 1;
                    TimeAddButtonColumnIndex = 1;
                    break;
                case 5:
                    TimeChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton1Text.Text = this.m_chooseTimeList[0];
                    TimeChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton2Text.Text = this.m_chooseTimeList[1];
                    TimeChooseBtn3.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton3Text.Text = this.m_chooseTimeList[2];
                    TimeChooseBtn4.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton4Text.Text = this.m_chooseTimeList[3];
                    TimeChooseBtn5.Visibility = System.Windows.Visibility.Visible;
                    TimeChooseButton5Text.Text = this.m_chooseTimeList[4];
                    // With five ranges the add button is hidden and its grid position is left
                    // unchanged.
                    this.AddPlayTimeBtn.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // More than five entries leaves every slot hidden and the add button as it was.
                default:
                    break;
            }
        }

        /// <summary>选择音频按钮/界面控制</summary>
        private void ShowSelectAudio(bool isAdd = true)
        {
            // Same rule as ShowSelectDateTime: the add button comes back only when isAdd is true
            // and there are fewer than five files.
            if (this.AddAudioBtn.Visibility != System.Windows.Visibility.Visible && this.ChooseAudioModelList.Count < 5 && isAdd)
            {
                this.AddAudioBtn.Visibility = System.Windows.Visibility.Visible;
            }
            // Same hide-then-show layout as ShowSelectDateTime, showing each file's DisplayName;
            // counts 3 and 4 put the add button on row 1.
            AudioChooseBtn1.Visibility = System.Windows.Visibility.Hidden;
            AudioChooseBtn2.Visibility = System.Windows.Visibility.Hidden;
            AudioChooseBtn3.Visibility = System.Windows.Visibility.Hidden;
            AudioChooseBtn4.Visibility = System.Windows.Visibility.Hidden;
            AudioChooseBtn5.Visibility = System.Windows.Visibility.Hidden;
            switch (this.ChooseAudioModelList.Count)
            {
                case 0:
                    AudioAddButtonRowIndex = 0;
                    AudioAddButtonColumnIndex = 0;
                    break;
                case 1:
                    AudioChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton1Text.Text = this.ChooseAudioModelList[0].DisplayName;

                    AudioAddButtonRowIndex = 0;
                    AudioAddButtonColumnIndex = 1;
                    break;
                case 2:
                    AudioChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton1Text.Text = this.ChooseAudioModelList[0].DisplayName;
                    AudioChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton2Text.Text = this.ChooseAudioModelList[1].DisplayName;

                    AudioAddButtonRowIndex = 0;
                    AudioAddButtonColumnIndex = 2;
                    break;
                case 3:
                    AudioChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton1Text.Text = this.ChooseAudioModelList[0].DisplayName;
                    AudioChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton2Text.Text = this.ChooseAudioModelList[1].DisplayName;
                    AudioChooseBtn3.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton3Text.Text = this.ChooseAudioModelList[2].DisplayName;

                    AudioAddButtonRowIndex = 1;
                    AudioAddButtonColumnIndex = 0;
                    break;
                case 4:
                    AudioChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton1Text.Text = this.ChooseAudioModelList[0].DisplayName;
                    AudioChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton2Text.Text = this.ChooseAudioModelList[1].DisplayName;
                    AudioChooseBtn3.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton3Text.Text = this.ChooseAudioModelList[2].DisplayName;
                    AudioChooseBtn4.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton4Text.Text = this.ChooseAudioModelList[3].DisplayName;

                    AudioAddButtonRowIndex = 1;
                    AudioAddButtonColumnIndex = 1;
                    break;
                case 5:
                    AudioChooseBtn1.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton1Text.Text = this.ChooseAudioModelList[0].DisplayName;
                    AudioChooseBtn2.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton2Text.Text = this.ChooseAudioModelList[1].DisplayName;
                    AudioChooseBtn3.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton3Text.Text = this.ChooseAudioModelList[2].DisplayName;
                    AudioChooseBtn4.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton4Text.Text = this.ChooseAudioModelList[3].DisplayName;
                    AudioChooseBtn5.Visibility = System.Windows.Visibility.Visible;
                    AudioChooseButton5Text.Text = this.ChooseAudioModelList[4].DisplayName;
                    // Five files fill every slot, so the add button is hidden and its grid
                    // position is left unchanged.
                    this.AddAudioBtn.Visibility = System.Windows.Visibility.Hidden;
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>添加定时播报回调</summary>
        /// <param name="pArg"></param>
        private void CallBackAddBcInfo(object pArg)
        {
            // A null payload is ignored.
            if (pArg == null)
            {
                return;
            }

            // This is the reply to the post sent by DetermineCommand_Excute.
            var dataModel = pArg as S_AddFixedBc;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("新建定时播报回调",
                () =>
                {
                    // Code 0 means success. Code -1 shows the server's msg text directly, any
                    // other code goes to NetDataCommon.ShowNetMsg, and in both failure cases the
                    // window stays open.
                    if (dataModel.code != 0)
                    {
                        if (dataModel.code == -1)
                        {
                            MessageBox_Ext.Show(dataModel.msg);
                            return;
                        }
                        NetDataCommon.ShowNetMsg(pArg);
                        return;
                    }

                    // On success, NotifyRefreshCloudRadioBcInfoList is raised before the window
                    // closes with DialogResult true.
                    EventMgr.TriggerEvent(EventId.NotifyRefreshCloudRadioBcInfoList);

                    this.timedbroadcastDetail.DialogResult = true;
                    this.timedbroadcastDetail.Close();
                });
        }
    }
}
