/*
 * Backs a face-library configuration window for one camera. It holds one page of face entries with
 * their push status, and lets the user push or cancel a single entry, push the checked entries as
 * a batch, toggle select-all and move between pages. Requests go out through HttpMgr.SendPost and
 * replies come back as EventMgr events, so the callbacks only run between the load command (which
 * adds the listeners) and the closing command (which removes them). A single operation first asks
 * for the device's online status and then pushes or cancels. A successful single push triggers a
 * status query for that id, while a batch push or a cancel re-requests the current page. List
 * data, whether it comes from the constructor argument or from the list notification event, goes
 * through SetFaceConfigDataList, which replaces the list, updates the paging values and starts the
 * image downloads.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.FaceAI;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceAI.VM
{
    /// <summary>
    /// 人脸库配置视图模型
    /// </summary>
    public partial class FaceConfigVM : ViewModelBase
    {
        #region 人脸库列表选择

        /// <summary>
        /// These three flags choose which select-all icon is shown. The select-all handler always
        /// sets NotAll to false and sets exactly one of Cancel or Ok to true. The initial true here
        /// shows the unselected state.
        /// </summary>
        private bool _isShowSelectCancelbtn = true;
        /// <summary>
        /// 显示全选按钮
        /// </summary>
        public bool IsShowSelectCancelbtn
        {
            get { return _isShowSelectCancelbtn; }
            set { _isShowSelectCancelbtn = value; OnPropertyChanged(() => IsShowSelectCancelbtn); }
        }
        private bool _isShowSelectOkbtn;
        /// <summary>
        /// 显示取消全选
        /// </summary>
        public bool IsShowSelectOkbtn
        {
            get { return _isShowSelectOkbtn; }
            set { _isShowSelectOkbtn = value; OnPropertyChanged(() => IsShowSelectOkbtn); }
        }

        private bool _isShowSelectNotAllbtn;
        /// <summary>
        /// 显示选中部分
        /// </summary>
        public bool IsShowSelectNotAllbtn
        {
            get { return _isShowSelectNotAllbtn ; }
            set { _isShowSelectNotAllbtn = value; OnPropertyChanged(() => IsShowSelectNotAllbtn); }
        }

        /// <summary>
        /// Recomputed at the end of SetFaceConfigDataList. It is true when at least one entry on
        /// the page is not Success; for example, three entries that are all Success give false.
        /// </summary>
        private bool _isBatchConfigEnable = true;
        /// <summary>
        /// 批量下发按钮是否启用
        /// </summary>
        public bool IsBatchConfigEnable
        {
            get { return _isBatchConfigEnable; }
            set
            {
                _isBatchConfigEnable = value;
                OnPropertyChanged(() => IsBatchConfigEnable);
            }
        }

        /// <summary>
        /// Shown before a request is sent and collapsed by the reply callbacks. Where a setter call
        /// is guarded by a comparison, the guard skips a change notification when the value is
        /// already set.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 人脸布控界面-所有子控件-加载等待控件
        /// </summary>
        public Visibility LoadingVisiable
        {
            get
            {
                return _loadingVisiable;
            }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        /// <summary>
        /// 人脸库配置列表数据
        /// </summary>
        public List<FaceConfigModel> FaceConfigDataList { get; set; } = new List<FaceConfigModel>();

        /// <summary>
        /// One-based. It is overwritten by pageNo from every list reply, and the paging commands
        /// derive the neighbouring page number from it.
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        private int _totalPage;
        /// <summary>
        /// 分页总数
        /// </summary>
        public int TotalPage
        {
            get { return _totalPage; }
            set { _totalPage = value; OnPropertyChanged(() => TotalPage); }
        }

        /// <summary>
        /// Starts at 1 until the first list reply replaces it with the server's totalCount.
        /// </summary>
        private int _totalCount = 1;
        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; OnPropertyChanged(() => TotalCount); }
        }

        /// <summary>
        /// Sent as pageSize with every list request. PageSizeText is a separate display string, and
        /// this code does not derive it from PageSize.
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { 
                _pageSize = value;
                OnPropertyChanged(() => PageSize); 
            }
        }

        private string _pageSizeText = "每页10条";
        /// <summary>
        /// 每页条数
        /// </summary>
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

        /// <summary>
        /// 全选按钮操作
        /// </summary>
        public CommandBase SelectAll_MouseLeftButtonUpCommand { get; set; }

        /// <summary>
        /// Toggled only by the select-all handler. SetFaceConfigDataList does not reset it, so
        /// after a page reload the next click continues from the previous state.
        /// </summary>
        private bool IsSelectAll = false;


        /// <summary>
        /// 批量下发按钮操作
        /// </summary>
        public CommandBase BatchConfigBtnCommand { get; set; }

        /// <summary>
        /// 窗口加载执行方法
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 窗口关闭执行方法
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 操作下发按钮
        /// </summary>
        public CommandBase OperatorCmd { get; set; }

        #endregion

        /// <summary>
        /// Assigned only in the constructor and sent as deviceCode in every request. It stays null
        /// when the constructor receives no array of two or more elements.
        /// </summary>
        private string m_DeviceCode = null;
        //构造方法
        public FaceConfigVM(object obj = null)
        {
            // The commands are created before the argument is inspected, so the bindings exist
            // even when initialisation returns early.
            Window_LoadedCommand = new CommandBase(WindowsLoad_Excute);
            Window_ClosingCommand = new CommandBase(WindowsClose_Excute);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SelectAll_MouseLeftButtonUpCommand = new CommandBase(SelectAll_MouseLeftButtonUp_Excute);
            BatchConfigBtnCommand = new CommandBase(BatchConfigBtn_Excute);
            OperatorCmd = new CommandBase(OperatorExcute);

            // Expects an object[] holding the list reply at index 0 and the device code at index
            // 1. If either is missing, the error is logged and the list stays empty.
            if (obj != null)
            {
                object[] objList = obj as object[];
                if (objList != null && objList.Length > 1)
                {
                    var getFaceControlList = objList[0] as S_GetFaceControlList;
                    m_DeviceCode = objList[1] as string;
                    if (string.IsNullOrEmpty(m_DeviceCode) || getFaceControlList == null)
                    {
                        LogHelper.WriteLog("人脸配置窗口 FaceConfigVM 初始化失败,设备码或数据详情为空！", LogType.Error);
                        return;
                    }

                    //设置数据
                    SetFaceConfigDataList(getFaceControlList);
                }
            }
        }

        /// <summary>
        /// The command parameter is the entry id. Nothing is changed here; the push or cancel
        /// happens in ViewOpeartor once the online-status reply arrives.
        /// </summary>
        private void OperatorExcute(object obj)
        {
            var objectId = obj as string;
            GetDeviceOnlineStatus(objectId);
        }

        #region 请求

        /// <summary>
        /// 获取摄像机在线状态
        /// </summary>
        private void GetDeviceOnlineStatus(string objectId)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("deviceCode", m_DeviceCode);
            args.Add("type", "1");
            // The event id is suffixed with the class name so this reply is handled only by
            // GetDeviceOnlineStatusCallBack. objectId is passed as an extra argument, and the
            // callback reads it back as the second array element.
            HttpMgr.SendPost(S_GetDeviceStatus._ID + nameof(FaceConfigVM), S_GetDeviceStatus._URL, args, objectId);
        }

        /// <summary>
        /// Called from the online-status callback. Failed, NotSent and Sending lead to a push,
        /// Success leads to a cancel, and any other status sends no request.
        /// </summary>
        public void ViewOpeartor(string objectId)
        {
            LoadingVisiable = Visibility.Visible;
            // Find returns null for an id not on the current page; the overlay is then hidden
            // and nothing is sent.
            var item = FaceConfigDataList.Find(p => p.Id == objectId);
            if (item == null)
            {
                LoadingVisiable = Visibility.Collapsed;
                return;
            }
            if (item.SettingStatus == FaceSettingStatus.Failed || item.SettingStatus == FaceSettingStatus.NotSent || item.SettingStatus == FaceSettingStatus.Sending)
            {
                TalleViaLogHelper.AddTalleViaLog(null, "120000", "", "pc_FaceSetting_DanGexiaFa", "");
                //下发
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("deviceCode", m_DeviceCode);
                args.Add("id", item.Id);
                // Passing the device code and the id makes CallBackSendFace receive three elements
                // and take its single-entry path, which then queries that entry's status.
                HttpMgr.SendPost(S_SendFace._ID, S_SendFace._URL, args, m_DeviceCode, item.Id);
            }
            else if (item.SettingStatus == FaceSettingStatus.Success)
            {
                TalleViaLogHelper.AddTalleViaLog(null, "120000", "", "pc_FaceSetting_QuXiao", "");
                //取消下发
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("id", item.Id);
                args.Add("deviceCode", m_DeviceCode);
                // No extra arguments are passed here, and CallBackCancelFace casts its argument
                // directly to S_CancelFace rather than to an array.
                HttpMgr.SendPost(S_CancelFace._ID, S_CancelFace._URL, args);
            }
        }
        #endregion

        /// <summary>
        /// 窗口加载执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void WindowsLoad_Excute(object obj)
        {
            // Each listener added here is removed in WindowsClose_Excute with the same event id
            // and handler. The two methods must stay paired when a listener is added or removed.
            EventMgr.AddListener(S_SendFace._ID, CallBackSendFace);
            EventMgr.AddListener(S_CancelFace._ID, CallBackCancelFace);
            EventMgr.AddListener(EventId.NotifyFaceConfigGetFaceControlListMsg, CallBackGetFaceControlList);
            EventMgr.AddListener(S_GetFaceControl._ID, GetGetFaceControlStatusCallBack);
            EventMgr.AddListener(S_GetDeviceStatus._ID + nameof(FaceConfigVM), GetDeviceOnlineStatusCallBack);
        }

        /// <summary>
        /// 窗口关闭执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void WindowsClose_Excute(object obj)
        {
            EventMgr.RemoveListener(S_CancelFace._ID, CallBackCancelFace);
            EventMgr.RemoveListener(S_SendFace._ID, CallBackSendFace);
            EventMgr.RemoveListener(EventId.NotifyFaceConfigGetFaceControlListMsg, CallBackGetFaceControlList);
            EventMgr.RemoveListener(S_GetFaceControl._ID, GetGetFaceControlStatusCallBack);
            EventMgr.RemoveListener(S_GetDeviceStatus._ID + nameof(FaceConfigVM), GetDeviceOnlineStatusCallBack);
        }
        /// <summary>
        /// 全选按钮操作
        /// </summary>
        /// <param name="sender"></param>
        private void SelectAll_MouseLeftButtonUp_Excute(object sender)
        {
            // Both branches touch only entries that are not Success, so entries that are already
            // pushed keep their IsCheck value. The first branch clears the checks, and the second
            // sets them.
            if (IsSelectAll)
            {
                //取消全选
                foreach (var item in FaceConfigDataList.Where(t => t.IsCheck && t.SettingStatus != FaceSettingStatus.Success))
                {
                    item.IsCheck = false;
                }

                IsShowSelectCancelbtn = true;
                IsShowSelectNotAllbtn = false;
                IsShowSelectOkbtn = false;
                IsSelectAll = false;
            }
            else
            {
                //全选
                foreach (var item in FaceConfigDataList.Where(t => !t.IsCheck && t.SettingStatus != FaceSettingStatus.Success))
                {
                    item.IsCheck = true;
                }

                IsShowSelectCancelbtn = false;
                IsShowSelectNotAllbtn = false;
                IsShowSelectOkbtn = true;
                IsSelectAll = true;
            }
        }

        /// <summary>
        /// 批量下发按钮操作
        /// </summary>
        /// <param name="obj"></param>
        private void BatchConfigBtn_Excute(object obj)
        {
            // Collects the checked entries that are not Success and joins their ids with commas.
            // For example, ids a, b and c are sent as "a,b,c" in a single request.
            var guidIdList = FaceConfigDataList.Where(t => t.IsCheck && t.SettingStatus != FaceSettingStatus.Success).Select(t => t.Id).ToList();
            if (guidIdList == null || guidIdList.Count == 0)
            {
                MessageBox_Ext.Show("没有勾选未下发的数据");
                return;
            }

            TalleViaLogHelper.AddTalleViaLog(null, "120000", "", "pc_FaceSetting_PiLiangxiaFa", "");
            string ids = string.Join(",", guidIdList);

            LoadingVisiable = Visibility.Visible;
            //下发
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("deviceCode", m_DeviceCode);
            args.Add("id", ids);
            // Passes only the device code, so CallBackSendFace gets two arguments and treats the
            // reply as a bulk push. The bulk path gets a list refresh, not a per-item status query.
            HttpMgr.SendPost(S_SendFace._ID, S_SendFace._URL, args, m_DeviceCode);
        }

        /// <summary>
        /// 获取摄像机在线状态回调
        /// </summary>
        /// <param name="pArg"></param>
        private void GetDeviceOnlineStatusCallBack(object pArg)
        {
            // The reply array carries the status model and the objectId from
            // GetDeviceOnlineStatus. If the device is online, the operation proceeds; if not, the
            // server message is shown.
            if (pArg == null)
            {
                return;
            }

            var objList = pArg as object[];
            if (objList != null && objList.Length >= 2)
            {
                var dataModel = objList[0] as S_GetDeviceStatus;
                string objectId = objList[1] as string;
                if (dataModel == null || string.IsNullOrEmpty(objectId))
                {
                    return;
                }

                if (dataModel.onlineStatus)
                {
                    ViewOpeartor(objectId);
                }
                else
                {
                    MessageBox_Ext.Show(dataModel.msg);
                }
            }
        }

        /// <summary>
        /// 单个人脸下发回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackSendFace(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var objList = pArg as object[];
            // The array length tells a single push from a batch push. Three elements (model,
            // device code, id) take the single path; two elements (model, device code) take the
            // batch path.
            if (objList != null && objList.Length > 2)
            {
                var dataModel = objList[0] as S_SendFace;
                string deviceCode = objList[1] as string;
                string id = objList[2] as string;
                if (dataModel == null || string.IsNullOrEmpty(deviceCode) || string.IsNullOrEmpty(id))
                {
                    LogHelper.WriteLog("单个人脸下发回调转化数据类型失败", LogType.Error);
                    return;
                }

                // A non-zero code is treated as failure: the overlay is hidden and the server
                // message is shown. On code 0 the overlay stays up until the status callback hides
                // it.
                if (dataModel.code != 0)
                {
                    //刷新数据
                    if (LoadingVisiable != Visibility.Collapsed)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }

                    NetDataCommon.ShowNetMsg(dataModel);
                }
                else
                {
                    //获取下发状态
                    GetFaceControlStatus(deviceCode, id);
                }
            }
            else if (objList != null && objList.Length == 2)
            {
                // For a batch push, the overlay is hidden before the model is checked, so it also
                // disappears when the reply cannot be read.
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = Visibility.Collapsed;
                }

                var dataModel = objList[0] as S_SendFace;
                if (dataModel == null)
                {
                    LogHelper.WriteLog("批量人脸下发回调转化数据类型失败", LogType.Error);
                    return;
                }

                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                }
                else
                {
                    //刷新数据
                    RefreshDataList();
                }
            }
        }

        /// <summary>
        /// 单个人脸取消下发回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackCancelFace(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // A reply that is not an S_CancelFace is logged and leaves the overlay visible,
            // because the overlay is only collapsed after this check.
            var dataModel = pArg as S_CancelFace;
            if (dataModel == null)
            {
                LogHelper.WriteLog("单个人脸取消下发回调转化数据类型失败", LogType.Error);
                return;
            }

            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }

            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }

            //刷新数据, 取消后的下发状态随列表重新加载
            RefreshDataList();
        }

        /// <summary>
        /// Handles the status query sent after a single push. It hides the overlay and updates that
        /// one entry, but only when the reply's device code matches this window's device.
        /// </summary>
        private void GetGetFaceControlStatusCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var objList = pArg as object[];
            if (objList != null && objList.Length > 2)
            {
                var dataModel = objList[0] as S_GetFaceControl;
                string deviceCode = objList[1] as string;
                string id = objList[2] as string;
                if (dataModel == null || string.IsNullOrEmpty(deviceCode) || string.IsNullOrEmpty(id))
                {
                    LogHelper.WriteLog("获取单个人脸下发状态回调参数缺失", LogType.Error);
                    return;
                }

                //刷新数据
                if (LoadingVisiable != Visibility.Collapsed)
                {
                    LoadingVisiable = Visibility.Collapsed;
                }

                //更新人脸下发状态
                if (m_DeviceCode == deviceCode && dataModel.data != null)
                {
                    // The lookup runs before the UI dispatch. SingleOrDefault throws if the page
                    // holds two entries with the same id, and it returns null when the id is not
                    // on the current page, in which case nothing changes.
                    var availableItem = FaceConfigDataList.SingleOrDefault(p => p.Id == id);
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载人脸布控列表数据", () =>
                    {
                        if (availableItem != null)
                        {
                            if (!dataModel.data.status.HasValue)
                            {
                                // A missing status means the server has no push record for the
                                // image, so the entry is shown as NotSent.
                                LogHelper.WriteLog($"获取单个人脸下发状态回调--查无该图片对应的人脸下发数据,该条人脸图片下发已取消！设备码：{deviceCode}，图片ID：{dataModel.data.id}", LogType.Warn);
                                availableItem.SettingStatus = FaceSettingStatus.NotSent;
                                return;
                            }

                            // The server's numeric status is cast straight to FaceSettingStatus,
                            // so the server values must match the enum values.
                            availableItem.SettingStatus = (FaceSettingStatus)dataModel.data.status;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 人脸布控列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetFaceControlList(object pArg)
        {
            //刷新数据
            if (LoadingVisiable != Visibility.Collapsed)
            {
                // The overlay is hidden even for a null argument. A non-null argument of another
                // type becomes null after the as-cast, and SetFaceConfigDataList then clears the
                // list.
                LoadingVisiable = Visibility.Collapsed;
            }

            if (pArg == null)
            {
                return;
            }

            var dataModel = pArg as S_GetFaceControlList;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载人脸布控列表数据", () =>
            {
                SetFaceConfigDataList(dataModel);
            });
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            // PageIndex is not changed here. The request asks for page PageIndex - 1 (page 3
            // requests "2"), and PageIndex is updated when the reply's pageNo arrives.
            if (PageIndex <= 1)
            {
                return;
            }

            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }

            Dictionary<string, string> _args = new Dictionary<string, string>();
            _args.Add("deviceCode", m_DeviceCode);
            _args.Add("pageNo", (PageIndex - 1).ToString());
            _args.Add("pageSize", PageSize.ToString());
            HttpMgr.SendPost(S_GetFaceControlList._ID, S_GetFaceControlList._URL, _args);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(object obj)
        {
            // Nothing is requested on the last page or when there are zero or one pages. On page 2
            // of 5 the request asks for "3".
            if (PageIndex == TotalPage || TotalPage==0 || TotalPage == 1)
            {
                return;
            }

            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }

            Dictionary<string, string> _args = new Dictionary<string, string>();
            _args.Add("deviceCode", m_DeviceCode);
            _args.Add("pageNo", (PageIndex + 1).ToString());
            _args.Add("pageSize", PageSize.ToString());
            HttpMgr.SendPost(S_GetFaceControlList._ID, S_GetFaceControlList._URL, _args);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshDataList()
        {
            // Re-requests the current page with the current size. It is used after a successful
            // batch push and after a successful cancel, so the reloaded list shows the new
            // statuses.
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }

            Dictionary<string, string> _args = new Dictionary<string, string>();
            _args.Add("deviceCode", m_DeviceCode);
            _args.Add("pageNo", PageIndex.ToString());
            _args.Add("pageSize", PageSize.ToString());
            HttpMgr.SendPost(S_GetFaceControlList._ID, S_GetFaceControlList._URL, _args);
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="getFaceControlList"></param>
        private void SetFaceConfigDataList(S_GetFaceControlList getFaceControlList)
        {
            // A new list is built and the property reference is swapped. The explicit
            // OnPropertyChanged below is needed because FaceConfigDataList is an auto-property
            // that raises no notification of its own.
            List<FaceConfigModel> newFaceConfigDataList = new List<FaceConfigModel>();
            if (getFaceControlList != null && getFaceControlList.data != null)
            {
                // The paging values come from the reply; when the reply or its data is null they
                // keep their old values, and the list becomes empty.
                PageIndex = getFaceControlList.data.pageNo;
                TotalCount = getFaceControlList.data.totalCount;
                TotalPage = getFaceControlList.data.totalPage;

                //网络数据
                foreach (var item in getFaceControlList.data.FacesControls)
                {
                    FaceConfigModel newItem = new FaceConfigModel();
                    newItem.Id = item.id;
                    newItem.IsCheck = item.status == 2;
                    newItem.UserName = item.userName;
                    newItem.Remark = item.remark;
                    // The status is cast directly from the server's integer, the same as in the
                    // status callback.
                    newItem.SettingStatus = (FaceSettingStatus)item.status;

                    //远程获取人脸图片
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
                    task.GetAwaiter().OnCompleted(() =>
                    {
                        // A null result means the download failed or threw. In that case a log
                        // entry is written and FacePic stays unset.
                        if (task.Result != null)
                        {
                            //设置图片
                            try
                            {
                                MemoryStream ms = new MemoryStream(task.Result);
                                // BitmapFrame decodes from the downloaded bytes. A decode
                                // exception is logged and leaves FacePic unset.
                                newItem.FacePic = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog($"获取图片异常：{ex.Message}", LogType.Error);
                            }
                        }
                        else
                        {
                            LogHelper.WriteLog("获取图片失败", LogType.Error);
                        }
                    });

                    newFaceConfigDataList.Add(newItem);
                }
            }

            //刷新人脸列表
            FaceConfigDataList = newFaceConfigDataList;
            OnPropertyChanged(() => FaceConfigDataList);
            // Updates the batch button from the new list. An empty list gives false.
            IsBatchConfigEnable = FaceConfigDataList.Where(t => t.SettingStatus != FaceSettingStatus.Success).Count() > 0;
        }

        /// <summary>
        /// 获取下发状态
        /// </summary>
        private void GetFaceControlStatus(string deviceCode, string id)
        {
            Dictionary<string, string> _args = new Dictionary<string, string>();
            _args.Add("deviceCode", deviceCode);
            _args.Add("id", id);
            // The device code and id are passed as extra arguments, so
            // GetGetFaceControlStatusCallBack receives three elements and can find the entry to
            // update.
            HttpMgr.SendPost(S_GetFaceControl._ID, S_GetFaceControl._URL, _args, deviceCode, id);
        }
    }
}
