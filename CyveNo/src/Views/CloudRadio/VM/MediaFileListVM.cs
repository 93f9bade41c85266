/*
 * Drives a paged, filterable list of cloud radio media files: commands and event callbacks build
 * POST requests through HttpMgr, and the bound list is rebuilt when the matching response event
 * arrives. Values typed into SelectFileName, MediaFileType and AuditStatus only take effect after
 * the select command copies them into the m_ fields and sets m_selectType to 1, and paging then
 * reuses those copies. AddListen must run before any response can be handled, and RemoveListen
 * drops the same four subscriptions. Deleting sends an audit request, and a successful audit
 * response marks the shared data as changed and reloads the list.
 */
using IModelDataHandle;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.ViewModels;
using CyveNo.VM;
using System.Collections.Generic;
using System.Windows;
using IModelDataHandle.NetData.CloudEyes;
using ResponseModel = IModelDataHandle.ResponseModel;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 云喇叭媒体文件列表VM类
    /// </summary>
    public class MediaFileListVM : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 列表数据
        /// </summary>
        public List<MediaFileListModel> MediaFileList { get; set; } = new List<MediaFileListModel>();

        /// <summary>
        /// 选中的媒体文件名
        /// </summary>
        private string m_selectFileName = string.Empty;
        /// <summary>
        /// 输入的媒体文件名
        /// </summary>
        private string _selectFileName = string.Empty;
        /// <summary>
        /// Bound input only: requests use m_selectFileName, which changes only when a search is
        /// run.
        /// </summary>
        public string SelectFileName
        {
            get => _selectFileName;
            set
            {
                _selectFileName = value;
                OnPropertyChanged(() => SelectFileName);
            }
        }

        /// <summary>
        /// 选中的媒体文件类型
        /// </summary>
        private int m_mediaFileType = -1;
        /// <summary>
        /// 输入的媒体文件类型
        /// </summary>
        private int _mediaFileType;
        /// <summary>
        /// A value of -1, once copied into m_mediaFileType, leaves the mediaType parameter out of
        /// the request.
        /// </summary>
        public int MediaFileType
        {
            get => _mediaFileType;
            set
            {
                _mediaFileType = value;
                OnPropertyChanged(() => MediaFileType);
            }
        }

        /// <summary>
        /// 选中的审核状态
        /// </summary>
        private int m_auditStatus = -1;
        /// <summary>
        /// 输入的审核状态
        /// </summary>
        private int _auditStatus;
        /// <summary>
        /// A value of -1, once copied into m_auditStatus, leaves the auditStatus parameter out of
        /// the request.
        /// </summary>
        public int AuditStatus
        {
            get => _auditStatus;
            set
            {
                _auditStatus = value;
                OnPropertyChanged(() => AuditStatus);
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// One-based page number sent as pageNo; PreviousPage never moves it below 1.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// 总页码
        /// </summary>
        private int _pageCount;
        /// <summary>
        /// Taken from totalPage in each successful list response that has data; 0 or 1 makes
        /// NextPage do nothing.
        /// </summary>
        public int PageCount
        {
            get => _pageCount;
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 每页显示数量
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Sent as pageSize with every list request.
        /// </summary>
        public int PageSize
        {
            get => _pageSize;
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }
        #endregion

        /// <summary>
        /// 选择
        /// </summary>
        public CommandBase SelectCmd { get; set; }

        /// <summary>
        /// 新建媒体文件
        /// </summary>
        public CommandBase NewMediaFileCmd { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MediaFileListVM()
        {
            // MyBase is read from the main window's view model through the UI helper, because WPF
            // window objects belong to the UI thread; both response callbacks read
            // MyBase.SelectedCloudRadioAITab, so it must be set before responses arrive.
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("", () =>
            {
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase;
                }
            });
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SelectCmd = new CommandBase(SelectInfoExcute);
            NewMediaFileCmd = new CommandBase(NewMediaFileCmdExcute);
        }

        private void WindowCloing(object pArgs)
        {

        }

        /// <summary>
        /// 查看详情按钮点击
        /// </summary>
        /// <param name="obj"></param>
        public void SelectDetailBtnExcute(object obj)
        {
            // Passing the clicked item to the window constructor opens the dialog for that
            // existing file, while the parameterless constructor is used to create a new one.
            MediaFileListModel selectItem = obj as MediaFileListModel;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("查看媒体文件详情", () =>
            {
                NewMediaFileWindow mediaFileWindow = new NewMediaFileWindow(selectItem);
                mediaFileWindow.ShowDialog();
            });
            
        }

        /// <summary>
        /// 删除按钮点击
        /// </summary>
        /// <param name="obj"></param>
        public void DelBtnExcute(object obj)
        {
            //用户确认窗口
            bool? bconfirm = MessageBox_Ext.ShowDelGroupOKCancel(
                "确认删除该媒体文件",
                "确认删除该媒体文件后将无法恢复，请谨慎操作。");
            // Only an explicit true sends the request. A null result from the dialog cancels.
            if (bconfirm != true)
                return;
            // The parameter must be a MediaFileListModel; any other object gives null here, and
            // reading FileId then throws.
            MediaFileListModel selectItem = obj as MediaFileListModel;
            Dictionary<string, string> auditParams = new Dictionary<string, string>();
            auditParams.Add("mediaId", selectItem.FileId);
            // The outcome arrives as the S_AuditMedia event and is handled by
            // CallBackGetMediaAuditResult, which reloads the list on success.
            auditParams.Add("type", "4");
            HttpMgr.SendPost(S_AuditMedia._ID, S_AuditMedia._URL, auditParams);
        }
        
        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="obj"></param>
        public void AddListen(object obj)
        {
            // Each handler registered here must be removed with the same delegate in RemoveListen,
            // or callbacks keep reaching this instance.
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(S_GetMediaList._ID, CallBackGetMediaFileList);
            EventMgr.AddListener(EventId.NotifyRefreshCloudRadioMediaFileList, CallBackRefreshOpenNode);
            EventMgr.AddListener(S_AuditMedia._ID, CallBackGetMediaAuditResult);
            // A null or empty list always triggers a load; otherwise the list is reloaded only
            // when the shared change flag is set, and the flag is then cleared so the next call
            // does not reload again.
            if (MediaFileList == null || MediaFileList.Count < 1)
            {
                RefreshDataList();
                return;
            }
            if ((CloudRadioMediaFileDataMgr.GetDataChange()))
            {
                RefreshDataList();
                CloudRadioMediaFileDataMgr.SetDataChange(false);
            }
        }

        /// <summary>
        /// 去除监听
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveListen(object obj)
        {
            // Removes the same four event and handler pairs that AddListen adds.
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(S_GetMediaList._ID, CallBackGetMediaFileList);
            EventMgr.RemoveListener(EventId.NotifyRefreshCloudRadioMediaFileList, CallBackRefreshOpenNode);
            EventMgr.RemoveListener(S_AuditMedia._ID, CallBackGetMediaAuditResult);
        }

        #region 按钮执行
        private void SelectInfoExcute(object obj)
        {
            // The query is logged before validation, so a rejected search is still logged.
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileList_query");
            // Rejected input returns early, leaving the previous filters and page unchanged.
            if (DeviceTreeFunction.IsContainsWrongWord(SelectFileName))
            {
                MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }
            // A search restarts at page 1 and takes a snapshot of the inputs; for example, after
            // searching "a" and then typing "b" without searching, the next page still filters on
            // "a".
            PageIndex = 1;
            m_selectType = 1;
            m_selectFileName = SelectFileName;
            m_mediaFileType = MediaFileType;
            m_auditStatus = AuditStatus;
            RefreshDataList();
        }
        private void NewMediaFileCmdExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileList_newMediaFile");
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("新建音频文件对话框", () =>
            {
                NewMediaFileWindow mediaFileWindow = new NewMediaFileWindow();
                mediaFileWindow.ShowDialog();
            });
            
        }
        /// <summary>
        /// 0 sends paging parameters only; 1 also sends the filter snapshot.
        /// CallBackRefreshOpenNode sets it back to 0.
        /// </summary>
        private int m_selectType = 0;//1为点击按钮查询
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            // The lower bound is page 1, so no request is sent from the first page.
            if (PageIndex == 1)
                return;
            PageIndex -= 1;
            RefreshPageSetting();
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(object obj)
        {
            // Example: with PageCount 3, page 3 sends nothing, while page 2 moves to 3 and
            // requests pageNo 3. PageCount stays 0 until a response sets it, so paging forward is
            // blocked before the first result.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
                return;
            PageIndex += 1;
            RefreshPageSetting();
        }
        /// <summary>
        /// Unlike CallBackRefreshOpenNode, this leaves m_selectType unchanged, so an active search
        /// keeps its filters when it returns to page 1.
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            PageIndex = 1;
            RefreshPageSetting();
        }
        private void RefreshPageSetting()
        {
            //刷新数据
            RefreshDataList();
        }
        /// <summary>
        /// 刷新列表数据
        /// </summary>
        private void RefreshDataList()
        {
            // Example: after searching for "x" with type -1 and status 2, page 1 sends pageNo=1,
            // pageSize=10, fileName=x and auditStatus=2. An empty name is left out.
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("pageNo", PageIndex.ToString());
            postData.Add("pageSize", PageSize.ToString());
            if (m_selectType == 1)
            {
                if (!string.IsNullOrEmpty(m_selectFileName))
                    postData.Add("fileName", m_selectFileName);
                if (m_mediaFileType != -1)
                    postData.Add("mediaType", m_mediaFileType.ToString());
                if (m_auditStatus != -1)
                    postData.Add("auditStatus", m_auditStatus.ToString());
            }
            
            // The result is not returned here; it arrives as the S_GetMediaList event that
            // AddListen routes to CallBackGetMediaFileList.
            HttpMgr.SendPost(S_GetMediaList._ID, S_GetMediaList._URL, postData);
        }
        #endregion

        #region 消息回调
        /// <summary>
        /// 刷新节点消息回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackRefreshOpenNode(object pArg)
        {
            // The refresh notification leaves search mode, so the stored filters stay in the
            // fields but are no longer sent, and the list starts again at page 1.
            m_selectType = 0;
            PageIndex = 1;
            RefreshDataList();
        }

        /// <summary>
        /// 媒体文件审核结果回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMediaAuditResult(object pArg)
        {
            // Responses are ignored unless tab 1 of the cloud radio view is selected, so a result
            // that arrives while another tab is shown is dropped.
            if (MyBase.SelectedCloudRadioAITab != 1)
                return;
            if (pArg == null)
                return;
            S_AuditMedia dataModel = pArg as S_AuditMedia;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件审核结果回调", () =>
            {
                // Code 0 means success; -1 shows the server's message as is, and any other code
                // goes to the shared network message display.
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }
                    return;
                }
                // Setting the flag makes the next AddListen reload as well, and the current page
                // is reloaded now with the current search mode.
                CloudRadioMediaFileDataMgr.SetDataChange(true);
                RefreshDataList();
                return;
            });
        }

        /// <summary>
        /// 获取媒体文件列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMediaFileList(object pArg)
        {
            // Uses the same tab check as the audit callback, so list responses that arrive under
            // another tab do not overwrite the view.
            if (MyBase.SelectedCloudRadioAITab != 1)
                return;
            if (pArg == null)
                return;
            S_GetMediaList dataModel = pArg as S_GetMediaList;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件列表回调", () =>
            {
                if (dataModel.code != 0)
                {
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                    }
                    else
                    {
                        NetDataCommon.ShowNetMsg(pArg);
                    }
                    return;
                }
                // With no data the view is emptied, but PageCount keeps its previous value.
                if (dataModel.data == null || dataModel.data.mediaList == null)
                {
                    MediaFileList = new List<MediaFileListModel>();
                    OnPropertyChanged(() => MediaFileList);
                    return;
                }
                List<MediaFileListModel> mediaFiles = new List<MediaFileListModel>();
                foreach (ResponseModel.MediaListModel media in dataModel.data.mediaList)
                {
                    MediaFileListModel mediaFile = new MediaFileListModel();
                    mediaFile.FileId = media.mediaId.ToString();
                    mediaFile.FileName = media.mediaName;
                    // The numeric mediaType and auditStatus are cast straight to the enums, so
                    // server values must match the enum definitions.
                    mediaFile.FileSourceType = (MediaFileSourceType)media.mediaType;
                    mediaFile.AuditType = (MediaFileAuditType)media.auditStatus;
                    mediaFile.Creator = media.account;
                    // createTime goes through its string form into DateTimeHelper and is shown as
                    // "yyyy-MM-dd HH:mm:ss".
                    mediaFile.CreatorTime = DateTimeHelper.ToDateTime(media.createTime
                        .ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    mediaFile.PlayDuration = media.playDuration;
                    mediaFile.FileSize = media.fileSize;
                    mediaFiles.Add(mediaFile);
                }
                // The new list is published before PageCount changes, so the view first shows the
                // new rows and then the new page total.
                MediaFileList = mediaFiles;
                OnPropertyChanged(() => MediaFileList);
                PageCount = dataModel.data.totalPage;
                return;
            });
        }
        #endregion 消息回调
    }
}
