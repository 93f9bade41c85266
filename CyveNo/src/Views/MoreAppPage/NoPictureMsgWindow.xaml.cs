/*
 * Shows a message without a picture in a window that can be dragged, with a button that copies the
 * device code and command buttons chosen by message type. Each constructor builds a NoPictureMsgVM
 * over this window and the message row. For types 1, 3, 10 and 12, it then shows exactly one of
 * PreviewCmd, PlaybackCmd and ReportCmd, and for any other type it leaves the visibility set in
 * XAML.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using DrareTra.Helpers;
using CyveNo.Function;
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
        /// Set only by the constructor that takes the list; the other constructor leaves it null.
        /// </summary>
        public string MsgId { get; }

        public NoPictureMsgVM VM
        {
            set { DataContext = value; }
            get { return DataContext as NoPictureMsgVM; }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)

                DragMove();
        }

        public NoPictureMsgWindow(MsgMoveModel curRow, ObservableCollection<MsgMoveModel> objList)
        {
            InitializeComponent();
            MsgId = curRow.msgId;
            VM = new NoPictureMsgVM(this, curRow, objList);


            // Types 3 and 12 show only the report command, type 1 only playback, and type 10 only
            // preview; the collapsed buttons take no layout space.
            switch (curRow.MsgType)
            {
                case 3:
                case 12:
                    PreviewCmd.Visibility = Visibility.Collapsed;
                    PlaybackCmd.Visibility = Visibility.Collapsed;
                    ReportCmd.Visibility = Visibility.Visible;
                    break;
                case 1:
                    PreviewCmd.Visibility = Visibility.Collapsed;
                    PlaybackCmd.Visibility = Visibility.Visible;
                    ReportCmd.Visibility = Visibility.Collapsed;
                    break;
                case 10:
                    PreviewCmd.Visibility = Visibility.Visible;
                    PlaybackCmd.Visibility = Visibility.Collapsed;
                    ReportCmd.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            var copyText = "";
            copyText = copyText.Insert(0, tbDeviceCode.Text);
            // When the copy fails, the error is logged, the user is told, and the button is
            // re-enabled so the copy can be retried; a successful copy disables it.
            try
            {
                Clipboard.SetDataObject(copyText);
                btnCopy.Content = "已复制";
                btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("clipboardError:" + ex, LogType.Error);
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                btnCopy.Content = "复制";
                btnCopy.IsEnabled = true;
            }
        }


        // members carried over from NoPictureMsgWindow.2.xaml.cs, a repeat of this class left out of the build

        public NoPictureMsgWindow(MsgMoveModel curRow)
        {
            InitializeComponent();
            VM = new NoPictureMsgVM(this, curRow);
            // Uses the same mapping from type to button as the list constructor but reads msgType
            // and hides buttons instead of collapsing them, so the hidden buttons still take up
            // their layout space.
            switch (curRow.msgType)
            {
                case 1:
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
    }
}
