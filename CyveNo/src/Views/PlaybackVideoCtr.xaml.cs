/*
 * Code-behind for a playback control whose DataContext is the shared PlaybackViewModel.Instance.
 * MultiToolBars generates one container per playback item; each item template holds a record
 * scroll viewer, a time bar, a rate slider with tooltip, a popup and checkboxes. Handlers find
 * those named parts with GetTargetInTheSameContainerByName, using the sender's DataContext as the
 * item. They then scroll, seek or open a date through that item's PlaybackBlockItemViewModel, or
 * update tooltips and popups. Drag-scrolling spreads its state over three handlers through the
 * scroll, lastPointX and distance fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay.VM;

namespace CyveNo.Views
{
    /// <summary>
    /// PlaybackVideoCtr.xaml 的交互逻辑
    /// </summary>
    public partial class PlaybackVideoCtr : UserControl
    {
        public PlaybackViewModel VM
        {
            // Returns null when DataContext holds anything other than a PlaybackViewModel.
            get { return this.DataContext as PlaybackViewModel; }
            set { this.DataContext = value; }
        }
        // 代表滚动条滚动的幅度
        int _stepSize = 200;
        public PlaybackVideoCtr()
        {
            // Set before InitializeComponent, so XAML bindings resolve against the shared instance
            // from the start.
            VM = PlaybackViewModel.Instance;
            InitializeComponent();

            this.Loaded += PlayBackCtr_Loaded;

            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener("MaxOrNormal", HandleToMaxOrBack);
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyCloudPlayIsHasYtstApp, CallBackNotifyCloudPlayIsHasYtstApp);
        }

        private void HandleToMulitLivingFullScreen(object obj)
        {
            // Dispatcher.Invoke runs the change on the UI thread whatever thread raised the event.
            // A payload converting to true collapses the toolbars; false shows them.
            this.Dispatcher.Invoke(() =>
            {
                var isFullScreen = Convert.ToBoolean(obj);
                MultiToolBars.Visibility = isFullScreen ? Visibility.Collapsed : Visibility.Visible;
            });
        }

        private void HandleToMaxOrBack(object obj) 
        {
        }

        private void PlayBackCtr_Loaded(object sender, RoutedEventArgs e)
        {
        
        }

        /// <summary>
        /// 是否具备客服应用
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackNotifyCloudPlayIsHasYtstApp(object obj)
        { 
        }

        /// <summary>
        /// Shared by ScrollChanged, the list press and the mouse-move handler; it is the viewer
        /// that dragging moves.
        /// </summary>
        ScrollViewer scroll;
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the first ScrollViewer to raise ScrollChanged is kept. Pressing a list then
            // replaces it with the viewer of that list's own item.
            if (scroll == null)
            {
                scroll = e.OriginalSource as ScrollViewer;
            }
        }

        double distance;
        /// <summary>
        /// Pointer X, relative to this control, at the previous press or move.
        /// </summary>
        double lastPointX;
        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lastPointX = e.GetPosition(this).X;
            // The press resets the anchor point and picks the RecordScrollView inside the pressed
            // list's own item.
            scroll = GetTargetInTheSameContainerByName((sender as FrameworkElement).DataContext, "RecordScrollView") as ScrollViewer;
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Requires scroll to have been set by a ScrollChanged event or a press first. It is
            // null until then.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // From lastPointX 100 to 130, distance is 30, so the offset drops by 30 and the
                // content follows the pointer right. Updating lastPointX afterwards keeps each
                // move incremental.
                distance = e.GetPosition(this).X - lastPointX;
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset - distance);
                lastPointX = e.GetPosition(this).X;
            }
        }
        /// <summary>
        /// 点击"消息设置"
        /// </summary>
        private void BtnMessageSettingClicked(object sender, RoutedEventArgs e)
        {
            
        }
        /// <summary>
        /// TimerBar大小发生变化
        /// </summary>
        private void GridTimerBarSizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        /// <summary>
        /// 更改回放速度
        /// </summary>
        private void SliderPlaybackRateValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Any failure, including a null template part after an "as" cast, is logged as an
            // ERROR instead of being thrown.
            try
            {
                var slider = sender as Slider;
                var timeBar = GetTargetInTheSameContainerByName(slider.DataContext, "PAPT_TimeBar") as Styles.Controls.TimeBar;
                // The slider value is truncated to int before it is passed to the item's time bar.
                timeBar.ChangeSqe((int)slider.Value);
                
                var toolTip = GetTargetInTheSameContainerByName(slider.DataContext, "toolTipsRate") as ToolTip;
                string intervalText = "";
                // Values 0 to 4 map to intervals going from one hour down to one minute. Any other
                // value leaves the tooltip text empty.
                switch((int)slider.Value)
                {
                    case 0:
                        intervalText = "间隔1小时";
                        break;
                    case 1:
                        intervalText = "间隔30分钟";
                        break;
                    case 2:
                        intervalText = "间隔10分钟";
                        break;
                    case 3:
                        intervalText = "间隔5分钟";
                        break;
                    case 4:
                        intervalText = "间隔1分钟";
                        break;


                }
                toolTip.Content = intervalText;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog(ex.Message, LogType.ERROR);
            }
        }
        private object GetTargetInTheSameContainerByName(object context, string name)
        {
            // The context must be an item of MultiToolBars with a generated container. Otherwise
            // the "as" cast yields null and reading ContentTemplate throws.
            var container = MultiToolBars.ItemContainerGenerator.ContainerFromItem(context) as ContentPresenter;
            // FindName looks the name up inside this item's template instance, so each item
            // resolves to its own controls.
            return container.ContentTemplate.FindName(name, container);
        }
        /// <summary>
        /// 点击滑动录像:上一帧
        /// </summary>
        private void ButtonPrevRecordClicked(object sender, RoutedEventArgs e)
        {
            // This local shadows the drag field, so button scrolling leaves the drag state alone.
            // With the step of 200, an offset of 500 becomes 300.
            var scroll = GetTargetInTheSameContainerByName((sender as Button).DataContext, "RecordScrollView") as ScrollViewer;
            scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset - _stepSize);
        }
        /// <summary>
        /// 点击滑动录像:下一帧
        /// </summary>
        private void ButtonNextRecordClicked(object sender, RoutedEventArgs e)
        {
            var scroll = GetTargetInTheSameContainerByName((sender as Button).DataContext, "RecordScrollView") as ScrollViewer;
            // Moves right by the same 200 step, for example from 300 to 500.
            scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset + _stepSize);
        }
        /// <summary>
        /// 点击"SD卡"
        /// </summary>
        private void BtnSDCardClicked(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 双击时间轴播放
        /// </summary>
        private void PAPT_TimeBar_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0314", "云回看_时间轴");
            var tBar = sender as Styles.Controls.TimeBar;
            // The time bar's _textBlockMoveDate text is parsed with DateTime.Parse under the
            // current culture. That result becomes the selected time, and the item's view model
            // then seeks to it.
            tBar.SelectedTime = DateTime.Parse(tBar._textBlockMoveDate);
            (((sender as Styles.Controls.TimeBar).DataContext as PlaybackBlockItemViewModel)).Seek(tBar.SelectedTime);
        }
        /// <summary>
        /// 点击"部分录像"、"全天录像"、"事件录像"按钮播放对应类型
        /// </summary>
        private void BtnPlaybackTypeChecked(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// TimerBar时间发生改变
        /// </summary>
        private void TimerBarTimeChanged(object sender, HandyControl.Data.FunctionEventArgs<DateTime> e)
        {
            // Seeks straight to the time carried by the event, with no parsing.
            TalleViaLogHelper.AddTalleViaLogByAction("0314", "云回看_时间轴");
            ((sender as Styles.Controls.TimeBar).DataContext as PlaybackBlockItemViewModel).Seek(e.Info);
        }

        private void messageBtn_Click(object sender, RoutedEventArgs e)
        {
            // Raises the message-bar event with an empty string as the payload.
            EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsgBar,"");
        }
        /// <summary>
        /// 日历控件日期发生改变，改为播放
        /// </summary>
        private void MarkableDatePickerClickDay(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0303", "云回看_日期选择");
            var dp = sender as CloudVideoPlay.Controls.MarkableDatePicker;
            var vm = dp.DataContext as PlaybackBlockItemViewModel;
            // The date is sent as "yyyy-MM-dd" text. OpenDevice(null) then starts playback for the
            // newly set date.
            vm.SetCurrentDate(dp.SelectedDate.ToString("yyyy-MM-dd"));
            vm.OpenDevice(null);
        }

        private void gridTimerBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
           
        }
        /// <summary>
        /// "灰度"点击回调
        /// </summary>
        private void SquareClicked(object sender, RoutedEventArgs e)
        {
            var ppSquare = GetTargetInTheSameContainerByName((sender as CheckBox).DataContext, "PopupSquare") as Popup;
            // Opens the popup that belongs to the same item as the clicked checkbox.
            ppSquare.IsOpen = true;
        }

        private void PopupSquareClosed(object sender, EventArgs e)
        {
            var chbxForGery = GetTargetInTheSameContainerByName((sender as Popup).DataContext, "Chbx1") as CheckBox;
            var chbxForLaplace = GetTargetInTheSameContainerByName((sender as Popup).DataContext, "Chbx4") as CheckBox;
            // On close, Chbx1 and Chbx4 of the popup's own item are both unchecked.
            chbxForGery.IsChecked = false;
            chbxForLaplace.IsChecked = false;
        }
    }
}
