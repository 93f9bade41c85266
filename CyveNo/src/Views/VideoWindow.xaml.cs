/*
 * A window that plays the recording for one alert message and shows that alert's device details.
 * The alert detail, the message row and a duration go to a VideoVM, which also receives every
 * progress-slider event. The window can be dragged by its grid or a label. It can copy the device
 * code to the clipboard, and it toggles between a short and a detailed info panel by growing or
 * shrinking its height.
 */
using CALVOTEC.Views.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra;
using DrareTra.Helpers;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views
{
    /// <summary>
    /// VideoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoWindow : Window
    {
        public FastPlayerCtrl<BlankLayer> FastPlayerCtrl;

        public VideoVM VM
        {
            get { return this.DataContext as VideoVM; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// The window itself is passed to VideoVM along with the alert detail, the row and the
        /// duration, so the view model can reach the window's controls.
        /// </summary>
        public VideoWindow(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel, CyveNo.Models.DataModel.MsgCenter.MsgMove.MsgMoveModel curRow, long duartion)
        {      
            InitializeComponent();
            this.VM = new VideoVM(this, dataModel, curRow, duartion);
        }
        

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region 录像窗口拖动
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #endregion

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        #region 进度条

        /// <summary>
        /// The slider handlers keep no state of their own. Value changes, drag start and end, and
        /// mouse-up all go to the same-named VideoVM methods.
        /// </summary>
        private void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.VM.videoSilder_ValueChanged(sender, e);
        }

        private void videoSilder_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.VM.videoSilder_DragStarted(sender, e);
        }

        private void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.VM.videoSilder_DragCompleted(sender, e);
        }

        private void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.VM.videoSilder_MouseLeftButtonUp(sender, e);
        }

       

        /// <summary>
        /// After a successful copy the button reads as copied and is disabled, so it can only be
        /// used once per window.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
          
            var copyField = "";
            copyField = copyField.Insert(0,this.tbDeviceCode.Text);

            try
            {
                Clipboard.SetDataObject(copyField);
                this.btnCopy.Content = "已复制";
                this.btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                // If the clipboard throws, the error is logged, the user is told, and the button
                // is reset so the copy can be tried again.
                LogHelper.WriteLog("clipboardError:"+ex.ToString(), LogType.ERROR,"","");
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                this.btnCopy.Content = "复制";
                this.btnCopy.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the detailed panel and adds 90 to the window height. btn_Click undoes both, so the
        /// height only stays right if the two clicks alternate.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Visible;
            simpleMsg.Visibility = Visibility.Collapsed;
            this.Height += 90;

        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Collapsed;
            simpleMsg.Visibility = Visibility.Visible;
            this.Height -= 90;
        }

        #endregion

        /// <summary>
        /// Lets the window be dragged from this label too, because DragMove only runs while the
        /// left button is down.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }

        }

       
    }
}
