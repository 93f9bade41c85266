/*
 * Shows the timed-broadcast list as a user control whose DataContext is a TimedbroadcastVM created
 * in the constructor. The detail and operate buttons hand the dgMessages grid to the view model,
 * which works from it. A popup offers five page sizes; choosing one parses the number from the
 * button's label into VM.PageSize and asks the view model to refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Models;
using CyveNo.ViewModels;

using System.Windows.Media.Animation;
using CyveNo.Views.CloudRadio.VM;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using HandyControl.Controls;
using System.Windows.Threading;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// 定时播发
    /// </summary>
    public partial class Timedbroadcast : UserControl
    {

        /// <summary>
        /// Reads and writes DataContext, so it returns null if DataContext is later replaced by an
        /// object of another type.
        /// </summary>
        public TimedbroadcastVM VM
        {
            get { return DataContext as TimedbroadcastVM; }
            set { DataContext = value; }
        }

        public Timedbroadcast()
        {
            InitializeComponent();
            // Runs before VM is assigned, which is fine because SelectPageSize only touches VM
            // when a size button is clicked.
            InitPageSizes();
            VM = new TimedbroadcastVM();
            VM.AddListen(null);
        }
        #region  详情

        private void detailBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.DetailExcute(dgMessages);
        }
        #endregion
        private void operaBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.OperaExcute(dgMessages);
        }
        #region 分页
        private void InitPageSizes()
        {

            // Each model is attached by index, so grPageSizes must hold at least five Button
            // children in the same order as these labels.
            IconTextButtonModel itb = new IconTextButtonModel()
            {
                Text = "每页10条",
                Command = new CommandBase(SelectPageSize)
            };
            (grPageSizes.Children[0] as Button).DataContext = itb;
            itb = new IconTextButtonModel()
            {
                Text = "每页20条",
                Command = new CommandBase(SelectPageSize)
            };
            (grPageSizes.Children[1] as Button).DataContext = itb;
            itb = new IconTextButtonModel()
            {
                Text = "每页30条",
                Command = new CommandBase(SelectPageSize)
            };
            (grPageSizes.Children[2] as Button).DataContext = itb;
            itb = new IconTextButtonModel()
            {
                Text = "每页50条",
                Command = new CommandBase(SelectPageSize)
            };
            (grPageSizes.Children[3] as Button).DataContext = itb;
            itb = new IconTextButtonModel()
            {
                Text = "每页100条",
                Command = new CommandBase(SelectPageSize)
            };
            (grPageSizes.Children[4] as Button).DataContext = itb;
            // Unchecks the toggle when the popup closes, so the toggle does not stay checked after
            // the popup is dismissed without a choice.
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
        }

        void SelectPageSize(object obj)
        {
            CountEveryPageBtn.IsChecked = false;
            // The command parameter must be the clicked Button, whose DataContext is the model set
            // in InitPageSizes.
            IconTextButtonModel itb = (obj as Button).DataContext as IconTextButtonModel;
            CountEveryPageBtn.Content = itb.Text;
            // Example: "每页20条" becomes "20条", then "20", then 20; a label outside this pattern
            // makes Convert.ToInt32 throw FormatException.
            string text = itb.Text.Replace("每页", "");
            VM.PageSize = Convert.ToInt32(text.Replace("条", ""));
            // PageSize is set first so the refresh runs with the new size.
            VM.RefreshOpenNode(null);
        }


        #endregion

        /// <summary>
        /// RequestBringIntoView bubbles up to the enclosing ScrollViewer, so handling it here stops
        /// focus changes in the grid from moving the scroll position.
        /// </summary>
        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            //取消水平滚动
            e.Handled = true;
        }
    }
}
