/*
 * Shows a paged list of exported report files and downloads a chosen one to a local path. Each
 * page is fetched by posting pageNo and a page size of 20, and a one-shot listener fills
 * OuputItemList on the UI thread. The constructor loads the current page, which starts at 1, and
 * every MessageOutputSuccessed event reloads from page 1. Previous and next commands move
 * CurrentIndex and refetch, and an empty reply moves the index back. Downloading first asks for a
 * save path, then posts the file id, and passes the response data and the stored path to the
 * download manager.
 */
using IModelDataHandle.NetData.AlroRen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using DrareTra.DownLoad;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Model;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using CyveNo.Event;
namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// 导出记录VM
    /// </summary>
    public class OutputMessageRecordVM : ViewModelBase
    {
        #region 成员变量
        /// <summary>
        /// Sent as pageSize with every list request.
        /// </summary>
        private int _PageSize = 20;  //当前页大小

        private Dictionary<string, int> _DownloadStatus = new Dictionary<string, int>();  //下载状态 
        /// <summary>
        /// One-based page number. RequestOutputList sends it as pageNo, and the list callback steps
        /// it back when a page comes back empty.
        /// </summary>
        private int _CurrentIndex = 1;

        /// <summary>
        /// 当前索引
        /// </summary>
        public int CurrentIndex
        {
            get { return _CurrentIndex; }
            set
            {
                _CurrentIndex = value;

                OnPropertyChanged(() => CurrentIndex);
            }
        }

        /// <summary>
        /// Cleared and refilled on each non-empty page response. Each row also carries the
        /// StorePath that OnDownloadCommand sets.
        /// </summary>
        private ObservableCollection<MessageOutputDownloadStatusItem> _OuputItemList = new ObservableCollection<MessageOutputDownloadStatusItem>();  //导出信息列表

        public ObservableCollection<MessageOutputDownloadStatusItem> OuputItemList
        {
            get { return _OuputItemList; }
            set
            {
                _OuputItemList = value;

                OnPropertyChanged(() => OuputItemList);
            }
        }

        private Visibility _LoadingVisiable = Visibility.Collapsed;  //加载视觉
        public Visibility LoadingVisiable
        {
            get { return _LoadingVisiable; }
            set
            {
                _LoadingVisiable = value;

                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        //命令

        /// <summary>
        /// 上一页命令
        /// </summary>
        public CommandBase PrePageCommand { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCommand { get; set; }

        /// <summary>
        /// 重试
        /// </summary>
        public CommandBase RetryCommand { get; set; }

        /// <summary>
        /// 下载命令
        /// </summary>
        public CommandBase DownloadCommand { get; set; }

        /// <summary>
        /// 窗口加载命令
        /// </summary>
        public CommandBase WindowLoadedCommand { get; set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public OutputMessageRecordVM()
        {
            PrePageCommand = new CommandBase(OnPrePageCommand);
            NextPageCommand = new CommandBase(OnNextPageCommand);
            RetryCommand = new CommandBase(OnRetryCommand);
            DownloadCommand = new CommandBase(OnDownloadCommand);
            WindowLoadedCommand = new CommandBase(OnWindowLoadedCommand);

            // Issues the first list request from the constructor, while CurrentIndex is still 1.
            ResetAllData();  //重置数据

            // Added here and removed only in the finalizer, so it stays registered until the
            // garbage collector finalizes this instance.
            EventMgr.AddListener(EventId.MessageOutputSuccessed, OnMessageOutputSuccessed);  //消息导出成功监听
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~OutputMessageRecordVM()
        {
            EventMgr.RemoveListener(EventId.MessageOutputSuccessed, OnMessageOutputSuccessed);  //移除消息导出成功监听
        }

        #region 监听处理
        /// <summary>
        /// 消息导出成功监听
        /// </summary>
        /// <param name="obj"></param>
        private void OnMessageOutputSuccessed(object obj)
        {
            // Dispatcher.Invoke runs this same method synchronously on the UI thread. The early
            // return keeps the calling thread from running the body a second time.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    OnMessageOutputSuccessed(obj);
                });
                return;
            }

            // Returns to page 1 before reloading, so the reload shows the first page.
            CurrentIndex = 1;
            ResetAllData();
        }
        #endregion

        #region 成员函数
        /// <summary>
        /// 导出文件列表请求
        /// </summary>
        /// <param name="pageNo"></param>
        private void RequestOutputList(int pageNo)
        {
            // Stays visible until the callback runs. The callback collapses it before any check,
            // so it also hides on errors and empty results.
            LoadingVisiable = Visibility.Visible;

            // A listener is registered for each request, and the callback clears every listener
            // for this id.
            EventMgr.AddListener(S_SelectReportFileList._ID, RequestOutputListCallback);  //请求功能列表返回回调

            Dictionary<string, string> postParams = new Dictionary<string, string>();  //请求参数
            postParams.Add("pageNo", string.Format("{0}", pageNo));  //请求页码
            postParams.Add("pageSize", string.Format("{0}", _PageSize));  //请求页面大小

            // The same id keys both the listener and the post, which ties the reply to
            // RequestOutputListCallback.
            HttpMgr.SendPost(S_SelectReportFileList._ID, S_SelectReportFileList._URL, postParams);
        }

        /// <summary>
        /// 导出列表返回回调
        /// </summary>
        /// <param name="obj"></param>
        private void RequestOutputListCallback(object obj)
        {
            // Clearing runs on the calling thread before the switch to the UI thread, and runs
            // once more after the re-invocation.
            EventMgr.ClearListener(S_SelectReportFileList._ID);  //清理请求列表监听
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    RequestOutputListCallback(obj);
                });
                return;
            }

            LoadingVisiable = Visibility.Collapsed;

            if (null == obj) { return; }
            S_SelectReportFileList dataModel = obj as S_SelectReportFileList;
            // A nonzero code shows the server message and leaves the current list unchanged.
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }

            //列表为空时返回上一页
            if (dataModel.data.list.Count == 0)
            {
                // An empty page undoes the page move without refetching. For example, on page 3
                // the next command requests page 4, the empty reply sets CurrentIndex back to 3,
                // and the list still shows page 3's rows. On page 1 the index stays 1.
                if (CurrentIndex > 1)
                {
                    CurrentIndex--;
                }
                return;
            }

            //更新列表
            OuputItemList.Clear();
            // Each row starts with Rate 0 and records the page number the server reported, not
            // CurrentIndex.
            foreach (FileInfo fileInfo in dataModel.data.list)
            {
                OuputItemList.Add(new MessageOutputDownloadStatusItem()
                {
                    Id = fileInfo.id,
                    FileName = fileInfo.fileName,
                    CreateDateTime = fileInfo.createDateTime,
                    Rate = 0,
                    CurrentPageNo = dataModel.data.pageNo,
                    StatusName = fileInfo.statusName
                });
            }

            //刷新UI
            OuputItemList = OuputItemList;
        }

        /// <summary>
        /// 下载请求
        /// </summary>
        private void RequestDownload(string id)
        {
            LoadingVisiable = Visibility.Visible;

            // As with the list request, one listener is added per download request, and the
            // callback removes it.
            EventMgr.AddListener(S_FileDownload._ID, RequestDownloadtCallback);  //请求获取下载链接

            Dictionary<string, string> postParams = new Dictionary<string, string>();  //请求参数
            // A null id is sent as an empty string.
            postParams.Add("id", id == null ? "" : id.ToString());

            // The id is passed as extra state. The callback reads the response from element 0 of
            // the object array it receives and this id from element 1.
            HttpMgr.SendPost(S_FileDownload._ID, S_FileDownload._URL, postParams, id);
        }

        /// <summary>
        /// 检查下载结果回调
        /// </summary>
        /// <param name="obj"></param>
        private void RequestDownloadtCallback(object obj)
        {
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    RequestDownloadtCallback(obj);
                });
                return;
            }

            LoadingVisiable = Visibility.Collapsed;
            // Removed after switching to the UI thread, whereas the list callback clears its
            // listener before switching.
            EventMgr.RemoveListener(S_FileDownload._ID, RequestDownloadtCallback);  //清理请求下载链接监听
            //解析数据
            if (null == obj) { return; }
            object[] objs = obj as object[];
            S_FileDownload dataModel = objs[0] as S_FileDownload;  //网络数据
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }

            MessageBox_Ext.Show("请求成功，稍后将启动下载!");

            // The row is found by id. If a reload has replaced the list and that id is gone, no
            // download starts.
            MessageOutputDownloadStatusItem item = OuputItemList.FirstOrDefault(temp => temp.Id == (objs[1] as string));
            if (null == item) { return; }
            // The download writes to the StorePath chosen in the save dialog and is keyed by the
            // row's id. Progress and completion go to the two callbacks below.
            DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(dataModel.data, item.StorePath, item.Id, CallBackDownLoadProgress, CallBackDownLoadCompleted));  //创建并开始下载
        }
        /// <summary>
        /// 测试数据
        /// </summary>
        private void TestData()
        {
            // Adds 100 rows with identical fixed values and reassigns the property after each one
            // to raise a change notification.
            for (int i = 0; i < 100; ++i)
            {
                MessageOutputDownloadStatusItem item = new MessageOutputDownloadStatusItem()
                {
                    Id = "22222",
                    FileName = "wocacacaca",
                    StatusName = "导出中",
                };

                OuputItemList.Add(item);
                OuputItemList = OuputItemList;
            }
        }
        #endregion

        #region 命令处理
        /// <summary>
        /// 上一页命令处理
        /// </summary>
        /// <param name="obj"></param>
        private void OnPrePageCommand(object obj)
        {
            // Page 1 is the floor, so the command does nothing there.
            if (1 == CurrentIndex) { return; }

            CurrentIndex -= 1;
            RequestOutputList(CurrentIndex);
        }

        /// <summary>
        /// 下一页命令处理
        /// </summary>
        /// <param name="obj"></param>
        private void OnNextPageCommand(object obj)
        {
            // There is no upper bound here. Going past the last page gets an empty reply, and the
            // callback then moves the index back.
            CurrentIndex += 1;
            RequestOutputList(CurrentIndex);
        }
        
        /// <summary>
        /// 重试命令处理
        /// </summary>
        private void OnRetryCommand(object obj)
        {
        }

        /// <summary>
        /// 下载命令处理
        /// </summary>
        /// <param name="obj"></param>
        private void OnDownloadCommand(object obj)
        {
            // The command parameter is expected to be the row to download, and its file name seeds
            // the dialog.
            MessageOutputDownloadStatusItem item = obj as MessageOutputDownloadStatusItem;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Title = "请选择文件";
            // The filter offers only .xlsx files.
            saveFileDialog1.Filter = "(*.xlsx)|*.xlsx";
            saveFileDialog1.FileName = item.FileName;
            saveFileDialog1.FilterIndex = 1;

            // Cancelling sends no request and leaves the row unchanged. On OK the path is stored
            // first, so the download callback can find it on the row.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                item.StorePath = saveFileDialog1.FileName;
                RequestDownload(item.Id);
            }
        }

        /// <summary>
        /// 窗口加载完成时处理
        /// </summary>
        /// <param name="obj"></param>
        private void OnWindowLoadedCommand(object obj)
        {
            
        }
        #endregion

        #region 下载管理回调
        /// <summary>
        /// 下载进度回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pEvent"></param>
        private void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
        {


        }

        /// <summary>
        /// 下载完成回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pEvent"></param>
        private void CallBackDownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
        {
        }
        #endregion

        #region 内部成员函数
        /// <summary>
        /// 重置所有数据
        /// </summary>
        private void ResetAllData()
        {
            // Uses the same UI-thread redirection as the listener above. The page requested is
            // CurrentIndex, which is 1 at construction and after a successful export.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ResetAllData();
                });
                return;
            }
            RequestOutputList(CurrentIndex);  //请求数据列表
        }
        #endregion

    }
}
