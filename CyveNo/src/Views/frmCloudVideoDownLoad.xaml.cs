/*
 * Hosts the cloud video download window. On load it asks VideoStrategyContext.GetAllVideoCloud for
 * the available cloud video entries and shows either the data grid or a no-data panel. The
 * page-size buttons change only the label on the page-size toggle and uncheck it. The window can
 * be dragged by the mouse and has a close button.
 */
using IModelDataHandle.ResponseModel;
using CALVOTEC.Views.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using CyveNo.Views.CloudVideoPlay.Strategy;

namespace CyveNo.Views
{
    /// <summary>
    /// frmCloudVideoDownLoad.xaml 的交互逻辑
    /// </summary>
    public partial class frmCloudVideoDownLoad : Window
    {
        public frmCloudVideoDownLoad()
        {
            InitializeComponent();
        }

        #region 事件声明

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws InvalidOperationException unless the left button is down, so
            // the call is guarded here.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }        

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗体加载时展示无数据的提示界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloudVideoDownLoad_Loaded(object sender, RoutedEventArgs e)
        {
            //无数据时，展示无数据的提示界面
            var videoDownLoadInfo = CloudVideoPlay.Strategy.VideoStrategyContext.GetAllVideoCloud();
            // A null result and an empty array both count as no data and show the placeholder
            // panel.
            if (videoDownLoadInfo == null || videoDownLoadInfo.Length == 0)
            {
                this.uc_CloudVideoDownLoadNotData.Visibility = Visibility.Visible;
                // Hidden, rather than Collapsed, keeps the grid's layout space while it is
                // invisible.
                this.dgvVideoDownLoad.Visibility = Visibility.Hidden;
            }
            else
            {
                // With one or more entries returned, for example an array of length 3, the
                // placeholder is hidden and the grid is shown.
                this.uc_CloudVideoDownLoadNotData.Visibility = Visibility.Hidden;
                this.dgvVideoDownLoad.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 点击页面时关闭每页显示条数的弹框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            // Unchecks the page-size toggle whenever the popup reports it has closed, so the
            // toggle is not left checked afterwards.
            this.CountEveryPageBtn.IsChecked = false;
        }

        /// <summary>
        /// 每页显示20条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTwentyPage_Click(object sender, RoutedEventArgs e)
        {
            // Only the toggle's caption changes; this handler does not reload or re-page any rows.
            this.CountEveryPageBtn.Content = "每页20条";
            this.CountEveryPageBtn.IsChecked = false;
        }

        /// <summary>
        /// 每页显示50条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFiftyPage_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the 20-row option: set the caption, then uncheck the toggle.
            this.CountEveryPageBtn.Content = "每页50条";
            this.CountEveryPageBtn.IsChecked = false;
        }

        /// <summary>
        /// 每页显示100条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOneHundredPage_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the 20-row option, with the 100-row caption.
            this.CountEveryPageBtn.Content = "每页100条";
            this.CountEveryPageBtn.IsChecked = false;
        }
        #endregion

    }
}
