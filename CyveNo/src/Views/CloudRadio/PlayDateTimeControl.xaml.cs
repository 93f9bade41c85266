/*
 * Shows one editable time slot row whose constructor makes its own PlayDateTimeControlVM. Clicking
 * the borders opens the start or end time popup. The delete icon removes the row from its
 * StackPanel and raises NotifyDeletePlayTime.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Event;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// PlayDateTimeControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayDateTimeControl : UserControl
    {
        public PlayDateTimeControl()
        {
            InitializeComponent();
            PlayDateTimeControlVM vm = new PlayDateTimeControlVM(this);
            DataContext = vm;
        }

        /// <summary>
        /// The only remaining row is kept, so the panel always has a slot. After a removal, the
        /// event lets the window show its add button again.
        /// </summary>
        private void TimeChooseButton5Img_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var stackparent = this.Parent as StackPanel;
            if (stackparent.Children.Count == 1)
            {
                return;
            }
            else
            {
                stackparent.Children.Remove(this);
                EventMgr.TriggerEvent(EventId.NotifyDeletePlayTime, this, false);
            }

           
        }

        private void EndTimeBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            endTime_Popup.IsOpen = true;
        }

        private void TimeBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartTime_Popup.IsOpen = true;
        }
    }
}
