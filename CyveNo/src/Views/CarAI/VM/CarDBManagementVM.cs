/*
 * Lists a paged car plate library held on a server and lets the user page through it, filter it by
 * plate text, switch between black and white lists and open a dialog for a new plate. Every query
 * goes through GetAICarListByPage, which checks the plate text from the control, posts the request
 * and returns at once. The reply comes back as an event handled by CallBackGetCarListByAccount,
 * which rebuilds the bound list on the UI thread. The load command registers the listeners and the
 * closing command removes them, so replies are handled only between those two. Type, PageIndex,
 * PageSize, TypeIndex and CarNumber carry state from one query to the next.
 */
using System;
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Event;
using System.Windows.Controls;
using CyveNo.Models.DataModel.CarAI;
using System.Linq.Expressions;
using System.Windows;
using CyveNo;
using IModelDataHandle.NetData.CloudEyes;
using TELNERIO.VLCPlayerForm;
using IModelDataHandle;
using System.Windows.Interop;

namespace CyveNo.Views.CarAI.VM
{
    public partial class CarDBManagementVM : ViewModelBase
    {
        /// <summary>
        /// A plain List raises no change notice, so the grid refreshes only when a whole new list
        /// is assigned, as the callback does.
        /// </summary>
        private List<CarDBManageModel> _CarDataList = new List<CarDBManageModel>();
        public List<CarDBManageModel> CarDataList
        {
            get { return _CarDataList; }
            set { _CarDataList = value; this.OnPropertyChanged(() => this.CarDataList); }
        }

