/*
 * Code-behind for the car settings view: it creates its own CarSettingVM and hands the dgMessages
 * grid to it for the online-status, recognition and configuration views. Three radio buttons
 * select configuration view 0, 1 or 2. Each page-size handler unchecks the size toggle, sets the
 * label text and PageSize on the VM, then reloads through RefreshOpenNode(null).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DrareTra.Event;
using CyveNo.Views.CarAI.VM;

namespace CyveNo.Views.CarAI
{
    public partial class CarSettingCtrl : UserControl
    {
        public CarSettingVM VM
        {
            get { return this.DataContext as CarSettingVM; }
            set { this.DataContext = value; }
        }
        public CarSettingCtrl()
        {
            InitializeComponent();
            // Unlike the database control, this VM gets no reference to the control, so it reaches
            // the grid only through the argument each handler passes.
            VM = new CarSettingVM();
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            // Keeps the page-size toggle in step with its popup once the popup closes.
            CountEveryPageBtn.IsChecked = false;
        }

        private void onLineStatusBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewOnLineStatusExcute(dgMessages);
        }

        private void recognitionBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewCarRecognitionExcute(dgMessages);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The integer picks which configuration view the VM loads; Checked fires only when a
            // radio button becomes selected, not when it is cleared.
            VM.ViewCarConfigExcute(dgMessages, 0);
        }

        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            VM.ViewCarConfigExcute(dgMessages, 1);
        }

        private void RadioButton_Checked_2(object sender, RoutedEventArgs e)
        {
            VM.ViewCarConfigExcute(dgMessages, 2);
        }

        #region 分页效果
        private void Select10PageSize(object sender, RoutedEventArgs e)// 选择10条
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页10条";// 当前采集器每页最大条数
            VM.PageSize = 10;// 修改采集器每页条数
            // For example, choosing 10 sets the label "每页10条" and PageSize 10 before the reload,
            // so both values are current when RefreshOpenNode runs.
            VM.RefreshOpenNode(null);
        }

        private void Select20PageSize(object sender, RoutedEventArgs e)// 选择20条
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页20条";// 当前采集器每页最大条数
            VM.PageSize = 20;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }

        private void Select30PageSize(object sender, RoutedEventArgs e)// 选择30条
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页30条";// 当前采集器每页最大条数
            VM.PageSize = 30;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }

        private void Select50PageSize(object sender, RoutedEventArgs e)// 选择50条
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页50条";// 当前采集器每页最大条数
            VM.PageSize = 50;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }

        private void Select100PageSize(object sender, RoutedEventArgs e)// 选择100条
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页100条";// 当前采集器每页最大条数
            VM.PageSize = 100;// 修改采集器每页条数
            VM.RefreshOpenNode(null);
        }
        #endregion // 分页效果
    }
}
