/*
 * Code-behind for a WPF user control that manages a face database list, with a FaceDBManagementVM
 * as its DataContext. The view model is created in the constructor, and every handler reaches it
 * through VM. Clicking "view picture" passes the dgMessages grid to the view model. The page-size
 * menu keeps the toggle button, its caption and the view model's PageSize in step, then reloads
 * the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// FaceDBManagementCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceDBManagementCtrl : UserControl
    {
        /// <summary>
        /// The `as` cast gives null if the DataContext is replaced by another type, and the
        /// handlers below would then throw.
        /// </summary>
        public FaceDBManagementVM VM
        {
            get => this.DataContext as FaceDBManagementVM;
            set => this.DataContext = value;
        }
        public FaceDBManagementCtrl()
        {
            InitializeComponent();
            // This only hooks the popup's Closed event, so it can run before the view model
            // exists.
            this.InitPageSizes();
            this.VM = new FaceDBManagementVM();
        }


        private void btnViewPicture_Click(object sender, RoutedEventArgs e)
        {
            this.VM.ViewPictureExcute(this.dgMessages);
        }

        #region 设置页面显示条数
        /// <summary>
        /// 初始化页面显示条数
        /// </summary>
        private void InitPageSizes()
        {
            //界面每页条数控件事件
            this.CountEveryPage_Popup.Closed += new EventHandler(CountEveryPage_Popup_Closed);
        }
        /// <summary>
        /// Unchecking the toggle whenever the popup closes keeps the button from staying pressed
        /// after the user clicks away.
        /// </summary>
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
        }
        private void Select10PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页10条";
            // PageSize is set before RefreshOpenNode, so the reload already uses the new size. For
            // example, choosing 20 stores 20 and then refreshes with null as the argument.
            this.VM.PageSize = 10;
            this.VM.RefreshOpenNode(null);
        }
        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页20条";
            this.VM.PageSize = 20;
            this.VM.RefreshOpenNode(null);
        }
        private void Select30PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页30条";
            this.VM.PageSize = 30;
            this.VM.RefreshOpenNode(null);
        }
        private void Select50PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页50条";
            this.VM.PageSize = 50;
            this.VM.RefreshOpenNode(null);
        }
        private void Select100PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页100条";
            this.VM.PageSize = 100;
            this.VM.RefreshOpenNode(null);
        }

        #endregion
    }
}
