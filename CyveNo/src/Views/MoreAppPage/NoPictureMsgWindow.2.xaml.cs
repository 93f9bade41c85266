/*
 * Code-behind for a message window without a picture: the constructor wraps the MsgMoveModel row
 * in a NoPictureMsgVM as DataContext, then chooses which of the Preview, Playback and Report
 * commands to show from msgType. The close button sets DialogResult to false before closing, the
 * label drags the window, and the copy button puts the device code text on the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage.Vm;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// NoPictureMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NoPictureMsgWindow : Window
    {
        /// <summary>
        /// vm
        /// </summary>
        public NoPictureMsgVM VM
        {
            get => DataContext as NoPictureMsgVM;
            set => DataContext = value;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult works only when the window was opened with ShowDialog; after
            // Show it throws InvalidOperationException.
            this.DialogResult = false;
            Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        public NoPictureMsgWindow(MsgMoveModel curRow)
        {
            InitializeComponent();
            VM = new NoPictureMsgVM(this, curRow);
            // msgType 1 shows only Playback, 3 and 12 only Report, 10 only Preview; any other
            // value leaves all three visibilities unchanged.
            switch (curRow.msgType)
            {
                case 1:
                    // Hidden rather than Collapsed keeps each button's layout space, so the shown
                    // command stays in its place.
                    PreviewCmd.Visibility = Visibility.Hidden;
                    PlaybackCmd.Visibility = Visibility.Visible;
                    ReportCmd.Visibility = Visibility.Hidden;
                    break;
                case 3://人脸
                case 12://车辆
                    PreviewCmd.Visibility = Visibility.Hidden;
                    PlaybackCmd.Visibility = Visibility.Hidden;
                    ReportCmd.Visibility = Visibility.Visible;
                    break;
                case 10://GPS
                    PreviewCmd.Visibility = Visibility.Visible;
                    PlaybackCmd.Visibility = Visibility.Hidden;
                    ReportCmd.Visibility = Visibility.Hidden;
                    break;
                default:
                    break;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            string strDevice = "";

            strDevice = strDevice.Insert(0, tbDeviceCode.Text);
            try
            {
                // A failure here, such as the clipboard being held elsewhere, is logged and
                // reported, and the button is restored.
                Clipboard.SetDataObject(strDevice);
                //　简单的提示以下复制成功
                btnCopy.Content = "已复制";
                btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("clipboardError:" + ex.ToString());
                MessageBox_Ext.Show("复制设备信息失败，请重试");

                btnCopy.Content = "复制";
                btnCopy.IsEnabled = true;
            }

        }
    }
}
