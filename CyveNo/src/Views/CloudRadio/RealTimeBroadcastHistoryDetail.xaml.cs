/*
 * Backs a draggable detail window for one BcInfoModel. The constructor builds a
 * RealTimeBroadcastHistoryDetailVM from this window and the record and makes it the DataContext.
 */
using IModelDataHandle.ResponseModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// RealTimeBroadcastHistoryDetail.xaml 的交互逻辑
    /// </summary>
    public partial class RealTimeBroadcastHistoryDetail : Window
    {
        public RealTimeBroadcastHistoryDetail(BcInfoModel bcInfo)
        {
            InitializeComponent();
            RealTimeBroadcastHistoryDetailVM vm = new RealTimeBroadcastHistoryDetailVM(this, bcInfo);
            this.DataContext = vm;
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Only valid for a window opened with ShowDialog; WPF throws otherwise.
            this.DialogResult = false;
            this.Close();
        }
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
