/*
 * Code-behind for a borderless detail window whose state and slider logic live in a RegionVideoVM
 * set as its DataContext. Either constructor builds that view-model, passing in the window itself.
 * The handlers here only do view work: copying the device code to the clipboard, switching between
 * a simple and a detailed panel, dragging the window, and closing it. Slider events are forwarded
 * to the view-model.
 */
using CALVOTEC.Views.Controls;
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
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
    /// RegionVideoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegionVideoWindow : Window
    {
        public RegionVideoVM VM
        {
            // The `as` cast returns null when DataContext holds anything other than a
            // RegionVideoVM, so the forwarding handlers below rely on it staying set.
            get { return this.DataContext as RegionVideoVM; }
            set { this.DataContext = value; }
        }

        public RegionVideoWindow(MsgMoveModel detailModel,string sortArrStr,string title)
        {
            // InitializeComponent runs first so the named elements exist before the view-model,
            // which receives this window, is created.
            InitializeComponent();
            this.VM = new RegionVideoVM(this, detailModel,sortArrStr,title);
        }

        public RegionVideoWindow(MsgMoveModel detailModel, string title, ObservableCollection<MsgMoveModel> objList)
        {
            InitializeComponent();
            // Same setup as the other constructor, but the view-model gets a caller-supplied
            // collection of models instead of a sort string.
            this.VM = new RegionVideoVM(this, detailModel, title, objList);
        }


        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //复制设备编码
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            var copyField = "";
            // Inserting into an empty string leaves copyField equal to the device code text.
            copyField = copyField.Insert(0, this.tbDeviceCode.Text);

            try
            {
                // The clipboard can be held by another process and throw; the failure is logged
                // and the button restored so the user can retry.
                Clipboard.SetDataObject(copyField);
                this.btnCopy.Content = "已复制";
                // After a successful copy the button stays disabled with the copied label for the
                // rest of this window's life.
                this.btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("clipboardError:" + ex.ToString(), LogType.ERROR, "", "");
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                this.btnCopy.Content = "复制";
                this.btnCopy.IsEnabled = true;
            }
        }

        //点此查看更多（详细）
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Visible;
            simpleMsg.Visibility = Visibility.Collapsed;
            // Height grows by 90 here and shrinks by 90 in btn_Click, so the two handlers must
            // alternate for the window to return to its starting height.
            this.Height += 90;

        }
        //点此收合（简单）
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Collapsed;
            simpleMsg.Visibility = Visibility.Visible;
            this.Height -= 90;
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, hence the check before calling
            // it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #region 进度条
        /// <summary>
        /// Slider events are passed straight to the VM, which owns playback position and seeking.
        /// </summary>
        private void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.VM.videoSilder_ValueChanged(sender, e);
        }

        private void videoSilder_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.VM.videoSilder_DragStarted(sender,e);
        }

        private void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.VM.videoSilder_DragCompleted(sender,e);
        }

        private void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.VM.videoSilder_MouseLeftButtonUp(sender, e);
        }
        #endregion
    }
}
