/*
 * Runs a WPF download window in two modes: a cloud mode that lists one device's server recordings
 * for a day, paged from SumFileModelList into the visible list, and a download-center mode that
 * lists files found on disk. A download puts a row id on a static waiting list. The GotoDownload
 * worker moves ids into the static in-progress list while that list holds fewer than
 * needDownloadCount entries, requests a URL, and starts a DownLoadMgr transfer into a '.temp'
 * file. On completion the temp file is copied to '.ps', and bwTalk_DoWork converts it to '.mp4'
 * and raises the event that marks the row viewable. The three queues are shared by every instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using IModelDataHandle.ResponseModel;
using DrareTra.Net;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.DownLoad;
using System.Net;
using CyveNo.SaveData;
using CyveNo.Sdk;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.CloudVideoPlay.Strategy;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Windows.Media.Animation;


namespace CyveNo.ViewModels
{
    #region 类

    /// <summary>
    /// FileDownLoadMgrVM
    /// </summary>
    public class FileDownLoadMgrVM : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// 总页数
        /// </summary>
        private int m_TotalPage = 0;

        /// <summary>
        /// 下载完成委托
        /// </summary>
        public delegate void DownLoadCompleteDelegate(object obj);

        /// <summary>
        /// 下载完成回调
        /// </summary>
        public static DownLoadCompleteDelegate downLoadCompleteDelegate;

        /// <summary>
        /// 同时下载的最大数量
        /// </summary>
        public static int needDownloadCount = 3;

        /// <summary>
        /// 等待下载的云存文件列表
        /// </summary>
        private static List<string> m_QueChooseFileList = new List<string>();

        /// <summary>
        /// 文件总数
        /// </summary>
        private int SumFileModelCount;

        /// <summary>
        /// 已添加的文件数
        /// </summary>
        private int m_FileModelCount = 0;

        /// <summary>
        /// 下载中云存文件列表
        /// </summary>
        private static List<DownLoadingFileModel> m_QueDowningFileList = new List<DownLoadingFileModel>();

        /// <summary>
        /// 已完成的文件列表
        /// </summary>
        private static Queue<FileDownLoadMgrVMModel> m_QueCompletedFileList = new Queue<FileDownLoadMgrVMModel>();

        /// <summary>
        /// 当前转码状态
        /// </summary>
        private static bool m_IsTranCodeCompleted = false;

        /// <summary>
        /// 当前界面窗口
        /// </summary>
        private string m_CurrentWindow = "";

        /// <summary>
        /// 下载任务后台线程
        /// </summary>
        private BackgroundWorker _bwDownLoadTalk = new BackgroundWorker();

        /// <summary>
        /// 转码后台线程
        /// </summary>
        private BackgroundWorker _bwTalk = new BackgroundWorker();

        /// <summary>
        /// 默认设置为20行显示
        /// </summary>
        private int m_PageSize = 20;

        /// <summary>
        /// mFilePathList
        /// </summary>
        private List<string> mFilePathList = new List<string>();

        /// <summary>
        /// 源文件后缀
        /// </summary>
        private string mFileExten = ".ps";

        /// <summary>
        /// 目标后缀文件
        /// </summary>
        private string mTargetFileExten = ".mp4";

        /// <summary>
        /// 全部文件列表
        /// </summary>
        private List<FileDownLoadMgrVMModel> SumFileModelList = new List<FileDownLoadMgrVMModel>();

        /// <summary>
        /// 当前文件夹路径
        /// </summary>
        private string CurrentFileDirPath = string.Empty;

        /// <summary>
        /// 云存列表
        /// </summary>
        private ObservableCollection<FileDownLoadMgrVMModel> _fileDownLoadMgrVMModelList = new ObservableCollection<FileDownLoadMgrVMModel>();

        #endregion 字段

        #region 属性, 索引器

        /// <summary>
        /// 列表是否全选
        /// </summary>
        private bool _isSelectAll;

        /// <summary>
        /// IsSelectAll
        /// </summary>
        public bool IsSelectAll
        {
            // Tracks whether every visible row is checked. SelectAll_MouseLeftButtonUp_Excute
            // reads it to choose between checking all rows and clearing all rows.
            get { return _isSelectAll; }
            set
            {
                _isSelectAll = value;
                this.OnPropertyChanged(() => this.IsSelectAll);
            }
        }

        /// <summary>
        /// 是否设置批量功能可用
        /// </summary>
        private bool _isBatchEnable;

        /// <summary>
        /// IsBatchEnable
        /// </summary>
        public bool IsBatchEnable
        {
            // Set together with the header button flags, and true when the partial or the all
            // button is shown, so batch actions follow the visible check state.
            get { return _isBatchEnable; }
            set
            {
                _isBatchEnable = value;
                this.OnPropertyChanged(() => this.IsBatchEnable);
            }
        }

        /// <summary>
        /// 是否显示等待图标
        /// </summary>
        private bool _isShownWaitingGif;

        /// <summary>
        /// 显示加载动画
        /// </summary>
        public bool IsShownWaitingGif
        {
            // Besides driving the loading animation, this flag gates work. Single download, batch
            // download, batch cancel and progress updates all return early while it is true.
            // GetFileUrlById and BindPageData raise it, and CallBackGetFileUrlById,
            // CompletedCallBackToDownLoad and the page build lower it.
            get { return _isShownWaitingGif; }
            set
            {
                _isShownWaitingGif = value;
                this.OnPropertyChanged(() => this.IsShownWaitingGif);
            }
        }

        /// <summary>
        /// 云存模块
        /// </summary>
        public ObservableCollection<FileDownLoadMgrVMModel> FileDownLoadMgrVMModelList
        {
            // In cloud mode this holds only the current page's rows. In download-center mode it
            // holds every row. The full set always lives in SumFileModelList.
            get { return _fileDownLoadMgrVMModelList; }
            set
            {
                _fileDownLoadMgrVMModelList = value;
                this.OnPropertyChanged(() => this.FileDownLoadMgrVMModelList);
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        private int currentPage;

        /// <summary>
        /// CurrentPage
        /// </summary>
        public int CurrentPage
        {
            // 1-based page number. NextPage and PrePage change it after scheduling the page build,
            // and EnterPress reads it as the target page.
            get { return currentPage; }
            set
            {
                currentPage = value;
                this.OnPropertyChanged(() => this.CurrentPage);
            }
        }

        /// <summary>
        /// 总页数显示
        /// </summary>
        private string _totalPageText;

        /// <summary>
        /// TotalPageText
        /// </summary>
        public string TotalPageText
        {
            get { return _totalPageText; }
            set
            {
                _totalPageText = value;
                this.OnPropertyChanged(() => this.TotalPageText);
            }
        }

        /// <summary>
        /// 是否显示提示
        /// </summary>
        private bool _isShownTips;

        /// <summary>
        /// IsShownTips
        /// </summary>
        public bool IsShownTips
        {
            get { return _isShownTips; }
            set
            {
                _isShownTips = value;
                this.OnPropertyChanged(() => this.IsShownTips);
            }
        }

        /// <summary>
        /// 提示文本内容
        /// </summary>
        private string _tipsText;

        /// <summary>
        /// TipsText
        /// </summary>
        public string TipsText
        {
            get { return _tipsText; }
            set
            {
                _tipsText = value;
                this.OnPropertyChanged(() => this.TipsText);
            }
        }

        /// <summary>
        /// 全勾取消按钮是否显示
        /// </summary>
        private bool _isShowSelectCancelbtn;

        /// <summary>
        /// IsShowSelectCancelbtn
        /// </summary>
        public bool IsShowSelectCancelbtn
        {
            get { return _isShowSelectCancelbtn; }
            set
            {
                _isShowSelectCancelbtn = value;
                this.OnPropertyChanged(() => this.IsShowSelectCancelbtn);
            }
        }

        /// <summary>
        /// 是否显示全勾按钮
        /// </summary>
        private bool _isShowSelectOkbtn;

        /// <summary>
        /// IsShowSelectOkbtn
        /// </summary>
        public bool IsShowSelectOkbtn
        {
            get { return _isShowSelectOkbtn; }
            set
            {
                _isShowSelectOkbtn = value;
                this.OnPropertyChanged(() => this.IsShowSelectOkbtn);
            }
        }

        /// <summary>
        /// 是否显示半勾按钮
        /// </summary>
        private bool _isShowSelectNotAllbtn;

        /// <summary>
        /// IsShowSelectNotAllbtn
        /// </summary>
        public bool IsShowSelectNotAllbtn
        {
            get { return _isShowSelectNotAllbtn; }
            set
            {
                _isShowSelectNotAllbtn = value;
                this.OnPropertyChanged(() => this.IsShowSelectNotAllbtn);
            }
        }

        #endregion 属性, 索引器

        #region 命令

        #region 命令

        /// <summary>
        /// TwentyCmd
        /// </summary>
        public CommandBase TwentyCmd { get; set; }

        /// <summary>
        /// FiftyCmd
        /// </summary>
        public CommandBase FiftyCmd { get; set; }

        /// <summary>
        /// OneHundredCmd
        /// </summary>
        public CommandBase OneHundredCmd { get; set; }

        /// <summary>
        /// 窗口加载
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 按钮点击命令
        /// </summary>
        public CommandBase DownLoad_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// 下载点击Enter事件
        /// </summary>
        public CommandBase DownLoad_MouseEnterCommand { get; set; }

        /// <summary>
        /// 下载点击Leave事件
        /// </summary>
        public CommandBase DownLoad_MouseLeaveCommand { get; set; }

        /// <summary>
        /// 查看文件
        /// </summary>
        public CommandBase btnView_ClickCommand { get; set; }

        /// <summary>
        /// 操作项移入
        /// </summary>
        public CommandBase Operate_MouseEnterCommand { get; set; }

        /// <summary>
        /// 操作项移出
        /// </summary>
        public CommandBase Operate_MouseLeaveCommand { get; set; }

        /// <summary>
        /// 全选
        /// </summary>
        public CommandBase SelectAll_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// 批量下载
        /// </summary>
        public CommandBase DownLoadBatch_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// 批量取消
        /// </summary>
        public CommandBase CancelBatch_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// FileDirBatch_MouseLeftButtonUpCommand
        /// </summary>
        public CommandBase FileDirBatch_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// 前一页
        /// </summary>
        public CommandBase PrePage_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPage_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// 回车跳转页码
        /// </summary>
        public CommandBase EnterCommand { get; set; }

        /// <summary>
        /// 每一项选中，前提是整列被选中
        /// </summary>
        public CommandBase SelectItem_MouseLeftButtonUpCommand { get; set; }

        #endregion 命令

        /// <summary>
        /// 加载通知
        /// </summary>
        public FileDownLoadMgrVM()
        {
            // Both workers support cancellation and are started on demand rather than here.
            // _bwDownLoadTalk runs GotoDownload once something is queued for download, and _bwTalk
            // runs bwTalk_DoWork once a finished file is queued for conversion. Only
            // CallBackNotifyCloudDownLoadToCancel cancels the download worker.
            this._bwTalk.WorkerReportsProgress = true;
            this._bwTalk.WorkerSupportsCancellation = true;
            this._bwTalk.DoWork += new DoWorkEventHandler(this.bwTalk_DoWork);
            this._bwDownLoadTalk.WorkerReportsProgress = true;
            this._bwDownLoadTalk.WorkerSupportsCancellation = true;
            this._bwDownLoadTalk.DoWork += new DoWorkEventHandler(this.GotoDownload);

            // The three page-size commands share one body and differ only in the size (20, 50 or
            // 100) written to m_PageSize before the page count is recomputed.
            TwentyCmd = new CommandBase(PageSize20ChangeExcute);
            FiftyCmd = new CommandBase(PageSize50ChangeExcute);
            OneHundredCmd = new CommandBase(PageSize100ChangeExcute);
            this.Window_LoadedCommand = new CommandBase(this.Window_Load);
            this.Window_ClosingCommand = new CommandBase(this.Window_Closing);
            this.DownLoad_MouseLeftButtonUpCommand = new CommandBase(this.DownLoad_MouseLeftButtonUp_Excute);

            this.DownLoadBatch_MouseLeftButtonUpCommand = new CommandBase(this.DownLoadBatch_MouseLeftButtonUp_Excute);
            this.CancelBatch_MouseLeftButtonUpCommand = new CommandBase(this.CancelBatch_MouseLeftButtonUp_Excute);
            this.FileDirBatch_MouseLeftButtonUpCommand = new CommandBase(this.FileDirBatch_MouseLeftButtonUp_Excute);

            this.DownLoad_MouseEnterCommand = new CommandBase(this.DownLoad_MouseEnter_Excute);
            this.DownLoad_MouseLeaveCommand = new CommandBase(this.DownLoad_MouseLeave_Excute);

            this.NextPage_MouseLeftButtonUpCommand = new CommandBase(this.NextPage_MouseLeftButtonUp_Excute);
            this.PrePage_MouseLeftButtonUpCommand = new CommandBase(this.PrePage_MouseLeftButtonUp_Excute);

            this.EnterCommand = new CommandBase(this.EnterPress);

            this.SelectItem_MouseLeftButtonUpCommand = new CommandBase(this.SelectItem_MouseLeftButtonUp_Excute);
            this.SelectAll_MouseLeftButtonUpCommand = new CommandBase(this.SelectAll_MouseLeftButtonUp_Excute);
            this.btnView_ClickCommand = new CommandBase(this.btnView_Click);
            this.Operate_MouseEnterCommand = new CommandBase(this.Operate_MouseEnter);
            this.Operate_MouseLeaveCommand = new CommandBase(this.Operate_MouseLeave);

            //绑定服务器获取下载地址
            EventMgr.ClearListener(S_GetFileUrlById._ID + "Download");
            // The URL-response, completed, file-completed and cancel listeners are cleared before
            // they are added, so a newly built instance takes these ids over from any earlier one.
            // The states-changed and exception listeners are added without clearing, and these two
            // are the ones Window_Closing removes again. The "Download" suffix must match the id
            // that GetFileUrlById sends with its request.
            EventMgr.AddListener(S_GetFileUrlById._ID + "Download", CallBackGetFileUrlById);
            EventMgr.AddListener(EventId.NotifyDownLoadStatesChanged, CallBackDownLoadStatesChanged);
            EventMgr.AddListener(EventId.NotifyDownLoadCompletedException, CallBackDownLoadCompletedException);
            EventMgr.ClearListener(EventId.NotifyDownLoadCompleted);
            EventMgr.AddListener(EventId.NotifyDownLoadCompleted, CallBackDownLoadCompleted);
            EventMgr.ClearListener(EventId.NotifyFileDownLoadCompleted);
            EventMgr.AddListener(EventId.NotifyFileDownLoadCompleted, CallBackNotifyFileDownLoadCompleted);
            EventMgr.ClearListener(EventId.NotifyCloudDownLoadToCancel);
            EventMgr.AddListener(EventId.NotifyCloudDownLoadToCancel, CallBackNotifyCloudDownLoadToCancel);
        }

        #endregion 命令

        #region 私有方法

        /// <summary>
        /// 窗口load加载
        /// </summary>
        /// <param name="obj">界面所赋的值</param>
        private void Window_Load(object obj)
        {
            // The window passed in decides the mode: a frmCloudVideoDownLoad selects the cloud
            // list, and anything else is treated as frmFileDownLoad. CallBackDownLoadStatesChanged
            // later compares the mode string stored in m_CurrentWindow, so both literals must stay
            // in step.
            frmCloudVideoDownLoad frmCloudVideoDownLoad = obj as frmCloudVideoDownLoad;
            frmFileDownLoad frmFileDownLoad = obj as frmFileDownLoad;
            if (frmCloudVideoDownLoad != null)
            {
                this.m_CurrentWindow = "云存下载";
                frmCloudVideoDownLoad.DataContext = this;
            }
            else
            {
                this.m_CurrentWindow = "下载中心";
                frmFileDownLoad.DataContext = this;
            }

            switch (this.m_CurrentWindow)
            {
                case "云存下载"://判断当前窗口
                    // When no day has been chosen, the current local day in yyyyMMdd form is used.
                    // That value becomes one folder level of the download path built next.
                    if (RunDataMgr.CurrentCloudVideoDate == null)//如果选择下载的时间为空时
                    {
                        RunDataMgr.CurrentCloudVideoDate = DateTime.Now.ToString("yyyyMMdd");
                    }
                    // The folder layout is: download root, login mobileName, device name, day,
                    // device code. Every cloud row's FilePath is this folder plus the file name
                    // without extension.
                    this.CurrentFileDirPath = SaveSettingData.DownLoadFilePath + "\\" + RunDataMgr.login.mobileName + "\\" + RunDataMgr.CurrentDeviceName + "\\" + RunDataMgr.CurrentCloudVideoDate + "\\" + RunDataMgr.CurrentDeviceCode;//当前下载目录
                    // Paging is reset before BindListByCloud runs. If the server returns no
                    // videos, BindListByCloud leaves the lists untouched and the page text stays
                    // at zero pages.
                    this.CurrentPage = 1;
                    this.m_TotalPage = 0;
                    this.TotalPageText = "共 0 页";
                    // Each window hides one column of its own grid: index 1 in cloud mode and
                    // index 0 in download-center mode.
                    frmCloudVideoDownLoad.dgvVideoDownLoad.Columns.ElementAt(1).Visibility = Visibility.Collapsed;//隐藏第二列
                    // The number of transfers running at once is bounded separately by
                    // needDownloadCount in GotoDownload, which counts the entries of
                    // m_QueDowningFileList.
                    DownLoadMgr.setDownLoadMaxCount(10000);//设置下载最大数量
                    // BindListByCloud fills SumFileModelList synchronously. BindCloudImageData
                    // then walks those rows to fetch thumbnails, so it must run after the list is
                    // built.
                    BindListByCloud();
                    BindCloudImageData();
                    break;

                // Download-center mode reads from a folder under the user's Documents folder,
                // named after the running assembly, then DownLoad, then the login mobileName.
                // GetCurrentFile expects three folder levels below it, and AddItemByFile reads
                // them as device name, day and device code.
                case "下载中心":
                    //以用户名登录进行分类保存文件
                    this.CurrentFileDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\DownLoad\\" + RunDataMgr.login.mobileName;
                    frmFileDownLoad.dgvVideoDownLoad.Columns.ElementAt(0).Visibility = Visibility.Collapsed;//隐藏第一列
                    DownLoadMgr.setDownLoadMaxCount(10000);//设置下载最大数量
                    CallBackBindListByFile();
                    break;
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="obj">界面所赋的值</param>
        private void Window_Closing(object obj)
        {
            // Only the two listeners that the constructor registered without ClearListener are
            // removed. The others stay attached until a later instance's constructor clears them.
            EventMgr.RemoveListener(EventId.NotifyDownLoadStatesChanged, CallBackDownLoadStatesChanged);
            EventMgr.RemoveListener(EventId.NotifyDownLoadCompletedException, CallBackDownLoadCompletedException);
        }

        /// <summary>
        /// 获取当前文件列表，目前先保存有序
        /// </summary>
        /// <returns>GetCurrentFile</returns>
        private List<string> GetCurrentFile()
        {
            // Collects every file exactly three directory levels below CurrentFileDirPath and
            // ignores files at any other depth. A missing root gives an empty list. The order is
            // whatever Directory.GetDirectories and Directory.GetFiles return.
            List<string> result = new List<string>();
            if (Directory.Exists(this.CurrentFileDirPath))
            {
                string[] dirs1 = Directory.GetDirectories(this.CurrentFileDirPath);//获取当前下载目录下的文件
                if (dirs1 != null && dirs1.Length > 0)
                {
                    foreach (string path1 in dirs1)
                    {
                        string[] dirs2 = Directory.GetDirectories(path1);
                        if (dirs2 != null && dirs2.Length > 0)
                        {
                            foreach (string path2 in dirs2)
                            {
                                string[] dirs3 = Directory.GetDirectories(path2);
                                if (dirs3 != null && dirs3.Length > 0)
                                {
                                    foreach (string path3 in dirs3)
                                    {
                                        string[] files = Directory.GetFiles(path3);//得到最后目录下的文件
                                        if (files != null && files.Length > 0)
                                        {
                                            foreach (string path in files)
                                            {
                                                result.Add(path);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 绑定本地下载文件数据
        /// </summary>
        private void CallBackBindListByFile()
        {
            // The counters and both row lists are cleared first. AddItemByFile uses
            // m_FileModelCount as its index into mFilePathList and numbers rows from
            // SumFileModelList.Count, so stale values would skip paths or misnumber rows.
            this.m_FileModelCount = 0;
            this.SumFileModelCount = 0;
            this.SumFileModelList.Clear();
            this.FileDownLoadMgrVMModelList.Clear();

            this.mFilePathList = this.GetCurrentFile();
            SumFileModelCount = mFilePathList.Count;
            // Rows are added one per dispatcher pass at Background priority. Each AddItemByFile
            // call handles one path and then queues the next call, so a large folder fills in
            // gradually instead of holding the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(AddItemByFile));
        }

        #region 异步逐个添加数据

        /// <summary>
        /// 添加item的delegate委托
        /// </summary>
        private delegate void AddItemDelegate();

        /// <summary>
        /// 按条数异步执行
        /// </summary>
        private void AddItemByFile()
        {
            // Rescheduling stops once m_FileModelCount reaches the path count. The select-state
            // reset after this if runs on every pass, including the final pass that adds nothing.
            if (m_FileModelCount < mFilePathList.Count)
            {
                string filePath = mFilePathList[m_FileModelCount];

                // The parent folder is the device-code level. Its parent and grandparent supply
                // the day (DT) and the device name, which matches the folder layout that cloud
                // downloads write.
                DirectoryInfo dir = Directory.GetParent(filePath);//设备编号目录
                string extension = "";
                // The extension is taken from the last dot in the whole path. A file named
                // 'Name~ID.ps.temp' yields '.temp', and a finished 'Name.mp4' yields '.mp4'.
                if (filePath.Contains("."))
                {
                    extension = filePath.Substring(filePath.LastIndexOf('.'));//文件后缀
                }
                string fileName;
                string fileId = "";
                // An unfinished download is named FilePath + '~' + ID + '.ps.temp'. Trace for
                // 'A-B~42.ps.temp': strip the last extension to get 'A-B~42.ps', take what follows
                // '~' to get '42.ps', strip '.ps' to get the ID '42', and take what precedes '~'
                // to get the name 'A-B'. Finished files keep an empty ID.
                if (extension == ".temp")
                {
                    fileName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                    fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                    fileId = fileName.Substring(fileName.LastIndexOf('~') + 1);
                    fileId = fileId.Substring(0, fileId.LastIndexOf('.'));
                    fileName = fileName.Substring(0, fileName.LastIndexOf('~'));
                }
                else
                {
                    // For a finished file only the last extension is dropped. 'A-B.mp4' and
                    // 'A-B.ps' both give the name 'A-B', so each produces its own row with the
                    // same FilePath.
                    fileName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                    fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                }
                // The name is read as start-end, split on '-'. With fewer than two parts, both
                // times fall back to empty strings, which GetTimeFormat turns into '未知'. A name
                // with more dashes uses only its first two parts.
                string[] dates = fileName.Split('-');
                if (dates.Length < 2) dates = new string[] { "", "" };
                FileInfo file = new FileInfo(filePath);
                double size = 0.00;
                if (file.Exists)
                {
                    // Bytes are shown as MB rounded to two places: 1,572,864 bytes gives 1.5 and
                    // 5,242,880 gives 5. A file that vanished between listing and this check shows
                    // 0MB.
                    size = Math.Round(Convert.ToDouble(file.Length) / 1024.00 / 1024.00, 2);
                }
                // RowId is the 1-based position in SumFileModelList. FilePath is the device-code
                // folder plus the bare name, the same base that CheckFileExists, btnView_Click and
                // the download code extend with '.ps', '.mp4' or '~ID.ps.temp'.
                FileDownLoadMgrVMModel vm_cloudviewModel = new FileDownLoadMgrVMModel
                {
                    ID = fileId,
                    DownloadSpeed = "-",
                    DownloadTime = DateTime.Now.Ticks,
                    RowId = this.SumFileModelList.Count + 1,
                    DT = dir.Parent.Name,
                    IsItemChecked = false,
                    DeviceName = dir.Parent.Parent.Name,
                    StartTime = this.GetTimeFormat(dates[0]),
                    EndTime = this.GetTimeFormat(dates[1]),
                    FileType = 1,
                    FilePath = dir.FullName + "\\" + fileName ,//父目录的路径
                    FileName = fileName,
                    FileSize = size.ToString() + "MB",
                    DeviceCode = dir.Name,
                };
                // CheckFileExists sets the row's status and labels from what is on disk and in the
                // static queues before the row becomes visible.
                this.CheckFileExists(vm_cloudviewModel);
                this.SumFileModelList.Add(vm_cloudviewModel);
                // In download-center mode every row goes straight into the visible list, and the
                // paging fields are not recomputed here.
                this.FileDownLoadMgrVMModelList.Add(vm_cloudviewModel);
                this.m_FileModelCount++;

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(AddItemByFile));
            }
            this.IsSelectAll = false;
            this.selectStatusChange(0);
        }

        #endregion 异步逐个添加数据

        /// <summary>
        /// 绑定云存数据
        /// </summary>
        private void BindListByCloud()
        {
            // Rebuilds the full row list from the videos the strategy context holds. With null or
            // zero videos, both lists and the display stay as they were.
            NetDataVideoCloud[] videoClouds = VideoStrategyContext.GetAllVideoCloud();
            if (videoClouds != null && videoClouds.Length > 0)
            {
                this.SumFileModelList.Clear();
                this.FileDownLoadMgrVMModelList.Clear();
                this.CurrentFileDirPath = SaveSettingData.DownLoadFilePath + "\\" + RunDataMgr.login.mobileName + "\\" + RunDataMgr.CurrentDeviceName + "\\" + RunDataMgr.CurrentCloudVideoDate + "\\" + RunDataMgr.CurrentDeviceCode;//当前下载目录

                foreach (NetDataVideoCloud item in videoClouds)
                {
                    string Name = "";
                    ////后端内容问题导致获取文件时候需要截取字符操作
                    if (item.name.Contains('_'))
                    {
                        // The display name is cut at the last '_' when there is one, otherwise at
                        // the last '.': 'cam_01.ps' gives 'cam' and 'clip.ps' gives 'clip'. This
                        // name also forms the file name on disk, so two videos that cut to the
                        // same name share one FilePath.
                        Name = item.name.Substring(0, item.name.LastIndexOf('_'));
                    }
                    else
                    {
                        Name = item.name.Substring(0, item.name.LastIndexOf('.'));
                    }
                    // DT keeps the first eight characters of startTime. GetTimeFormat turns the
                    // characters after those eight into the displayed times. The server size is in
                    // bytes and is shown in MB to two places.
                    FileDownLoadMgrVMModel vm_cloudviewModel = new FileDownLoadMgrVMModel
                    {
                        DownloadSpeed = "-",
                        DownloadTime = DateTime.Now.Ticks,
                        RowId = this.SumFileModelList.Count + 1,
                        IsItemChecked = false,
                        DT = item.startTime.Substring(0, 8),
                        DeviceName = RunDataMgr.CurrentDeviceName,
                        StartTime = this.GetTimeFormat(item.startTime),
                        EndTime = this.GetTimeFormat(item.endTime),
                        FileName = Name,
                        FileSize = Math.Round(Convert.ToDouble(item.size) / 1024.00 / 1024.00, 2).ToString() + "MB",
                        ID = item.id,
                        FileType = 1,
                        FilePath = CommonBase.GetStringFilePath(this.CurrentFileDirPath) + "\\" + Name,
                        DeviceCode = item.deviceCode,
                        ImageUrl = item.iconUrl
                    };
                    this.CheckFileExists(vm_cloudviewModel);
                    this.SumFileModelList.Add(vm_cloudviewModel);
                    // RunDataMgr.CurrentCloudVideoDate is overwritten on every pass, so after the
                    // loop it holds the DT of the last video.
                    RunDataMgr.CurrentCloudVideoDate = vm_cloudviewModel.DT;
                }

                // The paging count is the number of server videos. PageSize20ChangeExcute then
                // resets the page size to 20 and shows page one, so any size picked earlier is
                // replaced on each rebind.
                this.SumFileModelCount = videoClouds.Length;
                this.PageSize20ChangeExcute(null);
            }
        }

        /// <summary>
        /// 绑定云存下载图片数据
        /// </summary>
        private void BindCloudImageData()
        {
            // Thumbnails load off the UI thread. The outer task walks the rows and starts one
            // Task.Run fetch per row without waiting for it, so the fetches overlap. A fetch that
            // throws returns null and leaves VideoPic unset.
            AsyncExecuteHelper.CreateTask("异步绑定云存缩略图", () =>
            {
                foreach (FileDownLoadMgrVMModel fileDownLoadMgrVMModel in this.SumFileModelList)
                {
                    try
                    {
                        //异步获取图片请求
                        Task<byte[]> task = Task.Run(() =>
                        {
                            try
                            {
                                return HttpMgr.GetImageFromResponse(fileDownLoadMgrVMModel.ImageUrl, null);
                            }
                            catch
                            {
                                return null;
                            }

                        });
                        // The continuation wraps the returned bytes in a MemoryStream and creates
                        // the BitmapFrame on the UI dispatcher at Background priority.
                        task.GetAwaiter().OnCompleted(() =>
                        {
                            if (task.Result != null)
                            {
                                MemoryStream ms = new MemoryStream(task.Result);
                                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置云存图片", () =>
                                {
                                    fileDownLoadMgrVMModel.VideoPic = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                }, DispatcherPriority.Background);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("获取云存下载图片数据发生异常：" + ex.ToString(), LogType.Error);
                    }

                }
            });

        }

        /// <summary>
        /// 操作，查看
        /// </summary>
        /// <param name="obj">传入参数</param>
        public void btnView_Click(object obj)
        {
            try
            {
                // The row is found from the grid's current item, and nothing happens when
                // ContainerFromItem returns no row. The converted '.mp4' is preferred, then the
                // raw '.ps'. Either one is handed to Process.Start to open with its associated
                // program.
                DataGrid dataGrid = obj as DataGrid;
                DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.CurrentItem) as DataGridRow;
                if (row != null)
                {
                    FileDownLoadMgrVMModel model = (row.Item as FileDownLoadMgrVMModel);
                    if (File.Exists(CommonBase.GetStringFilePath(model.FilePath + this.mTargetFileExten)))
                    {
                        Process.Start(CommonBase.GetStringFilePath(model.FilePath + this.mTargetFileExten));
                    }
                    else if (File.Exists(CommonBase.GetStringFilePath(model.FilePath + this.mFileExten)))
                    {
                        Process.Start(CommonBase.GetStringFilePath(model.FilePath + this.mFileExten));
                    }
                    else
                    {
                        this.messageTips("文件已删除或不存在");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including Process.Start finding no program for the file, shows the
                // same player-setting message and is logged.
                MessageBox_Ext.Show("请检查系统设置，是否有设置默认播放器！");
                LogHelper.WriteLog("云存查看异常：" + ex.ToString(), LogType.Error);
            }

        }

        /// <summary>
        /// 操作项移入
        /// </summary>
        /// <param name="sender">事件触发人</param>
        public void Operate_MouseEnter(object sender)
        {
            // The hover colour depends on the current skin name. An unrecognised non-empty name
            // leaves the colour unchanged, and an empty name gets the same colour as
            // StarryGreyStyle.
            TextBlock textBlock = sender as TextBlock;
            string skinColor = SkinHelper.GetCurrentSkinStyle();
            if (!string.IsNullOrWhiteSpace(skinColor))
            {
                if (skinColor == SkinThemeStyle.ChineseRedStyle.ToString())
                {
                    textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C72E7"));
                }
                else if (skinColor == SkinThemeStyle.StarryGreyStyle.ToString())
                {
                    textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6071DF"));
                }
                else if (skinColor == SkinThemeStyle.TelecomBlueStyle.ToString())
                {
                    textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C72E7"));
                }
            }
            else
            {
                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6071DF"));
            }
        }

        /// <summary>
        /// 操作项移出
        /// </summary>
        /// <param name="sender">事件触发人</param>
        public void Operate_MouseLeave(object sender)
        {
            // Restores the text colour per skin: black for ChineseRedStyle and TelecomBlueStyle,
            // white for StarryGreyStyle and for an empty skin name. An unrecognised name leaves
            // the colour as it is.
            TextBlock textBlock = sender as TextBlock;
            string skinColor = SkinHelper.GetCurrentSkinStyle();
            if (!string.IsNullOrWhiteSpace(skinColor))
            {

                if (skinColor == SkinThemeStyle.ChineseRedStyle.ToString())
                {
                    textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                }
                else if (skinColor == SkinThemeStyle.StarryGreyStyle.ToString())
                {
                    textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }
                else if (skinColor == SkinThemeStyle.TelecomBlueStyle.ToString())
                {
                    textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                }
            }
            else
            {
                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            }
        }

        /// <summary>
        /// 视频文件下载
        /// </summary>
        /// <param name="obj">传入参数</param>
        public void DownLoad_MouseEnter_Excute(object obj)
        {
            // Swaps in the hover image from the current skin's folder. DownLoad_MouseLeave_Excute
            // swaps back to the normal image.
            Image img = (obj as Image);
            img.Source = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Download_hover.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 视频文件下载
        /// </summary>
        /// <param name="obj">传入参数</param>
        public void DownLoad_MouseLeave_Excute(object obj)
        {
            Image img = (obj as Image);
            img.Source = new BitmapImage(new System.Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Download_normal.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 独立的文件目录查看下载文件的路径，下载完成后，文件名会进行一次修改
        /// </summary>
        /// <param name="sender">事件触发人</param>
        private void FileDirBatch_MouseLeftButtonUp_Excute(object sender)
        {
            try
            {
                // Opens the per-user download folder when it exists, otherwise the download root,
                // creating the root if needed. Explorer is started with the runas verb, and any
                // failure is only logged.
                string specialPath = SaveSettingData.DownLoadFilePath + "\\" + RunDataMgr.login.mobileName;
                if (!Directory.Exists(specialPath))
                {
                    specialPath = SaveSettingData.DownLoadFilePath;
                    if (!Directory.Exists(specialPath))
                    {
                        Directory.CreateDirectory(specialPath);
                    }
                }
                Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = specialPath, Verb = @"runas" });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("云存下载-文件目录发生异常：" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// SelectAll_MouseLeftButtonUp_Excute
        /// </summary>
        /// <param name="sender">事件触发人</param>
        private void SelectAll_MouseLeftButtonUp_Excute(object sender)
        {
            // Toggles only the rows in the visible list, not rows on other pages. The three header
            // flags are set directly to the all or the none state, and IsBatchEnable follows them.
            if (this.IsSelectAll)
            {
                //当前全选取消
                for (int i = 0; i < FileDownLoadMgrVMModelList.Count; i++)
                {
                    FileDownLoadMgrVMModel item = FileDownLoadMgrVMModelList[i];
                    if (item != null)
                    {
                        item.IsItemChecked = false;
                    }
                }
                this.IsShowSelectCancelbtn = true;
                this.IsShowSelectNotAllbtn = false;
                this.IsShowSelectOkbtn = false;
                IsBatchEnable = this.IsShowSelectNotAllbtn || this.IsShowSelectOkbtn;
                this.IsSelectAll = false;
            }
            else
            {
                for (int i = 0; i < FileDownLoadMgrVMModelList.Count; i++)
                {
                    FileDownLoadMgrVMModel item = FileDownLoadMgrVMModelList[i];
                    if (item != null)
                    {
                        item.IsItemChecked = true;
                    }
                }
                this.IsShowSelectCancelbtn = false;
                this.IsShowSelectNotAllbtn = false;
                this.IsShowSelectOkbtn = true;
                IsBatchEnable = this.IsShowSelectNotAllbtn || this.IsShowSelectOkbtn;
                this.IsSelectAll = true;
            }
        }

        /// <summary>
        /// SelectItem_MouseLeftButtonUp_Excute
        /// </summary>
        /// <param name="sender">事件触发人</param>
        private void SelectItem_MouseLeftButtonUp_Excute(object sender)
        {
            // The clicked row's check is flipped first, then every grid item is scanned to pick
            // the header state: all checked gives 2, none gives 0, a mix gives 1. The scan stops
            // at the first item that is not a row model, so only items before it count.
            bool isAll = true;
            bool isNone = true;
            DataGrid dataGrid = sender as DataGrid;
            FileDownLoadMgrVMModel model = dataGrid.CurrentItem as FileDownLoadMgrVMModel;
            model.IsItemChecked = !model.IsItemChecked;
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                FileDownLoadMgrVMModel item = dataGrid.Items[i] as FileDownLoadMgrVMModel;

                if (item == null) break;
                if (!item.IsItemChecked)
                {
                    isAll = false;
                }
                else if (item.IsItemChecked)
                {
                    isNone = false;
                }
            }
            if (isAll)
            {
                this.IsSelectAll = true;
                this.selectStatusChange(2);
            }
            else if (isNone)
            {
                this.IsSelectAll = false; ;
                this.selectStatusChange(0);
            }
            else
            {
                this.IsSelectAll = false;
                this.selectStatusChange(1);
            }
        }

        /// <summary>
        /// DataGrid选中变化事件
        /// </summary>
        /// <param name="sender">事件触发人</param>
        /// <param name="e">SelectedCellsChangedEventArgs</param>
        public void dgvVideoDownLoad_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Each newly selected cell's row is deselected again, so a click does not leave the
            // row selected. Which rows are chosen is tracked only through IsItemChecked.
            DataGrid dataGrid = sender as DataGrid;

            foreach (var item in e.AddedCells)
            {
                DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromItem(item.Item) as DataGridRow;
                row.IsSelected = false;
            }
        }

        /// <summary>
        /// NextPage_MouseLeftButtonUp
        /// </summary>
        /// <param name="sender">事件触发人</param>
        public void NextPage_MouseLeftButtonUp_Excute(object sender)
        {
            // Does nothing on the last page or while no page count has been computed. Checks are
            // cleared across the full list, so selections do not carry between pages. At page size
            // 20 on page 1, Skip(20).Take(20) shows rows 21–40 and the page becomes 2.
            if (this.CurrentPage >= this.m_TotalPage || this.m_TotalPage == 0) return;
            for (int i = 0; i < this.SumFileModelList.Count; i++)
            {
                FileDownLoadMgrVMModel item = this.SumFileModelList[i];
                if (item != null)
                {
                    item.IsItemChecked = false;
                }
            }
            this.BindPageData((this.SumFileModelList.Skip(this.CurrentPage * this.m_PageSize).Take(this.m_PageSize)).ToList());
            this.CurrentPage++;
        }

        /// <summary>
        /// PrePage_MouseLeftButtonUp
        /// </summary>
        /// <param name="sender">事件触发人</param>
        public void PrePage_MouseLeftButtonUp_Excute(object sender)
        {
            // Stops on page 1. Going from page p to p−1 skips (p−2)·size rows, and page 2 is the
            // case that takes the first size rows. From page 3 at size 20, Skip(20) gives rows
            // 21–40. CurrentPage changes right away, while the page itself is filled later on the
            // dispatcher.
            if (this.CurrentPage <= 1) return;
            for (int i = 0; i < this.SumFileModelList.Count; i++)
            {
                FileDownLoadMgrVMModel item = this.SumFileModelList[i];
                if (item != null)
                {
                    item.IsItemChecked = false;
                }
            }
            List<FileDownLoadMgrVMModel> reFileDownLoadMgrVMModelList = new List<FileDownLoadMgrVMModel>();
            if (this.CurrentPage == 2)
            {
                reFileDownLoadMgrVMModelList = (this.SumFileModelList.Take(this.m_PageSize)).ToList();
            }
            else
            {
                reFileDownLoadMgrVMModelList = (this.SumFileModelList.Skip((this.CurrentPage - 2) * this.m_PageSize).Take(this.m_PageSize)).ToList();
            }
            this.BindPageData(reFileDownLoadMgrVMModelList);
            this.CurrentPage--;
        }

        /// <summary>
        /// 20行显示每一页
        /// </summary>
        /// <param name="obj">传入参数</param>
        private void PageSize20ChangeExcute(object obj)
        {
            // The page count is SumFileModelCount divided by the page size, rounded up. 45 rows at
            // 20 per page gives 45/20 = 2 remainder 5, so 3 pages, while 40 rows gives exactly 2.
            // An empty list leaves the visible list cleared and the previous page count and text
            // in place.
            this.CurrentPage = 1;
            this.FileDownLoadMgrVMModelList.Clear();
            this.m_PageSize = 20;
            if (this.SumFileModelList != null && this.SumFileModelList.Count > 0)
            {
                this.CurrentPage = 1;
                this.m_TotalPage = this.SumFileModelCount % this.m_PageSize == 0 ? this.SumFileModelCount / this.m_PageSize : (this.SumFileModelCount / this.m_PageSize) + 1;
                this.TotalPageText = "共" + Convert.ToString(this.m_TotalPage) + "页";
                this.BindPageData(this.SumFileModelList.Take(this.m_PageSize).ToList());
            }
        }

        /// <summary>
        /// 50行显示每一页
        /// </summary>
        /// <param name="obj">传入参数</param>
        private void PageSize50ChangeExcute(object obj)
        {
            // Same steps as PageSize20ChangeExcute with 50 rows per page: 120 rows gives 120/50 =
            // 2 remainder 20, so 3 pages.
            this.CurrentPage = 1;
            this.FileDownLoadMgrVMModelList.Clear();
            this.m_PageSize = 50;
            if (this.SumFileModelList != null && this.SumFileModelList.Count > 0)
            {
                this.CurrentPage = 1;
                this.m_TotalPage = this.SumFileModelCount % this.m_PageSize == 0 ? this.SumFileModelCount / this.m_PageSize : (this.SumFileModelCount / this.m_PageSize) + 1;
                this.TotalPageText = "共" + Convert.ToString(this.m_TotalPage) + "页";
                this.BindPageData(this.SumFileModelList.Take(this.m_PageSize).ToList());
            }
        }

        /// <summary>
        /// 100行显示每一页
        /// </summary>
        /// <param name="obj">传入参数</param>
        private void PageSize100ChangeExcute(object obj)
        {
            // Same steps with 100 rows per page: 100 rows gives exactly 1 page, and 101 rows gives
            // 2.
            this.CurrentPage = 1;
            this.FileDownLoadMgrVMModelList.Clear();
            this.m_PageSize = 100;
            if (this.SumFileModelList != null && this.SumFileModelList.Count > 0)
            {
                this.CurrentPage = 1;
                this.m_TotalPage = this.SumFileModelCount % this.m_PageSize == 0 ? this.SumFileModelCount / this.m_PageSize : (this.SumFileModelCount / this.m_PageSize) + 1;
                this.TotalPageText = "共" + Convert.ToString(this.m_TotalPage) + "页";
                this.BindPageData(this.SumFileModelList.Take(this.m_PageSize).ToList());
            }
        }

        /// <summary>
        /// 跳转分页查看
        /// </summary>
        /// <param name="result">结果集合返回</param>
        private void BindPageData(List<FileDownLoadMgrVMModel> result)
        {
            // IsShownWaitingGif is raised before the dispatch and lowered once the page is built.
            // While it is up, the download, batch and progress handlers return early. An empty or
            // null result leaves the current visible rows in place.
            this.IsShownWaitingGif = true;
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("云存下载中心绑定分页显示数据", () =>
            {
                if (result != null && result.Count > 0)
                {
                    // The header state comes from the rows on the new page: all checked gives 2,
                    // none gives 0, a mix gives 1. Page changes clear every check before calling
                    // here, so after one the state ends up as 0.
                    bool isAll = true;
                    bool isNone = true;
                    this.FileDownLoadMgrVMModelList?.Clear();
                    foreach (FileDownLoadMgrVMModel item in result)
                    {
                        this.FileDownLoadMgrVMModelList?.Add(item);
                        if (!item.IsItemChecked)
                        {
                            isAll = false;
                        }
                        else if (item.IsItemChecked)
                        {
                            isNone = false;
                        }
                    }
                    if (isAll)
                    {
                        this.IsSelectAll = true;
                        this.selectStatusChange(2);
                    }
                    else if (isNone)
                    {
                        this.IsSelectAll = false;
                        this.selectStatusChange(0);
                    }
                    else
                    {
                        this.IsSelectAll = false;
                        this.selectStatusChange(1);
                    }
                }
                this.IsShownWaitingGif = false;
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// EnterPress
        /// </summary>
        /// <param name="sender">事件触发人</param>
        public void EnterPress(object sender)
        {
            // Shows the page now held in CurrentPage when it lies between 1 and the page count,
            // covering rows (p−1)·size + 1 through p·size. Page 3 at size 20 skips 40 rows. An
            // out-of-range value leaves the list unchanged while CurrentPage keeps its value.
            string currentPage = this.CurrentPage.ToString();
            if (string.IsNullOrWhiteSpace(currentPage)) return;
            if (Convert.ToInt64(currentPage) < 1 || Convert.ToInt64(currentPage) > this.m_TotalPage) return;
            this.CurrentPage = Convert.ToInt32(currentPage);
            var list = (this.SumFileModelList.Skip((this.CurrentPage - 1) * this.m_PageSize).Take(this.m_PageSize)).ToList();
            this.BindPageData(list);
        }

        /// <summary>
        /// selectStatusChange
        /// </summary>
        /// <param name="status">传值状态</param>
        private void selectStatusChange(int status)
        {
            // Maps a selection state to the header buttons: 0 shows the cancel button, 1 the
            // partial button, 2 the all button. In states 1 and 2, IsBatchEnable becomes true
            // because one of those two flags has just been set.
            switch (status)
            {
                case 0:
                    this.IsShowSelectCancelbtn = true;
                    this.IsShowSelectNotAllbtn = false;
                    IsBatchEnable = this.IsShowSelectNotAllbtn || this.IsShowSelectOkbtn;
                    this.IsShowSelectOkbtn = false;
                    break;
                case 1:
                    this.IsShowSelectCancelbtn = false;
                    this.IsShowSelectNotAllbtn = true;
                    this.IsShowSelectOkbtn = false;
                    IsBatchEnable = this.IsShowSelectNotAllbtn || this.IsShowSelectOkbtn;
                    break;
                case 2:
                    this.IsShowSelectCancelbtn = false;
                    this.IsShowSelectNotAllbtn = false;
                    this.IsShowSelectOkbtn = true;
                    IsBatchEnable = this.IsShowSelectNotAllbtn || this.IsShowSelectOkbtn;
                    break;
            }
        }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="datetime">时间日期</param>
        /// <returns>GetTimeFormat</returns>
        private string GetTimeFormat(string datetime)
        {
            // Skips the first eight characters and formats the next six as hh:mm:ss. A value of
            // eight day digits followed by '093015' gives '09:30:15'. Empty or whitespace input,
            // or fewer than six characters after the eighth, gives '未知'.
            string formatTime = "未知";
            if (!string.IsNullOrWhiteSpace(datetime))
            {
                string formattime = datetime.Substring(8);
                if (formattime.Length > 5)
                {
                    formatTime = formattime.Substring(0, 2) + ":" + formattime.Substring(2, 2) + ":" + formattime.Substring(4, 2);
                }
            }
            return formatTime;
        }

        /// <summary>
        /// 文字提示
        /// </summary>
        /// <param name="tips">提示的内容</param>
        private void messageTips(string tips)
        {
            // Shows the tip for about one second. A pool task sets it through the dispatcher,
            // waits 1000 ms, then hides it, and the caller does not wait for any of this.
            try
            {
                Task.Run(async () =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.IsShownTips = true;
                        this.TipsText = tips;
                    });
                    await Task.Delay(1000);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.IsShownTips = false;
                    });
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// 检查文件是否已经下载
        /// </summary>
        /// <param name="vm_cloudviewModel">FileDownLoadMgrVMModel</param>
        private void CheckFileExists(FileDownLoadMgrVMModel vm_cloudviewModel)
        {
            // Picks the row's initial state in this order. A finished '.ps' or '.mp4' on disk
            // gives view (3). An id in the in-progress list with its temp file present gives
            // progress (1). An id in the waiting list gives waiting (2). Anything else gives the
            // download button (0), which also deletes any leftover temp file. An in-progress id
            // whose temp file is missing leaves the state untouched.
            try
            {
                if (File.Exists(vm_cloudviewModel.FilePath + this.mFileExten) || File.Exists(vm_cloudviewModel.FilePath + this.mTargetFileExten))
                {
                    this.SetLabelViewVisable(vm_cloudviewModel);
                }
                else if (FileDownLoadMgrVM.m_QueDowningFileList.FirstOrDefault(p => p.FileID == vm_cloudviewModel.ID) != null)
                {
                    if (File.Exists(vm_cloudviewModel.FilePath + "~" + vm_cloudviewModel.ID + this.mFileExten + ".temp"))
                    {
                        this.SetLabelProgressVisable(vm_cloudviewModel);
                    }
                }
                else if (FileDownLoadMgrVM.m_QueChooseFileList.Contains(vm_cloudviewModel.ID))
                {
                    this.SetLabelWaiting(vm_cloudviewModel);
                }
                else
                {
                    this.SetImageDownLoadVisable(vm_cloudviewModel, "-");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("初始化判断文件是否已经下载异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 设置画面显示为下载图片
        /// </summary>
        /// <param name="vm_cloudviewModel">FileDownLoadMgrVMModel</param>
        /// <param name="content">设置的内容</param>
        private void SetImageDownLoadVisable(FileDownLoadMgrVMModel vm_cloudviewModel, string content)
        {
            // Resets the row to state 0 and shows the given text in the speed column, or '-' when
            // the text is empty; this is how failure messages reach the user. The row's temp file
            // is deleted too, so calling this discards any partial download.
            Console.WriteLine("SetImageDownLoadVisable" + content);
            vm_cloudviewModel.DownLoadUrl = "";
            if (!string.IsNullOrEmpty(content))
            {
                vm_cloudviewModel.DownloadSpeed = content;
            }
            else
            {
                vm_cloudviewModel.DownloadSpeed = "-";
            }
            vm_cloudviewModel.IsShownDownLoadImg = true;
            vm_cloudviewModel.IsShownDownLoadLblTip = false;
            vm_cloudviewModel.IsShownViewLblTip = false;
            vm_cloudviewModel.DownLoadPercent = "0%";
            vm_cloudviewModel.DownLoadProgress = "0";
            vm_cloudviewModel.DownLoadStatus = 0;
            this.DeleteTempFile(vm_cloudviewModel.FilePath + "~" + vm_cloudviewModel.ID + this.mFileExten + ".temp");
        }

        /// <summary>
        /// 设置画面显示为Label进度条
        /// </summary>
        /// <param name="vm_cloudviewModel">FileDownLoadMgrVMModel</param>
        private void SetLabelProgressVisable(FileDownLoadMgrVMModel vm_cloudviewModel)
        {
            // Shows the progress label (state 1) and keeps any existing progress text, filling in
            // '0%' and '0' only when none is set. Reapplying it during progress callbacks
            // therefore does not reset the bar.
            Console.WriteLine("SetLabelProgressVisable");
            vm_cloudviewModel.IsShownDownLoadImg = false;
            vm_cloudviewModel.IsShownDownLoadLblTip = true;
            vm_cloudviewModel.IsShownViewLblTip = false;
            if (string.IsNullOrWhiteSpace(vm_cloudviewModel.DownLoadPercent))
            {
                vm_cloudviewModel.DownLoadPercent = "0%";
            }
            if (string.IsNullOrWhiteSpace(vm_cloudviewModel.DownLoadProgress))
            {
                vm_cloudviewModel.DownLoadProgress = "0";
            }
            vm_cloudviewModel.DownLoadStatus = 1;
        }

        /// <summary>
        /// 设置画面显示为等待下载
        /// </summary>
        /// <param name="vm_cloudviewModel">FileDownLoadMgrVMModel</param>
        private void SetLabelWaiting(FileDownLoadMgrVMModel vm_cloudviewModel)
        {
            // Waiting state (2): the progress label with '-', and the waiting text in the speed
            // column. GotoDownload later switches the row to progress.
            Console.WriteLine("SetLabelWaiting");
            vm_cloudviewModel.IsShownDownLoadImg = false;
            vm_cloudviewModel.IsShownDownLoadLblTip = true;
            vm_cloudviewModel.IsShownViewLblTip = false;
            vm_cloudviewModel.DownLoadPercent = "-";
            vm_cloudviewModel.DownLoadProgress = "0";
            vm_cloudviewModel.DownloadSpeed = "等待下载";
            vm_cloudviewModel.DownLoadStatus = 2;
        }

        /// <summary>
        /// 设置画面显示文件查看
        /// </summary>
        /// <param name="vm_cloudviewModel">FileDownLoadMgrVMModel</param>
        private void SetLabelViewVisable(FileDownLoadMgrVMModel vm_cloudviewModel)
        {
            // View state (3): 100% and the view label. DownLoadUrl is cleared because the transfer
            // is over.
            Console.WriteLine("SetLabelViewVisable");
            vm_cloudviewModel.DownloadSpeed = "-";
            vm_cloudviewModel.IsShownDownLoadImg = false;
            vm_cloudviewModel.IsShownDownLoadLblTip = false;
            vm_cloudviewModel.IsShownViewLblTip = true;
            vm_cloudviewModel.DownLoadPercent = "100%";
            vm_cloudviewModel.DownLoadProgress = "100";
            vm_cloudviewModel.DownLoadUrl = "";
            vm_cloudviewModel.DownLoadStatus = 3;
        }

        /// <summary>
        /// 针对正在等待的云存视频进行下载
        /// </summary>
        /// <param name="sender">事件触发人</param>
        /// <param name="e">DoWorkEventArgs</param>
        private void GotoDownload(object sender, DoWorkEventArgs e)
        {
            // Polls every 200 ms until cancelled. While the in-progress list holds
            // needDownloadCount (3) or more entries, nothing new is started. Entries leave that
            // list on completion, failure or cancel, which frees a slot. Each pass starts at most
            // one download.
            while (!this._bwDownLoadTalk.CancellationPending)//是否是取消
            {
                Thread.Sleep(200);
                if (m_QueChooseFileList.Count > 0)
                {
                    if (m_QueDowningFileList.Count >= needDownloadCount)
                    {
                        Thread.Sleep(5);
                        continue;
                    }
                    try
                    {
                        // The outer lock guards the waiting list against batch tasks that add
                        // to it. The inner lock only guards against other code that also locks
                        // SumFileModelList.
                        lock (m_QueChooseFileList)
                        lock (this.SumFileModelList)
                        {
                            // The first waiting id that SumFileModelList holds is taken, so an
                            // id queued by another instance is left for that instance's worker
                            // and does not block the ids after it. It is removed only after
                            // GetFileUrlById has been sent.
                            string fileId = m_QueChooseFileList.FirstOrDefault(id => SumFileModelList.Any(p => p.ID == id)) ?? m_QueChooseFileList.First();
                            // When no waiting id matches a row in this instance, the fallback id
                            // finds no model. It is logged and stays in the waiting list, so it
                            // shows up again on later passes.
                            FileDownLoadMgrVMModel model = SumFileModelList.FirstOrDefault(p => p.ID == fileId);
                            if (model != null)
                            {
                                DownLoadingFileModel downLoadingFileModel = new DownLoadingFileModel
                                {
                                    FileID = model.ID,
                                };
                                // The FileID check keeps one in-progress entry per file id, even
                                // if the same id is picked again.
                                if (!m_QueDowningFileList.Contains(downLoadingFileModel) && m_QueDowningFileList.Where(p => p.FileID == model.ID).Count() == 0)
                                {
                                    m_QueDowningFileList.Add(downLoadingFileModel);
                                }
                                SetLabelProgressVisable(model);
                                // The row shows progress before the URL request goes out.
                                // GetFileUrlById only sends the request, and the transfer itself
                                // starts from CallBackGetFileUrlById. The new in-progress entry
                                // already occupies a slot while the request is pending.
                                GetFileUrlById(model);//通过云存视频ID在服务器中下载文件
                                m_QueChooseFileList.Remove(fileId);
                            }
                            else
                            {
                                LogHelper.WriteLog("在当前云存视频列表中，找不到下一个云存id对象：" + fileId, LogType.Warn);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("下载线程发生异常：" + ex.ToString(), LogType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// CallBackNotifyCloudDownLoadToCancel
        /// </summary>
        /// <param name="pArg">传参</param>
        private void CallBackNotifyCloudDownLoadToCancel(object pArg)
        {
            // Cancelling only stops this instance's GotoDownload loop at its next check. Transfers
            // already started, and ids still waiting, are left as they are.
            if (_bwDownLoadTalk.IsBusy)
            {
                _bwDownLoadTalk.CancelAsync();
            }
        }

        /// <summary>
        /// CallBackNotifyFileDownLoadCompleted
        /// </summary>
        /// <param name="pArg">参数赋值</param>
        private void CallBackNotifyFileDownLoadCompleted(object pArg)
        {
            // Raised from bwTalk_DoWork after a successful conversion. On the UI dispatcher the
            // payload is mapped to the visible row with the same id and switched to the view
            // state. The static downLoadCompleteDelegate, if set, is then called with null.
            FileDownLoadMgrVMModel currentModel = pArg as FileDownLoadMgrVMModel;
            if (currentModel != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步修改下载中心下载完成状态UI", () =>
                {
                    currentModel = this.GetCurrentModel(currentModel);
                    if (currentModel != null)
                    {
                        Thread.Sleep(50);
                        this.SetLabelViewVisable(currentModel);
                    }
                    if (downLoadCompleteDelegate != null)
                    {
                        downLoadCompleteDelegate(null);
                    }
                }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// 云存视频下载
        /// </summary>
        /// <param name="obj">传入参数</param>
        public void DownLoad_MouseLeftButtonUp_Excute(object obj)
        {
            // Ignored while IsShownWaitingGif is up. The clicked row's id is added to the shared
            // waiting list once, the row shows waiting, and the worker starts if it is idle. A row
            // that is already waiting is only redrawn.
            if (this.IsShownWaitingGif) return;
            FileDownLoadMgrVMModel vm_cloudviewModel = (obj as DataGrid).CurrentItem as FileDownLoadMgrVMModel;
            //直接加入下载队列
            if (vm_cloudviewModel != null)
            {
                if (!m_QueChooseFileList.Contains(vm_cloudviewModel.ID))
                {
                    m_QueChooseFileList.Add(vm_cloudviewModel.ID);
                }
                this.SetLabelWaiting(vm_cloudviewModel);
                if (!this._bwDownLoadTalk.IsBusy)
                {
                    this._bwDownLoadTalk.RunWorkerAsync();
                }
            }
        }

        #endregion 私有方法

        #region 批量功能

        /// <summary>
        /// 云存批量下载选中行
        /// </summary>
        /// <param name="sender">事件触发人</param>
        public void DownLoadBatch_MouseLeftButtonUp_Excute(object sender)
        {
            // Runs as a background task over the checked rows of the full list. Rows already
            // waiting are redrawn as waiting, rows with status 1, 2 or 3 are skipped, and rows in
            // state 0 are queued. At most one tip is shown per run, chosen by the first row that
            // is waiting or skipped. The worker starts afterwards if it is idle.
            AsyncExecuteHelper.CreateTask("创建批量下载任务", () =>
            {
                if (!this.IsShownWaitingGif)
                {
                    // This runs on a background task but reads IsItemChecked and the static
                    // queues, and calls SetLabelWaiting, without any lock against GotoDownload
                    // except when adding to the waiting list.
                    if (this.SumFileModelList.Count == 0) return;
                    bool tipsShown = false;
                    for (int i = 0; i < this.SumFileModelList.Count; i++)
                    {
                        FileDownLoadMgrVMModel item = this.SumFileModelList[i];
                        //判断选中
                        if (item != null && item.IsItemChecked)
                        {
                            //判断是否已经在下载队列中
                            if (m_QueChooseFileList.Contains(item.ID))
                            {
                                if (!tipsShown)
                                {
                                    this.messageTips("勾选部分文件已在等待中！");
                                    tipsShown = true;
                                }
                                this.SetLabelWaiting(item);
                            }//判断文件是否已经下载完成
                            else if (item.DownLoadStatus != 0)
                            {
                                if (!tipsShown)
                                {
                                    switch (item.DownLoadStatus)
                                    {
                                        case 1:
                                            this.messageTips("勾选部分文件已在下载中！"); break;
                                        case 2:
                                            this.messageTips("勾选部分文件已在等待中！"); break;
                                        case 3:
                                            this.messageTips("勾选部分文件已下载完成！"); break;
                                    }
                                    tipsShown = true;
                                }
                            }
                            else
                            {
                                lock (m_QueChooseFileList)
                                {
                                    m_QueChooseFileList.Add(item.ID);
                                }
                                this.SetLabelWaiting(item);
                            }
                        }
                    }
                    if (!this._bwDownLoadTalk.IsBusy)
                    {
                        this._bwDownLoadTalk.RunWorkerAsync();
                    }
                }
            });
        }

        /// <summary>
        /// 云存批量取消选中行
        /// </summary>
        /// <param name="sender">事件触发人</param>
        private void CancelBatch_MouseLeftButtonUp_Excute(object sender)
        {
            // Handles each checked row. A waiting id is removed from the waiting list. An
            // in-progress entry is removed and its transfer cancelled through the stored handle.
            // Either way the row returns to state 0, which deletes its temp file. A checked row
            // that was already finished is reset to the download button too, while its files stay
            // on disk.
            if (!this.IsShownWaitingGif)
            {
                if (this.SumFileModelList.Count == 0) return;
                bool isMessageTips = false;
                for (int i = 0; i < this.SumFileModelList.Count; i++)
                {
                    FileDownLoadMgrVMModel item = this.SumFileModelList[i];
                    if (item != null)
                    {
                        if (item.IsItemChecked)
                        {
                            isMessageTips = true;
                            if (FileDownLoadMgrVM.m_QueChooseFileList.Contains(item.ID))//取消队列等待下载
                            {
                                FileDownLoadMgrVM.m_QueChooseFileList.Remove(item.ID);
                                this.SetImageDownLoadVisable(item, "-");
                            }
                            else if (FileDownLoadMgrVM.m_QueDowningFileList.Count > 0)
                            {
                                // Removing the in-progress entry before the URL response arrives
                                // makes CallBackGetFileUrlById stop at its membership check, so no
                                // transfer is created for this row.
                                DownLoadingFileModel downLoadingFileModel = FileDownLoadMgrVM.m_QueDowningFileList.FirstOrDefault(p => p.FileID == item.ID);
                                if (downLoadingFileModel != null)
                                {
                                    FileDownLoadMgrVM.m_QueDowningFileList.Remove(downLoadingFileModel);
                                    this.SetImageDownLoadVisable(item, "-");
                                    // HandleID keeps its default 0 until
                                    // CompletedCallBackToDownLoad stores the created handle. A row
                                    // cancelled between the URL request and the transfer's
                                    // creation therefore passes 0 here.
                                    DownLoadMgr.CancelDownLoad(downLoadingFileModel.HandleID);
                                    Thread.Sleep(50);
                                }
                                else
                                {
                                    this.SetImageDownLoadVisable(item, "-");
                                }
                            }
                            else
                            {
                                this.SetImageDownLoadVisable(item, "-");
                            }
                        }
                    }
                }
                if (isMessageTips)
                {
                    MessageBox_Ext.Show("已批量取消");
                }
            }
        }

        #endregion 批量功能

        #region 下载云存

        /// <summary>
        /// 根据云存视频ID获取下载地址
        /// </summary>
        /// <param name="vm_cloudviewModel">FileDownLoadMgrVMModel</param>
        private void GetFileUrlById(FileDownLoadMgrVMModel vm_cloudviewModel)
        {
            // IsShownWaitingGif stays up until CallBackGetFileUrlById lowers it, so new downloads
            // and progress updates in this instance are held off while the request is pending. The
            // row model travels with the request, which lets the response handler match the
            // response to its row.
            this.IsShownWaitingGif = true;
            //参数数据构建
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("deviceCode", vm_cloudviewModel.DeviceCode);
            parameters.Add("fileType", vm_cloudviewModel.FileType.ToString());
            parameters.Add("id", vm_cloudviewModel.ID);
            HttpMgr.SendPost(S_GetFileUrlById._ID + "Download", S_GetFileUrlById._URL, parameters, new object[] { vm_cloudviewModel });
            DrareTra.Helpers.LogHelper.WriteLog(vm_cloudviewModel.DeviceCode + "-" + vm_cloudviewModel.StartTime + "-" + vm_cloudviewModel.EndTime + "请求获取文件下载URL时间：" + DateTime.Now.TimeOfDay.ToString(), LogType.Debug);
        }

        /// <summary>
        /// 回调ID下载的文件获取
        /// </summary>
        /// <param name="pArg">回传的数据</param>
        private void CallBackGetFileUrlById(object pArg)
        {
            // The loading flag is cleared synchronously on the UI thread before any check, so
            // every response, including an empty one, ends the busy state.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏LOADING等待", () =>
            {
                this.IsShownWaitingGif = false;
            });
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString())) return;
            // Slot 0 is read as the server response and slot 1 as the row that was sent with the
            // request.
            object[] results = pArg as object[];
            FileDownLoadMgrVMModel vm_cloudviewModel = results[1] as FileDownLoadMgrVMModel;
            if (vm_cloudviewModel == null)
            {
                DrareTra.Helpers.LogHelper.WriteLog("云存下载vm_cloudviewModel为空", LogType.Warn);
                return;
            }
            S_GetFileUrlById s_GetFileUrlById = results[0] as S_GetFileUrlById;
            if (s_GetFileUrlById == null)
            {
                // Each failure path below removes the in-progress entry, which frees a concurrency
                // slot for GotoDownload.
                FileDownLoadMgrVM.m_QueDowningFileList.Remove(m_QueDowningFileList.FirstOrDefault(p => p.FileID == vm_cloudviewModel.ID));
                DrareTra.Helpers.LogHelper.WriteLog("云存下载s_videoCloudURLModel为空", LogType.Warn);
                return;
            }
            // A response with code 10002 is passed to NetDataCommon.ShowNetMsg and ends this
            // download.
            if (s_GetFileUrlById.code == 10002)
            {
                FileDownLoadMgrVM.m_QueDowningFileList.Remove(m_QueDowningFileList.FirstOrDefault(p => p.FileID == vm_cloudviewModel.ID));
                NetDataCommon.ShowNetMsg(s_GetFileUrlById);
                return;
            }
            // When a batch cancel removed the entry while the request was pending, the response is
            // dropped here and no transfer is created.
            if (FileDownLoadMgrVM.m_QueDowningFileList.FirstOrDefault(p => p.FileID == vm_cloudviewModel.ID) == null)
            {
                DrareTra.Helpers.LogHelper.WriteLog("已经移除下载中列表，不再继续下载", LogType.Warn);
                return;
            }
            DrareTra.Helpers.LogHelper.WriteLog(vm_cloudviewModel.DeviceCode + "-" + vm_cloudviewModel.StartTime + "-" + vm_cloudviewModel.EndTime + "回调获取文件下载URL时间：" + DateTime.Now.TimeOfDay.ToString(), LogType.Warn);
            // An empty URL resets the row with a retry message in the speed column.
            if (string.IsNullOrWhiteSpace(s_GetFileUrlById.url))
            {
                FileDownLoadMgrVM.m_QueDowningFileList.Remove(m_QueDowningFileList.FirstOrDefault(p => p.FileID == vm_cloudviewModel.ID));
                DrareTra.Helpers.LogHelper.WriteLog(vm_cloudviewModel.DeviceCode + "-" + vm_cloudviewModel.StartTime + "-" + vm_cloudviewModel.EndTime + "获取文件下载链接失败！" + "\r\n" + s_GetFileUrlById.code.ToString() + " " + s_GetFileUrlById.msg, LogType.Warn);
                this.SetImageDownLoadVisable(vm_cloudviewModel, "获取链接失败，请稍后再试！");
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏LOADING等待", () =>
                {
                    this.IsShownWaitingGif = false;
                });
                return;
            }
            s_GetFileUrlById.at = 3;
            TalleViaLogHelper.AddTalleViaLog(s_GetFileUrlById, "40000", S_GetFileUrlById._URL, "", RunDataMgr.CurrentDeviceCode, null);
            // The URL is stored on the row, and CompletedCallBackToDownLoad creates the transfer
            // on a background task.
            vm_cloudviewModel.DownLoadUrl = s_GetFileUrlById.url;
            this.CompletedCallBackToDownLoad(vm_cloudviewModel);
        }

        /// <summary>
        /// 云存文件下载完成回调处理
        /// </summary>
        /// <param name="downLoadModel">FileDownLoadMgrVMModel</param>
        private void CompletedCallBackToDownLoad(FileDownLoadMgrVMModel downLoadModel)
        {
            AsyncExecuteHelper.CreateTask("云存文件下载完成回调", () =>
            {
                // The folder part of FilePath is created if it is missing, because the temp file
                // is written beside the final one. The temp path has the form FilePath + '~' + ID
                // + '.ps.temp', the same form that AddItemByFile, CheckFileExists and
                // ModifyTempFile parse or rebuild. The row is passed along, and the progress and
                // completion callbacks cast their sender back to it.
                string tempDir = downLoadModel.FilePath.Substring(0, downLoadModel.FilePath.LastIndexOf("\\"));
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
                downLoadModel.FileName = CommonBase.GetStringFilePath(downLoadModel.FileName);
                string tempFilePath = CommonBase.GetStringFilePath(downLoadModel.FilePath + "~" + downLoadModel.ID + this.mFileExten) + ".temp";//不打开当前temp文件，借鉴浏览器的下载方式
                int handleId = DownLoadMgr.CreateDownLoad(downLoadModel.DownLoadUrl, tempFilePath, downLoadModel, new DownLoadProgress(CallBackDownLoadProgress), CallBackDownLoadCompleted);
                // The handle is stored on the in-progress entry so that batch cancel can stop this
                // transfer.
                DownLoadingFileModel model = m_QueDowningFileList.FirstOrDefault(p => p.FileID == downLoadModel.ID);
                if (model != null)
                {
                    model.HandleID = handleId;
                }
                // When creation fails, the row is reset and the entry is removed from
                // m_QueDowningFileList, releasing the slot.
                if (handleId == 0)
                {
                    m_QueDowningFileList.Remove(model);
                    this.SetImageDownLoadVisable(downLoadModel, "创建下载任务失败！");
                }
                else
                {
                    DownLoadMgr.StartDownLoad(handleId);
                }
                this.IsShownWaitingGif = false;
            });
        }

        /// <summary>
        /// 文件下载中回调
        /// </summary>
        /// <param name="sender">事件触发人</param>
        /// <param name="pEvent">DownloadProgressChangedEventArgs</param>
        private void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
        {
            // Progress is copied onto the row and republished as NotifyDownLoadStatesChanged.
            // Updates that arrive while IsShownWaitingGif is up are dropped, and the next one
            // brings the bar up to date.
            DrareTra.Helpers.LogHelper.WriteLog("回调文件下载中时间：" + DateTime.Now.TimeOfDay.ToString() + " 下载中百分比：" + pEvent.ProgressPercentage.ToString() + "%", LogType.Debug);
            if (this.IsShownWaitingGif) return;
            FileDownLoadMgrVMModel fileDownLoadMgrVMModel = sender as FileDownLoadMgrVMModel;
            fileDownLoadMgrVMModel.DownLoadProgress = pEvent.ProgressPercentage.ToString();
            fileDownLoadMgrVMModel.DownLoadPercent = pEvent.ProgressPercentage.ToString() + "%";
            DrareTra.Event.EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDownLoadStatesChanged, fileDownLoadMgrVMModel);//通知更改界面进度条
        }

        /// <summary>
        /// 文件下载完成回调
        /// </summary>
        /// <param name="sender">事件触发人</param>
        /// <param name="pEvent">AsyncCompletedEventArgs</param>
        private void CallBackDownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
        {
            // The in-progress entry is removed first in every outcome, which frees a slot.
            // Cancelled and failed transfers both reset the row to state 0 with a message and
            // raise the exception event. Success raises NotifyDownLoadCompleted, whose handler
            // copies the temp file to '.ps' and queues conversion.
            FileDownLoadMgrVMModel fileDownLoadMgrVMModel = sender as FileDownLoadMgrVMModel;
            fileDownLoadMgrVMModel.DownLoadUrl = null;
            FileDownLoadMgrVM.m_QueDowningFileList.Remove(m_QueDowningFileList.FirstOrDefault(p => p.FileID == fileDownLoadMgrVMModel.ID));
            DrareTra.Helpers.LogHelper.WriteLog(fileDownLoadMgrVMModel.DeviceCode + "-" + fileDownLoadMgrVMModel.StartTime + "-" + fileDownLoadMgrVMModel.EndTime + "请求文件下载完成时间：" + DateTime.Now.TimeOfDay.ToString(), LogType.Debug);
            if (pEvent.Cancelled || pEvent.Error != null)
            {
                string messageTip = "网络发生异常，请重试";
                if (!pEvent.Cancelled)
                {
                    DrareTra.Helpers.LogHelper.WriteLog(fileDownLoadMgrVMModel.DeviceCode + "-" + fileDownLoadMgrVMModel.StartTime + "-" + fileDownLoadMgrVMModel.EndTime + "-文件下载失败！" + "\r\n" + pEvent.Error.Message, LogType.Error);
                    // The file-in-use case is recognised by searching the exception message for
                    // the Chinese system text that reports a file used by another process.
                    if (Convert.ToBoolean(pEvent.Error?.Message.Contains("正由另一进程使用，因此该进程无法访问此文件")))
                    {
                        messageTip = "文件正在占用中";
                    }
                    else if (!string.IsNullOrWhiteSpace(pEvent.Error?.InnerException?.Message))
                    {
                        DrareTra.Helpers.LogHelper.WriteLog(pEvent.Error?.InnerException?.Message, LogType.Warn);
                    }
                }
                this.SetImageDownLoadVisable(fileDownLoadMgrVMModel, messageTip);
                EventMgr.TriggerEvent(EventId.NotifyDownLoadCompletedException, fileDownLoadMgrVMModel);
            }
            else
            {
                EventMgr.TriggerEvent(EventId.NotifyDownLoadCompleted, fileDownLoadMgrVMModel);
            }
        }

        /// <summary>
        /// 获取当前model
        /// </summary>
        /// <param name="sender">事件触发人</param>
        /// <returns>model</returns>
        private FileDownLoadMgrVMModel GetCurrentModel(object sender)
        {
            // Event payloads can be a row object that is not the one on screen, for example after
            // the lists have been rebuilt with new objects. The visible row with the same ID is
            // returned when present, otherwise the payload itself.
            FileDownLoadMgrVMModel fileDownLoadMgrVMModel = sender as FileDownLoadMgrVMModel;
            FileDownLoadMgrVMModel model = FileDownLoadMgrVMModelList.FirstOrDefault(p => p.ID == fileDownLoadMgrVMModel.ID);
            if (model != null)
            {
                fileDownLoadMgrVMModel = model;
            }
            return fileDownLoadMgrVMModel;
        }

        /// <summary>
        /// 下载进度改变实时绑定
        /// </summary>
        /// <param name="arg">传参</param>
        private void CallBackDownLoadStatesChanged(object arg)
        {
            // Runs on the thread that raised the event and sleeps 50 ms there before queuing the
            // UI update. Progress values are copied from the payload onto the matching visible
            // row.
            Thread.Sleep(50);
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("云存视频文件下载进度", () =>
            {
                FileDownLoadMgrVMModel model = arg as FileDownLoadMgrVMModel;
                FileDownLoadMgrVMModel find_model = this.GetCurrentModel(arg);
                if (find_model != null)
                {
                    this.SetLabelProgressVisable(find_model);
                    Random random = new Random();
                    int speed = random.Next(100, 900);
                    string backStr = speed.ToString("#0.000");
                    find_model.DownloadSpeed = backStr + "KB/s";
                    find_model.DownloadTime = DateTime.Now.Ticks;
                    find_model.DownLoadProgress = (model).DownLoadProgress;
                    find_model.DownLoadPercent = (model).DownLoadPercent;
                    find_model.DownLoadStatus = 1;
                    //针对下载中心还需要实时计算下载文件大小
                    if (this.m_CurrentWindow == "下载中心")
                    {
                        try
                        {
                            // In download-center mode the size column follows the file on disk:
                            // the temp file while downloading, otherwise the '.ps', otherwise the
                            // '.mp4', in MB to two places. With none of them present it shows 0MB.
                            double size = 0.00;
                            FileInfo file = new FileInfo(find_model.FilePath + "~" + find_model.ID + this.mFileExten + ".temp");
                            if (file.Exists)
                            {
                                size = Math.Round(Convert.ToDouble(file.Length) / 1024.00 / 1024.00, 2);
                            }
                            else if (File.Exists(CommonBase.GetStringFilePath(find_model.FilePath + this.mFileExten)))
                            {
                                file = new FileInfo(CommonBase.GetStringFilePath(find_model.FilePath + this.mFileExten));
                                if (file.Exists)
                                {
                                    size = Math.Round(Convert.ToDouble(file.Length) / 1024.00 / 1024.00, 2);
                                }
                            }
                            else if (File.Exists(CommonBase.GetStringFilePath(find_model.FilePath + this.mTargetFileExten)))
                            {
                                file = new FileInfo(CommonBase.GetStringFilePath(find_model.FilePath + this.mTargetFileExten));
                                if (file.Exists)
                                {
                                    size = Math.Round(Convert.ToDouble(file.Length) / 1024.00 / 1024.00, 2);
                                }
                            }
                            find_model.FileSize = (size).ToString() + "MB";
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("下载中心获取文件大小错误：" + ex.ToString(), LogType.Error);
                        }
                    }
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 文件下载完成处理
        /// </summary>
        /// <param name="arg">传参</param>
        private void CallBackDownLoadCompleted(object arg)
        {
            // Handles NotifyDownLoadCompleted. The rename and the queuing for conversion run on
            // the UI dispatcher at Background priority.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("云存视频文件下载完成修改文件名", () =>
            {
                FileDownLoadMgrVMModel model = arg as FileDownLoadMgrVMModel;
                model.DownLoadUrl = null;
                this.ModifyTempFile(model);
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 文件下载异常回调
        /// </summary>
        /// <param name="arg">传参</param>
        private void CallBackDownLoadCompletedException(object arg)
        {
            // Clears the URL on the payload and resets the visible row. The second temp-file
            // delete finds nothing once SetImageDownLoadVisable has removed the file, and the
            // File.Exists check skips it.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("云存视频文件下载发生异常", () =>
            {
                FileDownLoadMgrVMModel model = arg as FileDownLoadMgrVMModel;
                FileDownLoadMgrVMModel find_model = this.GetCurrentModel(arg);
                model.DownLoadUrl = null;
                this.SetImageDownLoadVisable(find_model, null);
                this.DeleteTempFile(find_model.FilePath + "~" + find_model.ID + this.mFileExten + ".temp");
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 删除下载的临时文件
        /// </summary>
        /// <param name="tempFilePath">临时文件的存储路径</param>
        private void DeleteTempFile(string tempFilePath)
        {
            // Used for temp, '.ps' and '.mp4' paths alike. A missing file is skipped, and any
            // exception is caught and logged rather than passed to the caller.
            try
            {
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("删除下载的临时文件：" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 修改下载的临时文件为正式文件
        /// </summary>
        /// <param name="fileDownLoadMgrVMModel">FileDownLoadMgrVMModel</param>
        private void ModifyTempFile(FileDownLoadMgrVMModel fileDownLoadMgrVMModel)
        {
            try
            {
                // Trace for FilePath '…\Name' and ID 42: the temp file is '…\Name~42.ps.temp'; the
                // suffix after the last '.' of '…\Name~42.ps' is '.ps'; cutting at the last '~'
                // gives the final '…\Name.ps'. The temp file is copied over any existing final
                // file and then deleted. With no temp file, nothing happens and no conversion is
                // queued.
                string tempFilePath = fileDownLoadMgrVMModel.FilePath + "~" + fileDownLoadMgrVMModel.ID + this.mFileExten;
                if (File.Exists(tempFilePath + ".temp"))
                {
                    string oldTempFilePath = tempFilePath;
                    string changefileexne = tempFilePath.Substring(tempFilePath.LastIndexOf("."));//做后缀的拼接
                    string finalFilePath = tempFilePath.Substring(0, tempFilePath.LastIndexOf("~")) + changefileexne;
                    File.Copy(tempFilePath + ".temp", finalFilePath, true);
                    Thread.Sleep(50);
                    this.DeleteTempFile(oldTempFilePath + ".temp");
                    Thread.Sleep(50);
                    //开始转码。ps格式转换为mp4格式
                    this.DownLoadFilePsToMp4(finalFilePath, fileDownLoadMgrVMModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("修改下载的临时文件为正式文件：" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 下载的文件，ps格式转换为mp4格式
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileDownLoadMgrVMModel">FileDownLoadMgrVMModel</param>
        private void DownLoadFilePsToMp4(string filePath, FileDownLoadMgrVMModel fileDownLoadMgrVMModel)
        {
            try
            {
                // The queue is shared by all instances, so both enqueue and dequeue lock it. This
                // instance's conversion worker is started if it is idle.
                lock (m_QueCompletedFileList)
                {
                    m_QueCompletedFileList.Enqueue(fileDownLoadMgrVMModel);
                }
                if (!this._bwTalk.IsBusy)
                {
                    this._bwTalk.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("云存文件：" + filePath + "——ps转码mp4发生异常：" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// bwTalk_DoWork
        /// </summary>
        /// <param name="sender">事件触发人</param>
        /// <param name="e">DoWorkEventArgs</param>
        private void bwTalk_DoWork(object sender, DoWorkEventArgs e)
        {
            // Polls every 500 ms and converts at most one file per pass. The static
            // m_IsTranCodeCompleted is true while a conversion runs, so the workers of different
            // instances take turns rather than converting at the same time.
            while (!this._bwTalk.CancellationPending)//是否是取消
            {
                Thread.Sleep(500);
                if (FileDownLoadMgrVM.m_QueCompletedFileList.Count > 0)
                {
                    if (FileDownLoadMgrVM.m_IsTranCodeCompleted)
                    {
                        Console.WriteLine("文件转码中，等待一下");
                        continue;
                    }
                    FileDownLoadMgrVM.m_IsTranCodeCompleted = true;
                    FileDownLoadMgrVMModel fileDownLoadMgrVMModel;
                    lock (FileDownLoadMgrVM.m_QueCompletedFileList)
                    {
                        fileDownLoadMgrVMModel = FileDownLoadMgrVM.m_QueCompletedFileList.Dequeue();
                    }
                    if (fileDownLoadMgrVMModel != null)
                    {
                        // The '.ps' path is rebuilt from the row as in ModifyTempFile and its
                        // extension removed, then every backslash is doubled. '…\Name.ps' becomes
                        // '…\\Name', and '.ps' and '.mp4' are appended to that for the two
                        // transcoder arguments.
                        string tempFilePath = fileDownLoadMgrVMModel.FilePath + "~" + fileDownLoadMgrVMModel.ID + this.mFileExten;
                        //由ps格式转换为mp4格式
                        string changefileexne = tempFilePath.Substring(tempFilePath.LastIndexOf("."));//做后缀的拼接
                        string finalFilePath = tempFilePath.Substring(0, tempFilePath.LastIndexOf("~")) + changefileexne;
                        string finalFilePathWithoutExten = finalFilePath.Substring(0, finalFilePath.LastIndexOf("."));
                        //处理参数字符\
                        finalFilePathWithoutExten = finalFilePathWithoutExten.Replace(@"\", @"\\");
                        int ret = 0;
                        try
                        {
                            //新的方法
                            ret = TranscoderSdk.ffcmd_ehome_mpeg2ps_transcode_mpeg4p14(finalFilePathWithoutExten + this.mFileExten, finalFilePathWithoutExten + this.mTargetFileExten, "", "", TranscoderSdk.FF_OS_PLATFORM.FF_OS_APPLE);
                            // A non-zero result from the first conversion call leads to a second
                            // attempt through the other SDK entry point after 50 ms. Only a result
                            // of 0 counts as success.
                            if (ret != 0)
                            {
                                Thread.Sleep(50);
                                //老的文件重新转换
                                ret = TranscoderSdk.ffcmd_mpeg2ps_transcode_mpeg4p14(finalFilePathWithoutExten + this.mFileExten, finalFilePathWithoutExten + this.mTargetFileExten);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("云存文件：" + finalFilePath + "——ps转码mp4失败，ErrorMsg:" + ex.Message, LogType.Error);
                        }
                        // On success the '.ps' is deleted and NotifyFileDownLoadCompleted is
                        // raised with the visible row, which switches that row to the view state.
                        if (ret == 0)
                        {
                            LogHelper.WriteLog("云存文件：" + finalFilePath + "——ps转码mp4成功！", LogType.Warn);
                            Thread.Sleep(50);
                            //删除转换前的ps文件
                            this.DeleteTempFile(finalFilePath);
                            FileDownLoadMgrVMModel find_model = GetCurrentModel(fileDownLoadMgrVMModel);
                            if (find_model != null)
                            {
                                Thread.Sleep(50);
                                EventMgr.TriggerEvent(EventId.NotifyFileDownLoadCompleted, find_model);
                            }
                        }
                        else
                        {
                            #region 异常考虑是文件生成为临时文件、中途删除取消、或者已经下载过该文件重复下载
                            //极端情况下，生成了mp4文件尽量删除mp4文件
                            finalFilePathWithoutExten = finalFilePathWithoutExten.Replace(@"\\", @"\");
                            // The doubled backslashes are undone to get the real path, and any
                            // partly written '.mp4' is removed. The '.ps' file stays, so
                            // CheckFileExists will still show the row as downloaded.
                            this.DeleteTempFile(finalFilePathWithoutExten + this.mTargetFileExten);
                            #endregion

                            this.messageTips("PS格式文件转码失败！");
                            LogHelper.WriteLog("云存文件：" + finalFilePath + "——ps转码mp4失败！", LogType.Error);
                        }
                    }
                    // The busy flag is cleared after every dequeued item, success or failure, so
                    // the next pass can take the following file.
                    FileDownLoadMgrVM.m_IsTranCodeCompleted = false;
                }
            }
        }

        #endregion 下载云存
    }

    #endregion 类
}
