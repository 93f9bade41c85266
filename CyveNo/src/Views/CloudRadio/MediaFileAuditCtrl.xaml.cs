/*
 * Audit view for media files. It creates a MediaFileAuditVM as DataContext, calls its AddListen
 * and sets up a page-size picker. The approve, reject and preview buttons hand the grid's selected
 * item to the matching view-model method. Each of the picker's five buttons gets a model whose
 * label is later parsed back into the page size.
 */
using HandyControl.Controls;
using CALVOTEC.Views.Controls;
using System;
using System.Windows;
using CyveNo.Models;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// MediaFileAuditCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MediaFileAuditCtrl : System.Windows.Controls.UserControl
    {

        #region Inherit
        public MediaFileAuditVM VM
        {
            get { return this.DataContext as MediaFileAuditVM; }
            set { this.DataContext = value; }
        }
        #endregion

        public MediaFileAuditCtrl()
        {
            InitializeComponent();
            this.VM = new MediaFileAuditVM();
            this.VM.AddListen(null);

            #region 下拉列表选择每页显示记录数

            // InitPageSizes indexes grPageSizes.Children 0 to 4, so it needs the loaded XAML and
            // at least five children.
            InitPageSizes();

            #endregion

        }



        private void PassBtn_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, and it is passed on as is; the reject
            // and preview buttons behave the same way.
            this.VM.PassExcute(dgMessages.SelectedItem);
        }

        private void RefuseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.VM.RefuseExcute(dgMessages.SelectedItem);
        }

        private void playBtn_Click(object sender, RoutedEventArgs e)
        {
            this.VM.PreviewExcute(dgMessages.SelectedItem);
        }



        #region 设置下拉列表选择每页显示记录数
        private void InitPageSizes()
        {
            // All five buttons share SelectPageSize, and each Text serves both as the label and as
            // the source of the number.
            IconTextButtonModel buttonModel1 = new IconTextButtonModel()
            {
                Text = "每页10条",
                Command = new ViewModels.CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[0] as System.Windows.Controls.Button).DataContext = buttonModel1;

            IconTextButtonModel buttonModel2 = new IconTextButtonModel()
            {
                Text = "每页20条",
                Command = new ViewModels.CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[1] as System.Windows.Controls.Button).DataContext = buttonModel2;

            IconTextButtonModel buttonModel3 = new IconTextButtonModel()
            {
                Text = "每页30条",
                Command = new ViewModels.CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[2] as System.Windows.Controls.Button).DataContext = buttonModel3;

            IconTextButtonModel buttonModel4 = new IconTextButtonModel()
            {
                Text = "每页50条",
                Command = new ViewModels.CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[3] as System.Windows.Controls.Button).DataContext = buttonModel4;

            IconTextButtonModel buttonModel5 = new IconTextButtonModel()
            {
                Text = "每页100条",
                Command = new ViewModels.CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[4] as System.Windows.Controls.Button).DataContext = buttonModel5;
            // However the popup closes, the toggle is unchecked so it stays in step with the
            // popup.
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
        }

        private void SelectPageSize(object obj)
        {
            CountEveryPageBtn.IsChecked = false;
            // The command parameter must be the clicked Button itself, since the handler reads its
            // DataContext model back.
            IconTextButtonModel btnModel = (obj as System.Windows.Controls.Button).DataContext as IconTextButtonModel;
            CountEveryPageBtn.Content = btnModel.Text;
            // For example, 每页20条 becomes 20条 and then 20, so PageSize is set to 20; a label not in
            // this form makes Convert.ToInt32 throw FormatException.
            string countEveryPage = btnModel.Text.Replace("每页", "");
            this.VM.PageSize = Convert.ToInt32(countEveryPage.Replace("条", ""));
            // The refresh is called after PageSize is assigned, so it sees the new value.
            this.VM.RefreshOpenNode(null);
        }

        #endregion

        #region 解决DataGrid的ScrollIntoView水平滚动界面的问题
        private void DataGrid_Documents_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            
            // Marking the request handled keeps the enclosing ScrollViewer from scrolling to bring
            // the focused element into view.
            e.Handled = true;
        }
        #endregion


    }
}
