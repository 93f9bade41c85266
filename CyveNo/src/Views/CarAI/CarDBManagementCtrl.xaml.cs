/*
 * Code-behind for the car database list view: it builds a CarDBManagementVM that holds a reference
 * to this control, and passes picture viewing, page-size choice, edit and delete clicks either to
 * that VM or to HTTP requests. Each page-size handler follows one pattern: it unchecks the size
 * toggle, updates the button label and the VM's label and PageSize, then reloads through
 * RefreshOpenNode. Edit and delete find their row's CarDBManageModel through the DataContext of
 * the clicked button's parent StackPanel, so the row template must keep each button directly
 * inside such a panel.
 */
using IModelDataHandle.NetData.CloudEyes;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.CarAI;
using CyveNo.ViewModels;
using CyveNo.Views.CarAI.VM;

namespace CyveNo.Views.CarAI
{
    public partial class CarDBManagementCtrl : UserControl
    {
        /// <summary>
        /// The view model lives in DataContext, so replacing DataContext from elsewhere changes
        /// what every handler here talks to; the getter yields null if it is not a
        /// CarDBManagementVM.
        /// </summary>
        public CarDBManagementVM VM
        {
            get { return this.DataContext as CarDBManagementVM; }
            set { this.DataContext = value; }
        }
        public CarDBManagementCtrl()
        {
            InitializeComponent();
            // The popup hook is attached before the VM exists; this order is harmless because the
            // Closed handler only touches the toggle button.
            InitPageSizes();
            VM = new CarDBManagementVM(this);
        }

        private void btnViewPicture_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewPictureExcute(dgMessages);
        }

        #region 分页效果
        private void InitPageSizes()// 初始化
        {
            // Unchecks the toggle whenever the popup closes, by any means, so the button state
            // matches the popup.
            this.CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;// 给popup添加关闭事件
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
        }

        private void Select10PageSize(object sender, RoutedEventArgs e)// 选择10条
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页10条";
            VM.PageSizeText = "每页10条";// 当前采集器每页最大条数
            VM.PageSize = 10;// 修改采集器每页条数
            // RefreshOpenNode runs after PageSize is set, so the reload is requested with the new
            // size already in place; for example, choosing 20 sets the label "每页20条" and PageSize
            // 20 before the refresh.
            VM.RefreshOpenNode(null);
        }

        private void Select20PageSize(object sender, RoutedEventArgs e)// 选择20条
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页20条";
            VM.PageSizeText = "每页20条";// 当前采集器每页最大条数
            VM.PageSize = 20;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }

        private void Select30PageSize(object sender, RoutedEventArgs e)// 选择30条
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页30条";
            VM.PageSizeText = "每页30条";// 当前采集器每页最大条数
            VM.PageSize = 30;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }

        private void Select50PageSize(object sender, RoutedEventArgs e)// 选择50条
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页50条";
            VM.PageSizeText = "每页50条";// 当前采集器每页最大条数
            VM.PageSize = 50;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }

        private void Select100PageSize(object sender, RoutedEventArgs e)// 选择100条
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页100条";
            VM.PageSizeText = "每页100条";// 当前采集器每页最大条数
            VM.PageSize = 100;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }
        #endregion // 分页效果

        private void SelectItem_EditBtn_Cmd(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row data comes from the button's parent panel; if the sender or its parent
                // is not the expected type, the resulting exception is caught below and only
                // logged.
                CarDBManageModel carDBManageModel = ((sender as Button).Parent as StackPanel).DataContext as CarDBManageModel;
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("id", carDBManageModel.Id);
                // Requests the car's details and passes the row model as extra data for whoever
                // handles the reply; the dialog opens straight after, without waiting for that
                // reply.
                HttpMgr.SendPost(S_GetCarDetail._ID, S_GetCarDetail._URL, paramList, new object[] { carDBManageModel });
                AddCarInfo addCarInfo = new AddCarInfo(carDBManageModel);
                // ShowDialog blocks here until the edit window closes.
                addCarInfo.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SelectItem_EditBtn_Excute：" + ex.Message, LogType.Error);
            }
        }

        private void SelectItem_DelBtn_Cmd(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an explicit false result cancels; the delete request is sent for any other
                // result.
                bool? res = MessageBox_Ext.ShowDelGroupOKCancel("删除该车牌", "删除该车牌号，则原先使用该车牌号的AI摄像头，也将同时删除底库，请慎重操作");
                if (res == false) return;
                CarDBManageModel carDBManageModel = ((sender as Button).Parent as StackPanel).DataContext as CarDBManageModel;
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("id", carDBManageModel.Id.ToString());
                // Sends the delete by id only; the list is not changed in this method.
                HttpMgr.SendPost(S_DeleteCar._ID, S_DeleteCar._URL, paramList);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SelectItem_DelBtn_Excute 发生未知异常:" + ex.Message, LogType.Error);
            }
        }
    }
}
