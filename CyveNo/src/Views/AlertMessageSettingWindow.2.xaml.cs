/*
 * A settings window where the user ticks alert message types. It can be dragged by its grid.
 * Confirm refuses the choice when more than two types are selected, and otherwise saves through
 * the view model and closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AlertMessageSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlertMessageSettingWindow : Window
    {
        public AlertMessageSettingWindow()
        {
            // The view model is assigned before InitializeComponent, so XAML bindings find it when
            // the elements are created.
            this.DataContext = new AlertMessageSettingVM();

            InitializeComponent();
            
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }


        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Counts the selected entries of AlertTypeList. For example, three ticked types give 3
        /// &gt; 2, so a message appears, nothing is saved and the window stays open. With two or
        /// fewer, SaveTypeLst runs and then the window closes.
        /// </summary>
        private void BtnConfirmClicked(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as AlertMessageSettingVM;
            var selectedItems = 0;
            foreach(var item in viewModel.AlertTypeList)
            {
                if (item.Selected) selectedItems++;
            }

            if(selectedItems > 2)
            {
                MessageBox_Ext.Show("不支持大于2种消息设置!");
                return;
            }
            viewModel.SaveTypeLst();
            this.Close();

        }

    }
}
