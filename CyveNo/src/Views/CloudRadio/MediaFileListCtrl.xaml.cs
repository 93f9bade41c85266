/*
 * Hosts a paged media-file list. The constructor binds a new MediaFileListVM as DataContext,
 * registers it with AddListen, and fills a five-button page-size popup. The row buttons hand the
 * grid's selected item to the view model. Choosing a page size parses the number from the button
 * label, stores it in VM.PageSize and reloads through RefreshOpenNode.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Models;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.ViewModels;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// MediaFileListCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MediaFileListCtrl : UserControl
    {
        #region Property

        /// <summary>
        /// Typed view of DataContext; it yields null if DataContext holds anything other than a
        /// MediaFileListVM.
        /// </summary>
        public MediaFileListVM VM
        {
            get { return this.DataContext as MediaFileListVM; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Constructor
        public MediaFileListCtrl()
        {
            InitializeComponent();
            
            VM = new MediaFileListVM();
            VM.AddListen(null);

            // Runs after InitializeComponent because it indexes grPageSizes.Children, and after
            // the VM assignment because the page-size commands write to VM.
            InitPageSizes();
        }
        #endregion
        #region Method

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected; it is passed on as is.
            VM.DelBtnExcute(dgMessages.SelectedItem);
        }
        private void detailBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.SelectDetailBtnExcute(dgMessages.SelectedItem);
        }

        //页面大小
        private void InitPageSizes()
        {
            // Children 0 to 4 of grPageSizes must be Buttons, or the cast yields null and the
            // DataContext assignment throws.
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
        /// Unchecks the toggle when the popup closes without a size being picked, so button and
        /// popup stay in step.
        /// </summary>
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
        }
        private void SelectPageSize(object obj)
        {
            this.CountEveryPageBtn.IsChecked = false;
            // obj must be the clicked Button, which carries the model assigned in InitPageSizes.
            IconTextButtonModel btnModel = ((obj as Button).DataContext as IconTextButtonModel);
            this.CountEveryPageBtn.Content = btnModel.Text;
            string countEveryPage = btnModel.Text.Replace("每页", "");

            // Stripping the prefix and suffix leaves the digits: "每页20条" becomes "20", so PageSize
            // is 20.
            VM.PageSize = Convert.ToInt32(countEveryPage.Replace("条", ""));
            VM.RefreshOpenNode(null);
        }

        // 小于item左上角距离时就不让dataGrid滚动
        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the DataGrid from scrolling a focused or clicked
            // row into view.
            e.Handled = true;
        }
        #endregion
    }
}
