/*
 * Hosts a paged history of real-time broadcasts. The constructor binds a new
 * RealTimeBroadcastHistoryVM as DataContext, registers it via AddListen, and wires five page-size
 * buttons. The detail and audition buttons pass the whole dgMessages grid, not just its selected
 * item, to the view model. Picking a page size sets VM.PageSize from the button label and reloads
 * through RefreshOpenNode.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// RealTimeBroadcastHistory.xaml 的交互逻辑
    /// </summary>
    public partial class RealTimeBroadcastHistory : UserControl
    {
        #region Property

        public RealTimeBroadcastHistoryVM VM
        {
            get { return this.DataContext as RealTimeBroadcastHistoryVM; }
            set { this.DataContext = value; }
        }

        #endregion
        #region Constructor
        public RealTimeBroadcastHistory()
        {
            InitializeComponent();
            VM = new RealTimeBroadcastHistoryVM();
            VM.AddListen(null);
            // Runs after InitializeComponent and the VM assignment, because it indexes
            // grPageSizes.Children and its commands write to VM.
            InitPageSizes();
        }
        #endregion
        #region Method
        private void detailBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.DetailExcute(dgMessages);
        }
        private void auditionBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.AuditionExcute(dgMessages);
        }
        //页面大小
        private void InitPageSizes()
        {
            // Children 0 to 4 of grPageSizes must be Buttons. The labels set here are also where
            // SelectPageSize parses the page size from.
            IconTextButtonModel item = new IconTextButtonModel()
            {
                Text = "每页10条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[0] as Button).DataContext = item;
            
            item = new IconTextButtonModel()
            {
                Text = "每页20条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[1] as Button).DataContext = item;

            item = new IconTextButtonModel()
            {
                Text = "每页30条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[2] as Button).DataContext = item;

            item = new IconTextButtonModel()
            {
                Text = "每页50条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[3] as Button).DataContext = item;

            item = new IconTextButtonModel()
            {
                Text = "每页100条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[4] as Button).DataContext = item;

            //Popup自身关闭的时候，将选择下一页弹框程序置空
            this.CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }
        /// <summary>
        /// Keeps the toggle unchecked when the popup closes without a choice.
        /// </summary>
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
        }
        private void SelectPageSize(object obj)
        {
            this.CountEveryPageBtn.IsChecked = false;
            // obj is expected to be the clicked Button, which carries the model assigned in
            // InitPageSizes.
            IconTextButtonModel btnModel = ((obj as Button).DataContext as IconTextButtonModel);
            this.CountEveryPageBtn.Content = btnModel.Text;
            string countEveryPage = btnModel.Text.Replace("每页", "");

            // Stripping "每页" and "条" from "每页100条" leaves "100", so PageSize becomes 100;
            // RefreshOpenNode then reloads the list.
            VM.PageSize = Convert.ToInt32(countEveryPage.Replace("条", ""));
            VM.RefreshOpenNode(null);
        }

        // 小于item左上角距离时就不让dataGrid滚动
        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Handled requests stop the DataGrid from scrolling a focused or clicked row into
            // view.
            e.Handled = true;
        }
        #endregion
    }
}
