/*
 * Backs the media file audit list by paging through media files on the server, applying optional
 * name, type and audit-status filters, and sending pass, reject and preview requests. Requests go
 * out through HttpMgr.SendPost, and replies come back through EventMgr callbacks that AddListen
 * registers and RemoveListen removes. Filters are copied into the m_ fields only when a query is
 * run, and RefreshDataList builds every list request from those copies plus the paging properties.
 * List, audit and detail replies are ignored unless MyBase.SelectedCloudRadioAITab is 2. An audit
 * reply also sets a shared change flag and reloads the list.
 */
using HandyControl.Controls;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.CarSearch;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 媒体文件审核
    /// </summary>
    public class MediaFileAuditVM : ViewModelBase
    {
        /// <summary>
        /// 媒体文件审核
        /// </summary>
        public List<Models.DataModel.CloudRadio.MediaFile.MediaFileListModel> MediaFileAudit { get; set; }
            = new List<Models.DataModel.CloudRadio.MediaFile.MediaFileListModel>();

        /// <summary>
        /// Snapshot of the filters taken by SelectInfoExcute; paging and refreshes reuse these
        /// copies, so editing the filter boxes has no effect until a new query is run.
        /// </summary>
        private string m_selectFileName = string.Empty;
        /// <summary>
        /// 0 sends only pageNo and pageSize; 1, set by SelectInfoExcute, also sends whichever
        /// snapshot filters are set.
        /// </summary>
        private int m_selectType = 0;//是否是按条件查询
        /// <summary>
        /// -1 in this field or m_auditStatus means no filter, and RefreshDataList then leaves that
        /// parameter out.
        /// </summary>
        private int m_mediaFileType = -1;
        private int m_auditStatus = -1;

        /// <summary>
        /// 文件名筛选
        /// </summary>
        private string _selectFileName = string.Empty;
        public string SelectFileName
        {
            get { return _selectFileName; }
            set { _selectFileName = value; OnPropertyChanged(() => SelectFileName); }
        }

        /// <summary>
        /// 文件类型 -1表示所有
        /// </summary>
        private int _mediaFileType;
        public int MediaFileType
        {
            get { return _mediaFileType; }
            set { _mediaFileType = value; OnPropertyChanged(() => MediaFileType); }
        }

        /// <summary>
        /// 审核状态状态 -1表示所有
        /// </summary>
        private int _auditStatus;
        public int AuditStatus
        {
            get { return _auditStatus; }
            set { _auditStatus = value; OnPropertyChanged(() => AuditStatus); }
        }

        /// <summary>
        /// 当前页数 从1开始
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// 1-based page number sent as pageNo; after each successful list reply it is overwritten
        /// with the server's pageNo.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        private int _pageCount = 0;
        /// <summary>
        /// Total pages from the last successful list reply; NextPage treats 0 and 1 as having
        /// nothing further to load.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 分页数
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Sent as pageSize and then replaced by the pageSize returned in the list reply.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }
        /// <summary>
        /// 切换全选
        /// </summary>
        public CommandBase SwitchCheckAllCmd { get; set; }
        public CommandBase SetMonitorCmd { get; set; }
        public CommandBase SelectCmd { get; set; }

        /// <summary>
        /// Loading界面 显示或隐藏
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// Made visible when a list or preview request starts and collapsed by the matching
        /// callback.
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MediaFileAuditVM()
        {
            //首先要存储父容器的数据操作
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("", () =>
            {
                // MyBase is taken from the main window's view model on the UI thread; every reply
                // callback dereferences MyBase to check the selected tab.
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext
                        as MainWindowVM).CommonBase;
                }
            });

            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SelectCmd = new CommandBase(SelectInfoExcute);
        }

        /// <summary>
        /// 窗口关闭消息
        /// </summary>
        private void WindowCloing(object pArgs)
        {
        }

        /// <summary>
        /// 查看详情
        /// </summary>
        public void SelectDetailBtnExcute(object obj)
        {
            var selectItem = obj as Models.DataModel.CloudRadio.MediaFile.MediaFileListModel;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("查看媒体文件详情", () =>
            {
                // ShowDialog blocks this UI action until the detail window closes.
                NewMediaFileWindow newMediaFileWindow = new NewMediaFileWindow(selectItem);
                newMediaFileWindow.ShowDialog();
            });
        }

        private void SelectInfoExcute(object obj)
        {
            // Invalid names are rejected before any state changes, so the previous query and page
            // stay in effect.
            if (Function.DeviceTreeFunction.IsContainsWrongWord(SelectFileName))
            {
                MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }
            // A new query always starts at page 1, and the current filter values are copied so
            // later paging keeps them.
            PageIndex = 1;
            m_selectType = 1;
            m_selectFileName = SelectFileName;
            m_mediaFileType = MediaFileType;
            m_auditStatus = AuditStatus;

            //查询媒体文件列表
            RefreshDataList();
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        public void AddListen(object obj)
        {
            // These four handlers must be registered before replies arrive, because each reply is
            // delivered only through EventMgr; RemoveListen detaches the same four.
            EventMgr.AddListener(Event.EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(S_GetMediaList._ID, CallBackGetMediaFileList);
            EventMgr.AddListener(S_AuditMedia._ID, CallBackGetMediaAuditResult);
            EventMgr.AddListener(S_GetMediaInfo._ID, CallBackGetMediaFileDetail);

            //如果数据是空 则重新获取数据
            if (MediaFileAudit == null || MediaFileAudit.Count < 1)
            {
                RefreshDataList();
            }
            else
            {
                // When rows are already loaded, the list reloads only if
                // CloudRadioMediaFileDataMgr reports a change, such as the one set after an audit,
                // and the flag is then cleared.
                if (Device.CloudRadioMediaFileDataMgr.GetDataChange())
                {
                    RefreshDataList();
                    Device.CloudRadioMediaFileDataMgr.SetDataChange(false);
                }
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        public void RemoveListen(object obj)
        {
            EventMgr.RemoveListener(Event.EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(S_GetMediaList._ID, CallBackGetMediaFileList);
            EventMgr.RemoveListener(S_AuditMedia._ID, CallBackGetMediaAuditResult);
            EventMgr.RemoveListener(S_GetMediaInfo._ID, CallBackGetMediaFileDetail);
        }

        private void PreviousPage(object obj)
        {
            // On page 1 nothing is sent.
            if (PageIndex == 1)
            {
                return;
            }

            PageIndex -= 1;
            RefreshPageSetting();
        }

        private void NextPage(object obj)
        {
            // Stops when already on the last page or when there is at most one page; with
            // PageCount 3, PageIndex 3 sends nothing, while PageIndex 2 requests page 3.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
            {
                return;
            }

            PageIndex += 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            //刷新要从第一页开始查询
            PageIndex = 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// Paging and refresh both funnel into RefreshDataList, which reads the updated PageIndex.
        /// </summary>
        private void RefreshPageSetting()
        {
            RefreshDataList();
        }

        /// <summary>
        /// 去试听
        /// </summary>
        public void PreviewExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileCheck_listen");

            // The overlay is collapsed again in CallBackGetMediaFileDetail once the reply arrives.
            LoadingVisiable = Visibility.Visible;
            var media = obj as Models.DataModel.CloudRadio.MediaFile.MediaFileListModel;

            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("mediaId", media.FileId);

            // The reply is handled by CallBackGetMediaFileDetail, which opens the audition window.
            HttpMgr.SendPost(S_GetMediaInfo._ID, S_GetMediaInfo._URL, dicPara);
        }

        /// <summary>
        /// 通过媒体文件
        /// </summary>
        public void PassExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileCheck_pass");

            var media = obj as Models.DataModel.CloudRadio.MediaFile.MediaFileListModel;

            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("mediaId", media.FileId);
            // type 2 is the pass action; RefuseExcute sends 3 in the same request.
            dicPara.Add("type", "2");

            // The trailing "2" is the value CallBackGetMediaAuditResult reads from objArgs[1] to
            // choose the pass message.
            HttpMgr.SendPost(S_AuditMedia._ID, S_AuditMedia._URL, dicPara, "2");
        }

        /// <summary>
        /// 拒绝媒体文件
        /// </summary>
        public void RefuseExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileCheck_reject");

            var media = obj as Models.DataModel.CloudRadio.MediaFile.MediaFileListModel;

            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("mediaId", media.FileId);
            dicPara.Add("type", "3");

            // "3" here makes CallBackGetMediaAuditResult show the not-passed message.
            HttpMgr.SendPost(S_AuditMedia._ID, S_AuditMedia._URL, dicPara, "3");
        }

        /// <summary>
        /// 请求获取媒体文件列表信息
        /// </summary>
        private void RefreshDataList()
        {
            LoadingVisiable = Visibility.Visible;

            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("pageNo", PageIndex.ToString());
            dicPara.Add("pageSize", PageSize.ToString());

            // Filters are sent only after a query has been run, and each one only when set; for
            // example, name "abc", type -1 and status 2 send pageNo, pageSize, fileName and
            // auditStatus.
            if (m_selectType == 1)
            {
                if (!string.IsNullOrEmpty(m_selectFileName))
                {
                    dicPara.Add("fileName", m_selectFileName);
                }
                if (m_mediaFileType != -1)
                {
                    dicPara.Add("mediaType", m_mediaFileType.ToString());
                }
                if (m_auditStatus != -1)
                {
                    dicPara.Add("auditStatus", m_auditStatus.ToString());
                }
            }

            HttpMgr.SendPost(S_GetMediaList._ID, S_GetMediaList._URL, dicPara);
        }

        /// <summary>
        /// 刷新媒体文件
        /// </summary>
        private void CallBackRefreshOpenNode(object pArg)
        {
            //重新获取数据
            RefreshDataList();
        }

        /// <summary>
        /// 媒体文件列表回调
        /// </summary>
        private void CallBackGetMediaFileList(object pArg)
        {
            // Replies that arrive while another tab is selected are dropped without collapsing the
            // loading overlay.
            if (MyBase.SelectedCloudRadioAITab != 2)
            {
                return;
            }

            // The overlay is hidden before the null check, so an empty reply still clears it.
            LoadingVisiable = Visibility.Collapsed;

            if (pArg == null)
            {
                return;
            }

            S_GetMediaList dataModel = pArg as S_GetMediaList;
            if (dataModel.code == 0 && (dataModel.data == null || dataModel.data.mediaList == null))
            {
                // A successful response without data or mediaList empties the current list.
                MediaFileAudit = new List<Models.DataModel.CloudRadio.MediaFile.MediaFileListModel>();
                OnPropertyChanged(() => MediaFileAudit);
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件列表回调", () =>
            {
                if (dataModel.code == 0)
                {
                    var mediaList = new List<Models.DataModel.CloudRadio.MediaFile.MediaFileListModel>();
                    // Each server item is mapped to a row model: the id becomes a string,
                    // mediaType and auditStatus are cast to enum values, and createTime is
                    // formatted as yyyy-MM-dd HH:mm:ss.
                    foreach (var m in dataModel.data.mediaList)
                    {
                        var fileModel = new Models.DataModel.CloudRadio.MediaFile.MediaFileListModel();
                        fileModel.FileId = m.mediaId.ToString();
                        fileModel.FileName = m.mediaName;
                        fileModel.FileSourceType = (Models.DataModel.CloudRadio.MediaFile.MediaFileSourceType)m.mediaType;
                        fileModel.AuditType = (Models.DataModel.CloudRadio.MediaFile.MediaFileAuditType)m.auditStatus;
                        fileModel.Creator = m.account;
                        fileModel.CreatorTime = DrareTra.Helpers.DateTimeHelper.ToDateTime(m.createTime.ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                        fileModel.PlayDuration = m.playDuration;
                        fileModel.FileSize = m.fileSize;
                        mediaList.Add(fileModel);
                    }

                    // A new list is assigned and announced rather than the old one being edited,
                    // so bindings pick up the replacement.
                    MediaFileAudit = mediaList;
                    OnPropertyChanged(() => MediaFileAudit);

                    // Paging state follows the values the server returns rather than the ones that
                    // were requested.
                    PageCount = dataModel.data.totalPage;
                    PageSize = dataModel.data.pageSize;
                    PageIndex = dataModel.data.pageNo;
                }
                else if (dataModel.code == -1)
                {
                    // code -1 shows the server's own message; any other nonzero code goes to the
                    // shared network message display.
                    MessageBox_Ext.Show(dataModel.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            });
        }

        /// <summary>
        /// 获取媒体文件审核结果回调
        /// </summary>
        private void CallBackGetMediaAuditResult(object pArg)
        {
            if (MyBase.SelectedCloudRadioAITab != 2)
            {
                return;
            }

            if (pArg == null)
            {
                return;
            }
            // The payload is an object array: element 0 is the response and element 1 is the type
            // string passed to SendPost.
            object[] objArgs = pArg as object[];
            if (objArgs == null)
            {
                return;
            }
            S_AuditMedia dataModel = objArgs[0] as S_AuditMedia;
            var type = objArgs[1] as string;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取媒体文件审核结果回调", () =>
            {
                if (dataModel.code == 0)
                {
                    // "2" means pass; any other type, including "3", shows the not-passed message.
                    if (type == "2")
                    {
                        Controls.Growl.Info("审核通过", "successed", "MediaFileAuditCtrl");
                    }
                    else
                    {
                        Controls.Growl.Info("审核不通过", "failed", "MediaFileAuditCtrl");
                    }
                }
                else if (dataModel.code == -1)
                {
                    MessageBox_Ext.Show(dataModel.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            });

            //通知审核界面根据条件 重新查询
            Device.CloudRadioMediaFileDataMgr.SetDataChange(true);
            // The flag is set and the list reloaded after every non-null array reply, whatever its
            // code, so the current page is requested again.
            RefreshDataList();
        }

        /// <summary>
        /// 获取媒体文件详情回调
        /// </summary>
        private void CallBackGetMediaFileDetail(object pArg)
        {
            if (MyBase.SelectedCloudRadioAITab != 2)
            {
                return;
            }

            // The overlay is hidden before the null check, as in the list callback.
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                return;
            }
            S_GetMediaInfo dataModel = pArg as S_GetMediaInfo;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件详情回调", () =>
            {
                if (dataModel.code == 0)
                {
                    // A successful reply without data or broadcastMedia opens nothing.
                    if (dataModel.data == null || dataModel.data.broadcastMedia == null)
                    {
                        return;
                    }

                    // A missing playDuration is passed to the audition window as 0.
                    var dur = dataModel.data.broadcastMedia.playDuration ?? 0;
                    AuditionWindow win = new AuditionWindow(Models.DataModel.CloudRadio.MediaFile.GetFileType.媒体文件, dataModel.data.broadcastMedia.mediaId, dur,dataModel.data.broadcastMedia.mediaName);
                    win.ShowDialog();
                }
                else if (dataModel.code == -1)
                {
                    MessageBox_Ext.Show(dataModel.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            });
        }
    }
}
