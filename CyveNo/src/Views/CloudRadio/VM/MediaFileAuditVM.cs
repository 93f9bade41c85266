/*
 * Drives a media file audit page: it pages through a server-side media list, filters it, and sends
 * preview, pass and reject requests. Each request goes out through HttpMgr.SendPost under a
 * response ID, and the reply comes back to a handler that AddListen registers on EventMgr for that
 * ID. Replies that arrive before AddListen or after RemoveListen reach none of these handlers.
 * Search filters are copied into the m_ fields only when a search runs, so paging and refreshes
 * keep using the last searched filters and not what is currently typed. List replies replace the
 * rows and pager values; audit replies show a notice, set the shared data-change flag and reload
 * the list.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Controls;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Event;

namespace CyveNo.Views.CloudRadio.VM
{
    public class MediaFileAuditVM : ViewModelBase
    {
        /// <summary>
        /// The m_ fields are the filter snapshot sent with list requests; -1 means no filter for
        /// type or status, and m_selectType stays 0 until the first search, which makes
        /// RefreshDataList send no filters at all.
        /// </summary>
        string m_selectFileName = string.Empty;
        int m_selectType;
        int m_mediaFileType = -1;
        int m_auditStatus = -1;
        /// <summary>
        /// The list is replaced whole and then announced with OnPropertyChanged, because a
        /// List&lt;T&gt; raises no change events when its items change.
        /// </summary>
        public List<MediaFileListModel> MediaFileAudit { get; set; } = new List<MediaFileListModel>();

        #region 界面上的属性

        private string _selectFileName = string.Empty;
        /// <summary>
        /// Read only by SelectInfoExcute, so typing here has no effect until a search is run.
        /// </summary>
        public string SelectFileName
        {
            get { return _selectFileName; }
            set
            {
                _selectFileName = value;
                OnPropertyChanged(() => SelectFileName);
            }
        }

        private int _mediaFileType;
        /// <summary>
        /// The backing field starts at 0, not -1, so a search made before this value is changed
        /// copies 0 into m_mediaFileType and sends mediaType "0".
        /// </summary>
        public int MediaFileType
        {
            get { return _mediaFileType; }
            set
            {
                _mediaFileType = value;
                OnPropertyChanged(() => MediaFileType);
            }
        }


        private int _auditStatus;
        /// <summary>
        /// Starts at 0 as well, so an untouched selector sends auditStatus "0" once a search is
        /// made.
        /// </summary>
        public int AuditStatus
        {
            get { return _auditStatus; }
            set
            {
                _auditStatus = value;
                OnPropertyChanged(() => AuditStatus);
            }
        }


        /// <summary>
        /// One-based page number sent as pageNo; the list callback overwrites it with the pageNo
        /// the server returns.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }
        private int _pageCount = 0;
        /// <summary>
        /// Stays 0 until the first list reply; NextPage reads 0 or 1 as meaning there is no next
        /// page.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value;OnPropertyChanged(() => PageCount); }
        }

        private int _pageSize = 10;
        /// <summary>
        /// Sent as pageSize and then replaced by the page size echoed in the list reply.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value;OnPropertyChanged(() => PageSize); }
        }


        /// <summary>
        /// Set to Visible when a list or preview request is sent and set back to Collapsed by the
        /// matching callback.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;

        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set { _loadingVisiable = value; OnPropertyChanged(() => LoadingVisiable); }
        }


        #endregion

        #region 命令

        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 全选/全部取消命令
        /// </summary>
        public CommandBase SwitchCheckAllCmd { get; set; }

        /// <summary>
        ///直播监听按钮命令
        /// </summary>
        public CommandBase SetMonitorCmd { get; set; }

        /// <summary>
        /// 搜索按钮命令
        /// </summary>
        public CommandBase SelectCmd { get; set; }

        #endregion

        #region 构造函数


        /// <summary>
        /// MyBase is assigned from the main window's DataContext through the UI helper, and the
        /// audit and detail callbacks read MyBase, so they depend on this step having run.
        /// </summary>
        public MediaFileAuditVM()
        {
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke(string.Empty, () =>
            {
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext
                        as MainWindowVM).CommonBase;
                }
            });
            //上一页命令初始化
            PreviousPageCmd = new CommandBase(PreviousPage);

            //下一页命令初始化
            NextPageCmd = new CommandBase(NextPage);

            //搜索命令初始化
            SelectCmd = new CommandBase(SelectInfoExcute);
        }

        #endregion

        #region 命令函数

        /// <summary>
        /// Registered for the window-closing event in AddListen; it takes no action.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
        }

        /// <summary>
        /// 查看媒体文件审核详情按钮方法
        /// </summary>
        /// <param name="obj"></param>
        public void SelectDetailBtnExcute(object obj)
        {
            // The item goes to the detail window as it is, even when the cast gives null.
            var selectItem = (obj as MediaFileListModel);

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("查看媒体文件详情", () =>
            {
                NewMediaFileWindow window = new NewMediaFileWindow(selectItem);
                window.ShowDialog();
            });
        }

        /// <summary>
        /// 搜索按钮方法
        /// </summary>
        private void SelectInfoExcute(object obj)
        {
            // The check runs before any state changes, so a rejected search leaves the previous
            // filters and page in place.
            if (DeviceTreeFunction.IsContainsWrongWord(SelectFileName))
            {
                MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }
            // A search always restarts at page 1 and takes a fresh snapshot of the three filters.
            PageIndex = 1;
            m_selectType = 1;
            m_selectFileName = SelectFileName;
            m_mediaFileType = MediaFileType;
            m_auditStatus = AuditStatus;
            RefreshDataList();
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="obj"></param>
        public void AddListen(object obj)
        {
            // Listeners for these IDs are cleared before this view model adds its own handlers, so
            // calling AddListen again does not register the same handler twice.
            EventMgr.ClearListener(S_GetMediaList._ID);
            EventMgr.ClearListener(S_AuditMedia._ID);
            EventMgr.ClearListener(S_GetMediaInfo._ID);

            EventMgr.ClearListener(EventId.WindowCloing);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);

            EventMgr.AddListener(S_GetMediaList._ID, CallBackGetMediaFileList);

            EventMgr.AddListener(S_AuditMedia._ID, CallBackGetMediaAuditResult);

            EventMgr.AddListener(S_GetMediaInfo._ID, CallBackGetMediaFileDetail);
            // An empty list is loaded at once; otherwise the list is reloaded only when the shared
            // flag shows a change (the audit callback sets it), and the flag is then cleared.
            if (MediaFileAudit == null || MediaFileAudit.Count < 1 )
            {
                RefreshDataList();             
            }        
            else if (CloudRadioMediaFileDataMgr.GetDataChange())
            {
                RefreshDataList();
                CloudRadioMediaFileDataMgr.SetDataChange(false);
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveListen(object obj)
        {
            // Removes the same four handlers that AddListen adds, so replies stop reaching this
            // view model.
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);

            EventMgr.RemoveListener(S_GetMediaList._ID, CallBackGetMediaFileList);

            EventMgr.RemoveListener(S_AuditMedia._ID, CallBackGetMediaAuditResult);

            EventMgr.RemoveListener(S_GetMediaInfo._ID, CallBackGetMediaFileDetail);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void PreviousPage(object obj)
        {
            // Already on the first page, so no request is sent.
            if (PageIndex == 1)
            {
                return;
            }
            else
            {
                PageIndex = PageIndex - 1;
                RefreshPageSetting();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        private void NextPage(object obj)
        {
            // Example: with PageCount 3, PageIndex 3 returns here, while PageIndex 2 becomes 3 and
            // reloads.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
            {
                return;
            }
            else
            {
                PageIndex = PageIndex + 1;
                RefreshPageSetting();
            }
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="obj"></param>
        public void RefreshOpenNode(object obj)
        {
            // Goes back to page 1 and keeps the current search snapshot.
            PageIndex = 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// 刷新页面设置
        /// </summary>
        private void RefreshPageSetting()
        {
            RefreshDataList();
        }

        /// <summary>
        /// 试听按钮方法
        /// </summary>
        /// <param name="obj"></param>
        public void PreviewExcute(object obj)
        {
            // The reply is handled by CallBackGetMediaFileDetail, which hides the overlay and
            // opens the audition window.
            LoadingVisiable = Visibility.Visible;
            var selectModel = obj as MediaFileListModel;
            var sendHash = new Dictionary<string, string>();
            sendHash.Add("mediaId", selectModel.FileId);
            HttpMgr.SendPost(S_GetMediaInfo._ID, S_GetMediaInfo._URL, sendHash);
        }

        /// <summary>
        /// 审核通过按钮方法
        /// </summary>
        /// <param name="obj"></param>
        public void PassExcute(object obj)
        {
            var selectModel = obj as MediaFileListModel;
            var sendHash = new Dictionary<string, string>();
            sendHash.Add("mediaId", selectModel.FileId);
            sendHash.Add("type", "2");
            // The extra "2" comes back as the second element of the object array passed to
            // CallBackGetMediaAuditResult, which uses it to choose the notice text.
            HttpMgr.SendPost(S_AuditMedia._ID, S_AuditMedia._URL, sendHash,"2");
        }

        /// <summary>
        /// 拒绝按钮方法
        /// </summary>
        /// <param name="obj"></param>
        public void RefuseExcute(object obj)
        {
            var selectModel = obj as MediaFileListModel;
            var sendHash = new Dictionary<string, string>();
            sendHash.Add("mediaId", selectModel.FileId);
            sendHash.Add("type", "3");
            // Same request as PassExcute, with type "3" in both the body and the value passed back
            // to the callback.
            HttpMgr.SendPost(S_AuditMedia._ID, S_AuditMedia._URL, sendHash, "3");
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshDataList()
        {
            LoadingVisiable = Visibility.Visible;
            var sendHash = new Dictionary<string, string>();

            sendHash.Add("pageNo", PageIndex.ToString());
            sendHash.Add("pageSize", PageSize.ToString());
            
            // Filters are added only after a search has run, and each one only when it is set, so
            // an empty name or a -1 value is left out of the request.
            if (m_selectType == 1)
            {
                if (!string.IsNullOrEmpty(m_selectFileName))
                {
                    sendHash.Add("fileName", m_selectFileName);
                }
                if (m_mediaFileType != -1)
                {
                    sendHash.Add("mediaType", m_mediaFileType.ToString());
                }
                if (m_auditStatus != -1)
                {
                    sendHash.Add("auditStatus", m_auditStatus.ToString());
                }
            }

            // The reply arrives through the S_GetMediaList listener at CallBackGetMediaFileList.
            HttpMgr.SendPost(S_GetMediaList._ID, S_GetMediaList._URL, sendHash);
        }

        private void CallBackRefreshOpenNode(object pArg)
        {
            RefreshDataList();
        }

        private void CallBackGetMediaFileList(object pArg)
        {

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件列表回调", () =>
            {
                var mainWindowVM = ((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM;
                // Replies are ignored unless tab 2 is selected; this check runs before the overlay
                // is hidden, so in that case the overlay stays visible.
                if ((mainWindowVM?.CommonBase).SelectedCloudRadioAITab != 2)
                {
                    return;
                }
                LoadingVisiable = Visibility.Collapsed;
                if (pArg == null)
                {
                    return;
                }
               
                var dataModel = pArg as S_GetMediaList;

                // A successful payload with no data or no list clears the rows; an error code goes
                // on to its message below.
                if(dataModel.code == 0 && (dataModel.data == null || dataModel.data.mediaList == null))
                {
                    MediaFileAudit = new List<MediaFileListModel>();
                    OnPropertyChanged(() => MediaFileAudit);
                    return; 
                }

                // Code -1 shows the server's message directly, and every other non-zero code goes
                // to NetDataCommon.ShowNetMsg.
                if (dataModel.code!=0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                var fileList = new List<MediaFileListModel>();

                // Each server item becomes a row: the numeric type and status are cast to the
                // enums, and createTime is converted by DateTimeHelper and formatted as yyyy-MM-dd
                // HH:mm:ss.
                foreach (var item in dataModel.data.mediaList)
                {
                    MediaFileListModel model = new MediaFileListModel();
                    model.FileId = item.mediaId.ToString();
                    model.FileName = item.mediaName;
                    model.FileSourceType = (MediaFileSourceType)item.mediaType;
                    model.AuditType = (MediaFileAuditType)item.auditStatus;
                    model.Creator = item.account;
                    model.CreatorTime = DrareTra.Helpers.DateTimeHelper.ToDateTime(item.createTime.ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    model.PlayDuration = item.playDuration;
                    model.FileSize = item.fileSize;
                    fileList.Add(model);
                }
                MediaFileAudit = fileList;
                OnPropertyChanged(() => MediaFileAudit);

                // The pager takes the server's totalPage, pageSize and pageNo, so it shows the
                // values the server actually used.
                PageCount = dataModel.data.totalPage;
                PageSize = dataModel.data.pageSize;
                PageIndex = dataModel.data.pageNo;
            });
        }

        private void CallBackGetMediaAuditResult(object pArg)
        {
            // This check runs on the calling thread before the UI dispatch and reads the MyBase
            // value set in the constructor.
            if (MyBase.SelectedCloudRadioAITab != 2)
            {
                return;
            }
            if (pArg == null)
            {
                return;
            }
            // The payload is expected to be an object array holding the S_AuditMedia reply and the
            // type string passed to SendPost.
            var replyArgs = pArg as object[];
            if (replyArgs == null)
            {
                return;
            }
            var dataModel = replyArgs[0] as S_AuditMedia;
            var type = replyArgs[1] as string;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取媒体文件审核结果回调", () =>
            {
                if (dataModel.code!=0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                // Any type other than "2" shows the rejection notice.
                if (type == "2")
                {
                    Growl.Info("审核通过", "successed", "MediaFileAuditCtrl");
                }
                else
                {
                    Growl.Info("审核不通过", "failed", "MediaFileAuditCtrl");
                }
            });
            // The flag is set and the list reloaded right after the notice is queued, whatever
            // code the reply carried.
            CloudRadioMediaFileDataMgr.SetDataChange(true);
            RefreshDataList();
        }

        private void CallBackGetMediaFileDetail(object pArg)
        {
            // Same tab check as the other callbacks; here it also runs before the overlay is
            // hidden.
            if (MyBase.SelectedCloudRadioAITab != 2)
            {
                return;
            }
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as S_GetMediaInfo;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件详情回调", () =>
            {

                if (dataModel.code!=0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }
                // A successful reply without a media record opens no window.
                if (dataModel.data == null || dataModel.data.broadcastMedia == null)
                {
                    return;
                }
                string mediafileUrl = dataModel.data.broadcastMedia.mediaUrl;

                // A null playDuration becomes 0 seconds for the audition window.
                double duration = dataModel.data.broadcastMedia.playDuration != null ? (double)dataModel.data.broadcastMedia.playDuration : 0;
                // The window opens modally, so this UI callback waits until it is closed.
                AuditionWindow window = new AuditionWindow(GetFileType.媒体文件, dataModel.data.broadcastMedia.mediaId, duration, dataModel.data.broadcastMedia.mediaName);
                window.ShowDialog();
            }
            );

        }
        #endregion
    }
}
