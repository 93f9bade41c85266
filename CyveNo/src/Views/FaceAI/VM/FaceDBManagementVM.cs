/*
 * Drives a paged face-library list. User actions send HTTP posts through HttpMgr, each keyed by a
 * request id. The replies come back as EventMgr events to callbacks that this view model
 * subscribes when its window loads on face-AI tab 0, and unsubscribes when the window closes. The
 * list callback copies the page number, size and totals from each reply, so the page commands only
 * ask for a neighbouring page number and let the reply move PageIndex. Edit and delete take two
 * steps: a request goes out, then its callback opens the edit dialog or reloads the current page.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Lierda.WPFHelper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TM = System.Timers;
using CyveNo.Event;
using CyveNo.Models.DataModel.FaceAI;
using CyveNo.VM;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceAI.VM
{
    public partial class FaceDBManagementVM : ViewModelBase
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// 数据总个数
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// 总页数
        /// </summary>
        private int _totalPage;
        /// <summary>
        /// 每页条数
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Display text for the page-size selector; nothing shown here changes it when PageSize
        /// changes.
        /// </summary>
        private string? _pageSizeText = "每页10条";
        /// <summary>
        /// 用户名称
        /// </summary>
        private string? _userName;
        /// <summary>
        /// 人脸库来源：0人脸库,1时间库
        /// </summary>
        private int _sourceType;
        /// <summary>
        /// 视频覆盖的数据列表
        /// </summary>
        public List<FaceDBManageModel>? FaceDataList { get; set; } = new List<FaceDBManageModel>();
        #region 属性
        /// <summary>
        /// Besides the resets to 1, this is set from the reply's pageNo in the list callback; the
        /// previous/next commands never change it themselves.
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
        /// Taken from the last list reply and checked against the 500-face limit before a new face
        /// can be added.
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set 
            {
                _totalCount = value;
                OnPropertyChanged(() => TotalCount);
            }
        }
        /// <summary>
        /// Taken from the last list reply; the next-page guard reads it, so it is 0 until the first
        /// reply arrives.
        /// </summary>
        public int TotalPage
        {
            get { return _totalPage; }
            set 
            {
                _totalPage = value;
                OnPropertyChanged(() => TotalPage);
            }
        }
        /// <summary>
        /// Sent with every list request and then overwritten by the pageSize the server echoes
        /// back.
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
        public string? PageSizeText
        {
            get { return _pageSizeText; }
            set 
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }
        public string? UserName
        {
            get { return _userName; }
            set 
            { 
                _userName = value;
                OnPropertyChanged(() => UserName);
            }
        }
        public int SourceType
        {
            get { return _sourceType; }
            set 
            {
                _sourceType = value;
                OnPropertyChanged(() => SourceType);
            }
        }
        #endregion
        #region 命令
        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase? PrePageCmd { get; set; }
        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase? NextPageCmd { get; set; }
        /// <summary>
        /// 查询按钮
        /// </summary>
        public CommandBase? SearchFaceMsgCmd { get; set; }
        /// <summary>
        /// 全选按钮
        /// </summary>
        public CommandBase? SwitchCheckAllCmd { get; set; }
        /// <summary>
        /// 新建
        /// </summary>
        public CommandBase? NewGroupCmd { get; set; }
        /// <summary>
        /// 窗口Loaded
        /// </summary>
        public CommandBase? Window_LoadedCommand { get; set; }
        /// <summary>
        /// 窗口关闭
        /// </summary>
        public CommandBase? Window_ClosingCommand { get; set; }
        /// <summary>
        /// 修改录制参数
        /// </summary>
        public CommandBase? EditCmd { get; set; }
        /// <summary>
        /// 删除
        /// </summary>
        public CommandBase? DeleteCmd { get; set; }
        #endregion
        /// <summary>
        /// Assigns through the properties so bindings get change notifications; the reply listeners
        /// are attached in the Loaded handler, not here.
        /// </summary>
        public FaceDBManagementVM() 
        {
            PageIndex = 1;
            PageSize = 10;
            PrePageCmd = new CommandBase(PrePageExcute);
            NextPageCmd = new CommandBase(NextPageExcute);
            SearchFaceMsgCmd = new CommandBase(SearchFaceMsgExcute);
            NewGroupCmd = new CommandBase(NewGroupExcute);
            Window_LoadedCommand = new CommandBase(WindowLoad_Excute);
            Window_ClosingCommand = new CommandBase(WindowClosing_Excute);
            EditCmd = new CommandBase(EditExcute);
            DeleteCmd = new CommandBase(DeleteExcute);
        }

        /// <summary>
        /// Detaches itself when it runs, so it handles at most one closing event per subscription.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        private void WindowLoad_Excute(object obj)
        {
            // Listeners are attached only while face-AI tab 0 is selected; with any other tab,
            // replies for these request ids do not reach this view model.
            if (((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM).CommonBase.SelectedFaceAITab == 0)
            {
                //获取人脸库列表数据
                EventMgr.AddListener(S_GetFaceListByAccount._ID, CallBackGetFaceListByAccount);
                //删除人脸图数据
                EventMgr.AddListener(S_DeleteFace._ID, CallBackDelFace);
                //获取人脸库详情
                EventMgr.AddListener(S_GetFaceDetail._ID, CallBackGetFaceDetail);
                // Only the first successful Loaded sends the initial request (page 1, size 10, no
                // name or source filter). After any non-null list reply sets m_isLoadData, later
                // Loaded events only reattach the listeners and keep the rows already shown.
                if (!m_isLoadData)
                {
                    var dicPara = new Dictionary<string, string>
                    {
                        { "pageNo", PageIndex.ToString()},
                        { "pageSize", PageSize.ToString() },
                    };
                    HttpMgr.SendPost(S_GetFaceListByAccount._ID, S_GetFaceListByAccount._URL, dicPara);
                }
            }
        }

        /// <summary>
        /// Set to true by the list callback as soon as any non-null reply arrives, even one with an
        /// error code.
        /// </summary>
        bool m_isLoadData = false;
        /// <summary>
        /// Removes exactly the three handlers that the Loaded handler adds, so repeated load and
        /// close cycles do not stack duplicate callbacks.
        /// </summary>
        private void WindowClosing_Excute(object obj)
        {
            //获取人脸库列表数据
            EventMgr.RemoveListener(S_GetFaceListByAccount._ID, CallBackGetFaceListByAccount);
            //删除人脸图数据
            EventMgr.RemoveListener(S_DeleteFace._ID, CallBackDelFace);
            //获取人脸库详情
            EventMgr.RemoveListener(S_GetFaceDetail._ID, CallBackGetFaceDetail);
        }

        private void EditExcute(object obj)
        {
            // The command parameter is the face id; a null, empty or non-string parameter does
            // nothing.
            var id = obj as string;
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            try
            {
                var dicPara = new Dictionary<string, string>
                {
                    { "id", id },
                };
                // The edit dialog is not opened here; CallBackGetFaceDetail opens it once the
                // detail reply arrives.
                HttpMgr.SendPost(S_GetFaceDetail._ID, S_GetFaceDetail._URL, dicPara);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"EditExcute 发生未知异常：{ex.Message}", LogType.Error);
            }
        }


        private void DeleteExcute(object obj)
        {
            var id = obj as string;
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            try
            {
                // Only an explicit true sends the delete. A null result, for example when the dialog
                // closes without a choice, cancels.
                bool? isDlgOK = MessageBox_Ext.ShowDelGroupOKCancel("删除该人脸", "删除该人脸图，则原先使用该人脸图的AI摄像头，也将同时删除底库，请慎重操作");
                if (isDlgOK != true)
                {
                    return;
                }
                var dicPara = new Dictionary<string, string>
                {
                    { "id", id },
                };
                // The list is not touched here; CallBackDelFace reloads the page after the server
                // confirms the delete.
                HttpMgr.SendPost(S_DeleteFace._ID, S_DeleteFace._URL, dicPara);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"DeleteExcute 发生未知异常:{ex.Message}", LogType.Error);
            }
        }

        public void RefreshOpenNode(object obj)
        {
            // Only a non-null empty list skips the refresh; with a null list, a null count
            // compared with 0 is false, so the refresh still runs.
            if(FaceDataList?.Count <= 0)
            {
                return;
            }
            PageIndex = 1;
            RefleshMsg();
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="obj"></param>
        private void SearchFaceMsgExcute(object obj)
        {
            //可视化运营日志记录
            TalleViaLogHelper.AddTalleViaLog(null, "155000", "", "pc_AIcenter_faceControl_faceDBmanage_query", "");
            // A new query always starts from page 1, even if the current page lies beyond the
            // filtered result count.
            PageIndex = 1;
            RefleshMsg();
        }

        /// <summary>
        /// 刷新人脸库列表数据
        /// </summary>
        void RefleshMsg()
        {
            // Sends the current name and source filters with the current page, so a reload keeps
            // both the page and the query.
            var dicPara = new Dictionary<string, string>
            {
                { "userName", UserName },
                { "sourceType", SourceType.ToString() },
                { "pageSize", PageSize.ToString() },
                { "pageNo", PageIndex.ToString() },
            };
            // Shows the main-window busy indicator; the list callback hides it again when the
            // reply arrives.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            HttpMgr.SendPost(S_GetFaceListByAccount._ID, S_GetFaceListByAccount._URL, dicPara);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PrePageExcute(object obj)
        {
            // Stops on page 1, so the requested pageNo never drops below 1.
            if (PageIndex <= 1)
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            var dicPara = new Dictionary<string, string>
            {
                { "userName", UserName },
                { "sourceType", SourceType.ToString() },
                { "pageNo", (PageIndex - 1).ToString() },
                { "pageSize", PageSize.ToString() },
            };
            HttpMgr.SendPost(S_GetFaceListByAccount._ID, S_GetFaceListByAccount._URL, dicPara);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPageExcute(object obj)
        {
            // Stops on the last page or when there are no pages. For example, PageIndex 2 with
            // TotalPage 2 returns here, and TotalPage 0 (before any reply) or 1 also does nothing.
            if (PageIndex >= TotalPage || TotalPage == 0 || TotalPage ==1)
            {
                return;
            }
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            var dicPara = new Dictionary<string, string>
            {
                { "userName", UserName },
                { "sourceType", SourceType.ToString() },
                { "pageNo", (PageIndex + 1).ToString() },
                { "pageSize", PageSize.ToString() },
            };
            HttpMgr.SendPost(S_GetFaceListByAccount._ID, S_GetFaceListByAccount._URL, dicPara);
        }

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="obj"></param>
        private void NewGroupExcute(object obj)
        {
            // TotalCount comes from the last list reply, so at 500 or more the dialog is not
            // opened at all.
            if(TotalCount >= 500)
            {
                MessageBox_Ext.Show("最多支持500张人脸底库");
                return;
            }

            //可视化运营日志记录
            TalleViaLogHelper.AddTalleViaLog(null, "155000", "", "pc_AIcenter_faceControl_faceDBmanage_newFace", "");
            FaceUpLoadAIFacePictureCtrl ctrl = new FaceUpLoadAIFacePictureCtrl();
            bool? isDlgOK = ctrl.ShowDialog();
            // Only an explicit true from the upload dialog reloads; the list then returns to page
            // 1.
            if (isDlgOK.HasValue && isDlgOK == true)
            {
                PageIndex = 1;
                RefleshMsg();
            }
        }

        /// <summary>
        /// 查看图片控件
        /// </summary>
        /// <param name="obj"></param>
        public void ViewPictureExcute(object obj)
        {
            // The parameter is the grid itself; the viewer shows the selected row's picture under
            // a title joining UserName and Remark with " - ".
            if (obj is DataGrid dg)
            {
                var model = dg.SelectedItem as FaceDBManageModel;
                var title = $"{model.UserName} - {model.Remark}";
                // FacePic is filled only after that row's download completes, so a row opened
                // earlier shows whatever it holds at that moment.
                MessageBox_Ext.ShowFacePic(model.FacePic, title);
            }
        }

        private void CallBackGetFaceListByAccount(object obj)
        {
            // The busy indicator is hidden before the reply is examined, so it also clears for
            // null or error replies.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载人脸库列表数据", () =>
            {
                if (obj != null)
                {
                    m_isLoadData = true;
                    var res = obj as S_GetFaceListByAccount;
                    if (res == null)
                    {
                        return;
                    }
                    if (res.code == 0)
                    {
                        if (res?.data == null)
                        {
                            return;
                        }
                        // The server's values replace the local paging state, so the page commands
                        // and the 500 limit always work from the latest reply.
                        PageIndex = res.data.pageNo;
                        PageSize = res.data.pageSize;
                        TotalPage = res.data.totalPage;
                        TotalCount = res.data.totalCount;
                        // The old list is cleared before being replaced, so anything still holding
                        // it sees it empty.
                        FaceDataList?.Clear();
                        List<GetFaceListByAccountModel> list = res.data.FaceGroups;
                        List<FaceDBManageModel> faceModels = new List<FaceDBManageModel>();
                        if (list != null && list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                                //文本数据更新
                                FaceDBManageModel faceModel = new FaceDBManageModel();
                                faceModel.Id = item.id;
                                faceModel.UserName = item.userName;
                                faceModel.Remark = item.remark;
                                faceModel.SourceType = item.sourceType;
                                //使用Task异步执行，避免阻塞UI线程
                                Task<byte[]> task = Task.Run(() =>
                                {
                                    try
                                    {
                                        return HttpMgr.GetImageFromResponse(item.imageUrl);
                                    }
                                    catch
                                    {
                                        return null;
                                    }
                                });
                                // The continuation runs when the download ends; task.Result is
                                // already available there and does not block.
                                task.GetAwaiter().OnCompleted(() =>
                                {
                                    if (task.Result != null)
                                    {
                                        try
                                        {
                                            // The stream is kept open and handed to the
                                            // BitmapFrame, which decodes the picture from it.
                                            MemoryStream ms = new MemoryStream(task.Result);
                                            faceModel.FacePic = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog($"获取图片异常：{ex.Message}", LogType.Error);
                                        }
                                    }
                                    else
                                    {
                                        LogHelper.WriteLog($"获取图片失败", LogType.Error);
                                    }
                                });
                                faceModels.Add(faceModel);
                            }
                        }
                        // Swaps in a new list object; the explicit notification is needed because
                        // the FaceDataList property does not raise one itself.
                        FaceDataList = faceModels;
                        OnPropertyChanged(() => FaceDataList);
                    }
                    else
                    {
                        // Any non-zero code shows the server's message and leaves the current rows
                        // and paging unchanged.
                        NetDataCommon.ShowNetMsg(res);
                        return;
                    }
                }
            });
        }


        /// <summary>
        /// Runs on the event thread, so only the dialog itself is moved to the UI thread.
        /// </summary>
        /// <summary>
        /// 删除人脸回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDelFace(object obj)
        {
            // An unexpected reply type is ignored; a non-zero code shows the server's message, and
            // the list stays as it is.
            S_DeleteFace dataModel = obj as S_DeleteFace;
            if (dataModel == null)
            {
                return;
            }
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }
            // The deleted face leaves the list when the current page is loaded again.
            RefleshMsg();
        }

        private void CallBackGetFaceDetail(object pArg)
        { 
            // A null or mistyped reply is ignored; no dialog opens.
            if (pArg is null)
            {
                return;
            }
            S_GetFaceDetail res = pArg as S_GetFaceDetail;
            if (res == null)
            {
                return;
            }
            if (res.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                LogHelper.WriteLog($"查看人脸库详情回调", LogType.Error);
                return;
            }

            // Only id, name and remark go into the model; the dialog receives the image URL
            // separately.
            var faceDataContext = new FaceDBManageModel
            {
                Id = res.id,
                UserName = res.userName,
                Remark = res.remark
            };
            // The dialog is created and shown inside the UI-thread invoke. On OK, the list reloads
            // the current page with the current filters rather than returning to page 1.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸库详情弹窗", () =>
            {
                FaceUpLoadAIFacePictureCtrl ctrl = new FaceUpLoadAIFacePictureCtrl(faceDataContext, res.imageUrl);
                bool? isDlgOK = ctrl.ShowDialog();
                if (isDlgOK.HasValue && isDlgOK == true)
                {
                    RefleshMsg();
                }
            });
        }
    }
}
