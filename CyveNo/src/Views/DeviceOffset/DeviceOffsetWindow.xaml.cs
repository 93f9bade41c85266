/*
 * Shows a dialog whose view model, built from an alert detail and a message record, is its data
 * context. Closing sets a false dialog result, and pressing the left button on a label drags the
 * window.
 */
using System.Windows;
using System.Windows.Input;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Views.DeviceOffset.Model;

namespace CyveNo.Views.DeviceOffset
{
    /// <summary>
    /// DeviceOffsetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceOffsetWindow : Window
    {
        public DeviceOffsetVM VM
        {
            // Returns null when the data context is not a DeviceOffsetVM.
            get => DataContext as DeviceOffsetVM;
            set => DataContext = value;
        }

        public DeviceOffsetWindow(S_GetAlertInfoDetailV3 dataModel, MsgMoveModel model)
        {
            InitializeComponent();
            VM = new DeviceOffsetVM(this, dataModel, model);
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
