/*
 * Window for editing the regions of one device. The constructor builds a RegionSettingWindowVM
 * from the device code and sets it as DataContext, and the region buttons pass their sender to
 * that view model. The remaining handlers close, minimize and drag the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using System.Windows.Media.Animation;
using CyveNo.VM;
using CyveNo.ViewModels;
using DrareTra.Helpers;

namespace CyveNo.Views
{
    /// <summary>
    /// RegionSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegionSettingWindow : Window
    {
        /// <summary>
        /// Reads as null if DataContext holds another type, and then every forwarding handler below
        /// throws.
        /// </summary>
        public RegionSettingWindowVM VM
        {
            get => DataContext as RegionSettingWindowVM;
            set => DataContext = value;
        }

        public RegionSettingWindow(string deviceCode)
        {
            InitializeComponent();
            VM = new RegionSettingWindowVM(deviceCode);
        }
        #region--------窗口事件--------
        //窗口Load事件
        private void RegionSettingWindow_Load(object sender, RoutedEventArgs e)
        {
        }//窗口关闭
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RegionSettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion-------------窗口事件--------

        #region-------------------最小化&拖动窗口--------
        //鼠标拖动窗口
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so this check is required.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        //窗口最小化
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Closes the window without calling the view model, so nothing is confirmed here.
        /// </summary>
        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// 新增区域响应
        /// </summary>
        private void btnAddRegion_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 取消新增区域响应
        /// </summary>
        private void btnCanelAddRegion_Click(object sender, RoutedEventArgs e)
        {
            // Passing the sender lets the view model tell which button raised the event.
            VM.CanelAddExcute(sender);
        }
        /// <summary>
        /// 确认新增区域响应
        /// </summary>
        private void btnConfirmAddRegion_Click(object sender, RoutedEventArgs e)
        {
            VM.ConfirmAddExcute(sender);
        }
        //区域响应编辑按钮
        private void btnEditRegion_Click(object sender, RoutedEventArgs e)
        {
            VM.EditRegionExcute(sender);
        }
        //区域响应删除按钮
        private void btnDelRegion_Click(object sender, RoutedEventArgs e)
        {
            VM.DelRegionExcute(sender);
        }

        private void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VM.Imgbg_MouseLeftButtonUp(sender, e);
        }
    }
}
