/*
 * Shows a window of AI service package apps for the item selected in a cascade list. The list view
 * model comes in through the constructor and is passed to the view model only in the Loaded
 * handler, when the DataContext is set. Clicking a menu entry raises a NotifyBackToMenu event that
 * carries a menu name. The window can also be dragged and closed.
 */
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using HandyControl.Controls;
using System.Windows.Controls;
using CyveNo.Views.WorkBenchs;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using App = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using CyveNo.Event;

namespace CyveNo.Views.AIServicePackage
{
    /// <summary>
    /// AIServicePackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AIServicePackageWindow
    {
        private ListVMAbstract _cascadeListVm;
        public AIServicePackageWindow(ListVMAbstract cascadeListVm)
        {
            this._cascadeListVm = cascadeListVm;
            this.InitializeComponent();
            this.Loaded += AiServicePackageWindow_Loaded;
        }
        #region  Event

        private void AiServicePackageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The window reference is assigned before InitAiLoad, so it is already set when
            // loading runs.
            this.ViewModel.Windows = this;
            this.ViewModel.InitAiLoad(this._cascadeListVm);
            // Assumes SelectItem is non-null when the window loads.
            this.DeviceName.Content = _cascadeListVm.SelectItem.DisplayName;
        }
        
        #endregion


        #region 视图绑定模型
        /// <summary>
        /// This is null if the DataContext is not an AiServicePackageWindowVM, and the Loaded
        /// handler would then throw.
        /// </summary>
        AiServicePackageWindowVM ViewModel => this.DataContext as AiServicePackageWindowVM;
        #endregion
        
        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender,
            };
        }
        /// <summary>
        /// 跳转至TOP菜单栏的具体窗体
        /// 必须保持appname与菜单栏保持一致
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var model = (sender as Border)?.DataContext as ApplicationDetailModel;
            if (model != null)
            {
                // An entry with a blank appType raises no event and shows no message.
                if(string.IsNullOrWhiteSpace(model.appType)) return;
                // Types "8" and "11" send fixed menu titles whatever their appName is. Every other
                // type sends appName, which must match a menu entry.
                switch (model.appType)
                {
                    case "8": EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "时光缩影"); break;
                    case "11": EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "画面异常巡检"); break;
                    default: EventMgr.TriggerEvent(EventId.NotifyBackToMenu, model.appName); break;
                }
            }
            else
            {
                // This is reached when the sender is not a Border or its DataContext is not an
                // ApplicationDetailModel.
                MessageBox_Ext.Show("菜单内容为空，无法访问！");
            }
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held down, so the state is checked
            // first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
