/*
 * Window for editing the notification frequency of one message push entry. The constructor builds
 * a NotifyFreqVM from the window and the given MsgPushId and sets it as the DataContext. The
 * window itself handles only dragging and closing.
 */
using IModelDataHandle.ResponseModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// NotifyFreqWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NotifyFreqWindow : Window
    {
        public NotifyFreqVM VM
        {
            // Returns null when DataContext holds anything other than a NotifyFreqVM.
            get => DataContext as NotifyFreqVM;
            set => DataContext = value;
        }
        public NotifyFreqWindow(string MsgPushId)
        {
            InitializeComponent();
            VM = new NotifyFreqVM(this, MsgPushId);
        }

        //拖动界面
        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove runs only while the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