        /// <summary>
        /// Pages are 1-based. PageCount stays 0 until the first reply arrives, which keeps NextPage
        /// from doing anything.
        /// </summary>
        private int _PageIndex = 1;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; this.OnPropertyChanged(() => this.PageIndex); }
        }

        private int _PageCount;
        public int PageCount
        {
            get { return _PageCount; }
            set { _PageCount = value; this.OnPropertyChanged(() => this.PageCount); }
        }
        private string _pageSizeText = "每页10条";
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; this.OnPropertyChanged(() => this.PageSizeText); }
        }

        private int _PageSize = 10;
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; this.OnPropertyChanged(() => this.PageSize); }
        }

        /// <summary>
        /// Starts on the white list. The value is sent as the type parameter unless the tag names
        /// black or white.
        /// </summary>
        private int _type = 2;
        /// <summary>
        ///    车牌类型:白名单:2;黑名单:1
        /// </summary>
        public int Type { get { return _type; } set { _type = value; this.OnPropertyChanged(() => this.Type); } }

        private List<string> _typeList = new List<string>();
        public List<string> TypeList
        {
            get { return _typeList; }
            set { _typeList = value; this.OnPropertyChanged(() => this.TypeList); }
        }

        private int _typeIndex;
        public int TypeIndex
        {
            get { return _typeIndex; }
            set { _typeIndex = value; this.OnPropertyChanged(() => TypeIndex); }
        }

        private string _carNumber;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber
        {
            get { return _carNumber; }
            set { _carNumber = value; this.OnPropertyChanged(() => CarNumber); }
        }

        public CommandBase SearchCarMsgDataCommand { get; set; }
        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }

        public CommandBase SwitchCheckAllCmd { get; set; }

        /// <summary>
        /// 新建车牌
        /// </summary>
        public CommandBase NewCarCmd { get; set; }
        /// <summary>
        /// 黑名单
        /// </summary>
        public CommandBase BlackListCmd { get; set; }
        /// <summary>
        /// 白名单
        /// </summary>
        public CommandBase WhiteListCmd { get; set; }

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// Held so that GetAICarListByPage can read the plate text typed into its uc_CarAI input.
        /// </summary>
        CarDBManagementCtrl carDBManagementCtrl;

        public CarDBManagementVM(object obj)
        {
            carDBManagementCtrl = obj as CarDBManagementCtrl;
            SearchCarMsgDataCommand = new CommandBase(SearchCarMsgDataExcute);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            NewCarCmd = new CommandBase(NewCar);
            BlackListCmd = new CommandBase(BlackList);
            WhiteListCmd = new CommandBase(WhiteList);
            this.Window_LoadedCommand = new CommandBase(WindowLoad_Excute);
            Window_ClosingCommand = new CommandBase(WindowClosing_Excute);
        }
        private void WindowCloing(object pArgs)
        {
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        private void SearchCarMsgDataExcute(object obj)
        {
            // Passing "search" makes a malformed plate show an error and abort the query, where
            // other callers quietly reuse the last accepted plate.
            TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_carNumberManage_query");//GET请求
            GetAICarListByPage("search");
        }

        public void RefreshOpenNode(object obj)
        {
            // Resets to page 1 before reloading, so the reply starts from the first page whatever
            // page was shown.
            PageIndex = 1;
            GetAICarListByPage("");
        }

        private void GetAICarListByPage(object obj)
        {
            // The tag decides the flow: "delete" skips plate checking and keeps CarNumber,
            // "search" turns bad input into an error, "black" and "white" override the type
            // parameter, and any other value falls back quietly.
            string tagStr = obj.ToString();
            if (tagStr != "delete")
            {
                //获取车牌号,非网约车只允许查询7位数的车牌
                if (!string.IsNullOrEmpty(carDBManagementCtrl.uc_CarAI.SelectedValue))
                {
                    int spaceIndex = carDBManagementCtrl.uc_CarAI.SelectedValue.IndexOf(" ");
                    string carNumber = carDBManagementCtrl.uc_CarAI.SelectedValue.Trim();
                    // A trimmed value of 1 to 6 characters is rejected. A longer value passes only
                    // if it has no space or its first space is at index 7, so "ABCDEFG XY" passes
                    // and "ABC DEFG" does not.
                    if (carNumber.Length != 0 && carNumber.Length < 7)
                    {
                        if (tagStr == "search")
                        {
                            MessageBox_Ext.Show("车牌号输入有误");
                            return;
                        }
                        else carNumber = CarNumber;
                    }
                    else if (carNumber.Length != 0 && (spaceIndex != 7 && spaceIndex != -1))
                    {
                        if (tagStr == "search")
                        {
                            MessageBox_Ext.Show("车牌号输入有误");
                            return;
                        }
                        else carNumber = CarNumber;
                    }

                    // Reached only with accepted input or the fallback, so CarNumber keeps the
                    // last plate that passed the checks.
                    CarNumber = carNumber;
                }
                else CarNumber = "";
            }
            // Turns on the main window's loading state. CallBackGetCarListByAccount turns it off
            // as its first step, whatever the reply is.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("type", tagStr == "black" ? "1" : tagStr == "white" ? "2" : Type.ToString());
            // A PageIndex of 0 is sent as page 1.
            param.Add("pageNo", PageIndex == 0 ? "1" : PageIndex.ToString());
            // TypeIndex is the type combo box's selected index, so the source filter follows the
            // combo position.
            param.Add("sourceType", TypeIndex.ToString());
            param.Add("carNum", CarNumber.ToString());
            param.Add("pageSize", PageSize.ToString());
            // Returns before the reply arrives. The list is updated later by the handler
            // registered for S_GetCarListByAccount._ID.
            HttpMgr.SendPost(S_GetCarListByAccount._ID, S_GetCarListByAccount._URL, param);
        }

        private void WindowLoad_Excute(object obj)
        {
            ViewModels.CommonBase CommonBase = (Application.Current.MainWindow.DataContext as MainWindowVM)?.CommonBase;
            // Listeners are added and the first load runs only when the main window is not on
            // MoreAppCtrl and the first car AI tab is selected. Otherwise this view model gets no
            // replies.
            if (CommonBase.CurrentPage != "MoreAppCtrl" && CommonBase.SelectedCarAITab == 0)
            {
                EventMgr.AddListener(S_GetCarListByAccount._ID, CallBackGetCarListByAccount);
                EventMgr.AddListener(S_GetCarDetail._ID, CallBackGetCarDetail);
                EventMgr.AddListener(S_DeleteCar._ID, CallBackDelCar);
                // The refresh event reuses the query method as its handler, so the event's
                // argument becomes the tag string.
                EventMgr.AddListener(EventId.NotifyRefreshCarNum, GetAICarListByPage);
                // m_isLoadData turns true on the first non-null reply. After that, a later load
                // re-registers the listeners but neither resets the type to the white list nor
                // queries again.
                if (!m_isLoadData)
                {
                    Type = 2;
                    GetAICarListByPage("");
                }
                

            }
        }

        private void WindowClosing_Excute(object obj)
        {
            // Removes the same four handlers that the load added, so events raised after closing
            // no longer reach this view model.
            EventMgr.RemoveListener(S_GetCarListByAccount._ID, CallBackGetCarListByAccount);
            EventMgr.RemoveListener(S_GetCarDetail._ID, CallBackGetCarDetail);
            EventMgr.RemoveListener(S_DeleteCar._ID, CallBackDelCar);
            EventMgr.RemoveListener(EventId.NotifyRefreshCarNum, GetAICarListByPage);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj">点击按钮</param>
        private void PreviousPage(object obj)
        {
            if (PageIndex <= 1)
            {
                return;
            }
            if (PageIndex != 1)
            {
                PageIndex--;
            }

            GetAICarListByPage("");
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj">点击按钮</param>
        private void NextPage(object obj)
        {
            // Stops on the last page and when PageCount is 0, which the callback sets after a
            // failed or empty reply. For example, PageIndex 3 with PageCount 3 sends nothing.
            if (PageIndex == PageCount || PageCount == 0)
            {
                return;
            }
            if (PageIndex != PageCount)
            {
                PageIndex++;
            }

            GetAICarListByPage("");
        }

        /// <summary>
        /// 新建车牌
        /// </summary>
        /// <param name="obj"></param>
        private void NewCar(object obj)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "156000", "", "pc_AIcenter_carControl_carNumberManage_newCarNumber");//GET请求
            // The dialog gets the current Type, and ShowDialog blocks until it is closed. The list
            // is not reloaded here.
            AddCarInfo addCarWindow = new AddCarInfo(Type);
            addCarWindow.ShowDialog();
        }

        /// <summary>
        /// 黑名单
        /// </summary>
        /// <param name="obj"></param>
        private void BlackList(object obj)
        {
            Type = 1;
            // With PageCount 1 and PageIndex 1, NextPage does nothing until the reply brings the
            // real page count.
            PageCount = 1;
            PageIndex = 1;
            GetAICarListByPage("");
        }
        /// <summary>
        /// 白名单
        /// </summary>
        /// <param name="obj"></param>
        private void WhiteList(object obj)
        {
            Type = 2;
            PageCount = 1;
            PageIndex = 1;
            GetAICarListByPage("");
        }

        public void ViewPictureExcute(object obj)
        {
            var mGrid = obj as System.Windows.Controls.DataGrid;
            if (mGrid == null)
                return;
            var item = mGrid.SelectedItem as CarDBManageModel;
        }


        private bool m_isLoadData = false;
        private void CallBackGetCarListByAccount(object obj)
        {
            // Turned off first so the loading state ends even when the reply is null or of the
            // wrong type.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            if (obj == null)
            {
                return;
            }
            m_isLoadData = true;
            var carDataList = obj as S_GetCarListByAccount;
            if (carDataList==null)
            {
                return;
            }
            // The server message is shown here. The UI step below then empties the list for the
            // same reply.
            if (carDataList.code != 0)
            {
                NetDataCommon.ShowNetMsg(obj);
            }

            //更新页面视图
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取车牌库回调", () => {
                List<CarDBManageModel> listData = new List<CarDBManageModel>();
                if (carDataList.code != 0 || carDataList.data == null)
                {
                    CarDataList = listData;
                    PageCount = 0;
                    PageIndex = 1;
                    return;
                }

                // The server's paging replaces the local values. A reply with pageSize 20 makes
                // the label read 每页20条.
                PageCount = carDataList.totalPage;
                PageSize = carDataList.pageSize;
                PageSizeText = "每页" + carDataList.pageSize.ToString() + "条";
                PageIndex = carDataList.pageNo;
                foreach (CarInfo carInfo in carDataList.data)
                {
                    CarDBManageModel car = new CarDBManageModel();
                    car.Id = carInfo.Id;
                    car.Type = carInfo.type == 1 ? "黑名单" : carInfo.type == 2 ? "白名单" : "";//1：黑名单;2：白名单
                    // Type follows each row, so after the loop it holds the type of the last row
                    // received. Later queries without a black or white tag use that type.
                    Type = carInfo.type;
                    car.UserName = carInfo.userName;
                    car.Remark = carInfo.remark;
                    car.CarNumber = carInfo.carNum;
                    // Any sourceType other than 1 is shown as 抓拍标记.
                    car.SourceType = carInfo.sourceType == 1 ? "手动上传" : "抓拍标记";//来源1：手动上传 2抓拍标记

                    listData.Add(car);
                }
                //根据ID降序排序
                listData.Sort((a, b) =>
                {
                    // For Ids 3, 7, 5 the order becomes 7, 5, 3.
                    return b.Id.CompareTo(a.Id);
                });
                CarDataList = listData;
            });
        }

        /// <summary>
        /// 删除车辆回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDelCar(object obj)
        {
            S_DeleteCar dataModel = obj as S_DeleteCar;
            if (dataModel == null)
            {
                return;
            }
            // A failed delete shows the server message and leaves the list as it is.
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }
            // The deleted car leaves the list when the current page is loaded again.
            GetAICarListByPage("");
        }

        private void CallBackGetCarDetail(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // The reply is expected as an object array whose first element is the detail. On
            // success nothing more is done.
            var mData = (obj as object[])[0] as S_GetCarDetail;
            if (mData.code != 0)
            {
                NetDataCommon.ShowNetMsg(mData);
                LogHelper.WriteLog("查看车牌底库详情回调", LogType.FatalError);
                return;
            }

            return;
        }

        /// <summary>
        /// Only stores the index. The new source filter takes effect on the next query, not at
        /// once.
        /// </summary>
        public void TypeComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var element = sender as System.Windows.Controls.ComboBox;
            TypeIndex = element.SelectedIndex;
        }
    }
}
