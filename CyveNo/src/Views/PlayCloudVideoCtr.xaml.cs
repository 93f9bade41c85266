/*
 * Code-behind for a playback view that relays user input and app-wide events between the XAML
 * elements and the shared PlayCloudVideoVM singleton. Listeners registered through EventMgr in the
 * constructor toggle the tool and time bars, reset the time bar, reset the record index and switch
 * the message buttons. Time bar, date picker, zoom slider and playback-source handlers push their
 * values into the view model or the time bar. A horizontal list of local recordings supports drag
 * scrolling, paging and previous/next buttons that restyle the visual buttons before asking the
 * view model to play a neighbouring index. Helpers search the visual tree and copy a WPF bitmap
 * into a System.Drawing bitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.CloudVideoPlay;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.Views
{
    /// <summary>
    /// 回放窗口
    /// </summary>
    public partial class PlayCloudVideoCtr : UserControl
    {
        public PlayCloudVideoVM VM
        {
            // Returns null when the DataContext has been replaced by anything other than a
            // PlayCloudVideoVM, so every VM access below depends on the constructor's assignment
            // staying in place.
            get { return this.DataContext as PlayCloudVideoVM; }
            set { this.DataContext = value; }
        }

        public PlayCloudVideoCtr()
        {
            this.InitializeComponent();
            // Binds to the shared singleton rather than a new instance, so all controls of this
            // type drive the same view model state.
            this.DataContext = PlayCloudVideoVM.Instance;
            // 加载控件后的初始化
            Loaded += PlayBackCtr_Loaded;
            // Each instance registers these five listeners once; the handlers touch UI elements,
            // so they marshal onto the UI thread themselves.
            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener("MaxOrNormal", HandleToMaxOrBack);
            EventMgr.AddListener("SetLocalRecordFirstBtn", LocalRecordSetFirstBtnSelect);
            EventMgr.AddListener(EventId.NotifySetMsgWindowsShowMsg, CallBackGetMsgPushWindowsVisiable);
            EventMgr.AddListener(EventId.NotifyMsgCountChange, CallBackMsgCountChange);
        }

        private void HandleToMulitLivingFullScreen(object obj)
        {
            // Convert.ToBoolean returns false for a null payload, so a null event is treated as
            // leaving full screen.
            var isFullScreen = Convert.ToBoolean(obj);
            // Dispatcher.Invoke runs the block synchronously on this control's UI thread, which
            // WPF requires before element properties can be changed.
            Dispatcher.Invoke(() =>
            {
                grToolsBar.Visibility = isFullScreen ? Visibility.Collapsed : Visibility.Visible;
                grTimeBar.Visibility = isFullScreen ? Visibility.Collapsed : Visibility.Visible;
                // Only on leaving full screen is the time bar pointed back at its current date and
                // flagged to load history; unlike HandleToMaxOrBack, no Update call follows.
                if (!isFullScreen)
                {
                    this.PAPT_TimeBar.SelectedTime = this.PAPT_TimeBar.TimeBarDate;
                    this.PAPT_TimeBar._isLoadHisSources = true;
                }
            });
        }
        private void HandleToMaxOrBack(object obj)
        {
            // Same reset as leaving full screen, followed by Update(false) so the bar redraws
            // after the window is maximised or restored.
            Dispatcher.Invoke(() =>
            {
                this.PAPT_TimeBar.SelectedTime = this.PAPT_TimeBar.TimeBarDate;
                this.PAPT_TimeBar._isLoadHisSources = true;
                this.PAPT_TimeBar.Update(false);
            });
        }
        private void PlayBackCtr_Loaded(object sender, RoutedEventArgs e)
        {
            // The width is pushed before Update(true) so the first layout uses the grid's measured
            // width; GridTimerBarSizeChanged keeps it in sync afterwards but does not call Update.
            this.PAPT_TimeBar.TimeBarWidth = this.gridTimerBar.ActualWidth;
            this.PAPT_TimeBar.Update(true);
        }

        // 云上回放的状态改变
        void CloudPlayerBlockItemVM_ItemPlayerStateTypeChanged(CloudPlayerBlockItemVM arg1, PlayerStateTypeEnum arg2)
        {
           
        }

        // Record水平滚动条
        private System.Windows.Controls.ScrollViewer scroll;
        double distance;
        double lastPointX;
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Caches the first ScrollViewer that raises a bubbled ScrollChanged event; later ones
            // are ignored, and ListBox_MouseMove scrolls this cached one.
            if (scroll == null)
            {
                scroll = e.OriginalSource as System.Windows.Controls.ScrollViewer;
            }
        }
        /// <summary>
        /// 记下鼠标最开始点于ListBox初始的位置，为了后面它可以前后移动
        /// </summary>
        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lastPointX = e.GetPosition(this).X;
        }
        /// <summary>
        /// 鼠标按下左键并按住后鼠标往哪里边移动了一个距离。distance就是移动的像素
        /// </summary>
        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Distance is positive when the pointer moves right, and the offset is reduced by
                // it so the content follows the pointer: last X 100, current X 130 gives distance
                // 30 and an offset of 200 becomes 170.
                distance = e.GetPosition(this).X - lastPointX;
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset - distance);
                // Storing the new X makes each move event apply only the change since the previous
                // event, not since the button went down.
                lastPointX = e.GetPosition(this).X;
            }
        }
        /// <summary>
        /// 进入查看
        /// </summary>
        private void border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Expects the clicked Grid's second child to be a Grid whose second child is the
                // RadioButton; any other layout throws a cast, null or index error that the catch
                // logs.
                var radio = ((sender as Grid).Children[1] as Grid).Children[1] as RadioButton;
                // Checking the radio raises its Checked event, which reaches btnPlay_Checked only
                // if it was not already checked.
                radio.IsChecked = true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("本地录像点击查看——出错" + ex.Message, LogType.Error);
            }
        }
        /// <summary>
        /// 录像列表确定按钮点击
        /// </summary>
        private void btnPlay_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var radioButton = sender as RadioButton;
                var recordVideoItem = radioButton.DataContext as RecordVideoItem;
                if (recordVideoItem != null)
                {
                    // The item's own index, not the list position of the button, selects the
                    // recording to play.
                    var idx = recordVideoItem.ItemIdx;
                    this.VM.LocalRecordPlayExcute(recordVideoItem.ItemIdx);
                    LogHelper.WriteLog($"本地录像点击查看——当前播放块索引{idx}", LogType.Debug);
                }
                else
                {
                    LogHelper.WriteLog($"本地录像点击查看——当前播放索引块为空或索引为空", LogType.Error);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("本地录像点击查看——出错" + ex.Message, LogType.Error);
            }
        }
        /// <summary>
        /// 录像列表 上一条
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // At index 0 there is no previous record, so nothing is restyled or played.
            if (this.VM.CurrentRecordIndex <= 0)
            {
                return;
            }
            // Buttons are collected from the visual tree, so their order must match the order of
            // the list items for the index arithmetic below.
            var buttons = RecordList.GetVisualChildCollection<Button>();
            if (buttons != null && buttons.Count > VM.CurrentRecordIndex)
            {
                //将前一个播放按钮改为重播样式
                var reButton = buttons[VM.CurrentRecordIndex - 1];
                reButton.Content = "重播";
                reButton.GetVisualParent<Border>().BorderThickness = new Thickness(2, 2, 2, 2);
                //将当前按钮属性修改为查看
                var currButton = buttons[VM.CurrentRecordIndex];
                currButton.Content = "查看";
                var border = currButton.GetVisualParent<Border>();
                border.BorderThickness = new Thickness(0, 0, 0, 0);
                border.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            // This call is made even when the restyle above was skipped because fewer buttons than
            // the index were found.
            this.VM.LocalRecordPrePlayExcute(this.VM.CurrentRecordIndex - 1);
        }
        /// <summary>
        /// 录像列表 下一条
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Accepts indexes from 0 to Count - 1; with 5 records, index 4 passes this check.
            if (this.VM.CurrentRecordIndex < 0 || this.VM.CurrentRecordIndex >= this.VM.RecordVideoItemList.Count)
            {
                return;
            }
            var buttons = RecordList.GetVisualChildCollection<Button>();
            // Restyling needs a button at index + 1; with index 1, button 2 becomes "重播", button 1
            // becomes "查看", and LocalRecordNextPlayExcute(2) follows.
            if (buttons != null && buttons.Count > VM.CurrentRecordIndex + 1)
            {
                //将下一个播放按钮改为重播样式
                var reButton = buttons[VM.CurrentRecordIndex + 1];
                reButton.Content = "重播";
                reButton.GetVisualParent<Border>().BorderThickness = new Thickness(2, 2, 2, 2);
                //将当前按钮属性修改为查看
                var currButton = buttons[VM.CurrentRecordIndex];
                currButton.Content = "查看";
                var border = currButton.GetVisualParent<Border>();
                border.BorderThickness = new Thickness(0, 0, 0, 0);
                border.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            // Runs whether or not the restyle took place.
            this.VM.LocalRecordNextPlayExcute(this.VM.CurrentRecordIndex + 1);
        }

        private void LocalRecordSetFirstBtnSelect(Object obj)
        {
            // The event payload is ignored; the index is simply reset to the first record.
            this.VM.CurrentRecordIndex = 0;
        }

        // 改变日期
        public void DatePickerSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var datePicker = sender as DatePicker;
                if (datePicker.SelectedDate == null)
                {
                    return;
                }

                // The date is passed as text in year-month-day form with hyphens; a null selection
                // returns earlier and does nothing.
                this.VM.SetDate(Convert.ToDateTime(datePicker.SelectedDate).ToString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Info);
            }
        }

        // 消息设置
        private void BtnMessageSettingClicked(object sender, RoutedEventArgs e)
        {
            var window = new AlertMessageSettingWindow();
            // ShowDialog blocks this handler until the settings window is closed.
            window.ShowDialog();
        }

        private void GridTimerBarSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.PAPT_TimeBar.TimeBarWidth = (sender as Grid).ActualWidth;
        }

        // 改变滚动条
        private void SliderPlaybackRateValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                var slider = sender as Slider;
                // The slider value is truncated to an int, so 2.7 zooms as step 2 and shows the
                // 10-minute label.
                this.PAPT_TimeBar.ChangeSqe((int)slider.Value);
                var toolTipStr = "";
                switch ((int)slider.Value)
                {
                    case 0:
                        toolTipStr = "间隔1小时";
                        break;
                    case 1:
                        toolTipStr = "间隔30分钟";
                        break;
                    case 2:
                        toolTipStr = "间隔10分钟";
                        break;
                    case 3:
                        toolTipStr = "间隔5分钟";
                        break;
                    case 4:
                        toolTipStr = "间隔1分钟";
                        break;
                    // Values outside 0 to 4 leave the tooltip empty while ChangeSqe still receives
                    // the value.
                    default:
                        break;
                }
                this.toolTipsRate.Content = toolTipStr;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Info);
            }
        }

        // 重置UI
        public void ResetUI()
        {
        }

        /// <summary>
        /// Depth-first search: each child is tested and then searched into before its next sibling,
        /// so a match deep in an earlier branch wins over a direct child further along; returns
        /// null when nothing matches.
        /// </summary>
        public static Ci FindVisualChild<Ci>(DependencyObject o) where Ci : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(o, i);

                if (child != null && child is Ci)
                {
                    return (Ci)child;
                }
                else
                {
                    Ci childOfChild = FindVisualChild<Ci>(child);
                    if (childOfChild != null)
                        return childOfChild;

                }
            }
            return null;
        }

        // 左右移动滚动条
        private void ButtonPrevRecordClicked(object sender, RoutedEventArgs e)
        {
            // Pages the first ScrollViewer found inside RecordList; a null result would throw
            // here.
            FindVisualChild<ScrollViewer>(this.RecordList).PageLeft();
        }
        private void ButtonNextRecordClicked(object sender, RoutedEventArgs e)
        {
            FindVisualChild<ScrollViewer>(this.RecordList).PageRight();
        }

        //快捷进入sd卡点击
        private void BtnSDCardClicked(object sender, RoutedEventArgs e)
        {
            // The callback travels with the event; a window opens only if a GetCurrentCamera
            // listener invokes it with a non-null camera, using that camera's _id.
            Action<CameraItemVM> showSdCardInfo = (cameraItemVM) =>
            {
                if (cameraItemVM != null)
                {
                    SDCardInfoWindow win = new SDCardInfoWindow(cameraItemVM._id);
                    win.ShowDialog();
                }
            };
            EventMgr.TriggerEvent(EventId.GetCurrentCamera, showSdCardInfo);
        }
        /// <summary>
        /// 回访时间轴双击刷新到当前时间
        /// </summary>
        private void PAPT_TimeBar_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // DateTime.Parse uses the current culture and throws on text it cannot read; no catch
            // surrounds it here.
            this.PAPT_TimeBar.SelectedTime = DateTime.Parse(this.PAPT_TimeBar._textBlockMoveDate);
            this.VM.DragTimeLineEvent();
        }
        //回放时间类型切换
        private void BtnPlaybackTypeChecked(object sender, RoutedEventArgs e)
        {
            // One handler serves three buttons by comparing the sender's reference; any other
            // sender leaves fileSource as it was.
            if (sender == btnCloudPlayback)
            {
                this.VM.fileSource = PlayType.Cloud;
            }
            else if (sender == btnSDPlayback)
            {
                this.VM.fileSource = PlayType.SDCard;
            }
            else if (sender == btnGBPlayback)
            {
                this.VM.fileSource = PlayType.Local;
            }
        }

        private void TimerBarTimeChanged(object sender, HandyControl.Data.FunctionEventArgs<DateTime> e)
        {
            // Same view model call as the double-click, here raised by the time bar's own
            // time-changed event.
            this.VM.DragTimeLineEvent();
        }

        #region 消息按钮相关
        private void messageGifBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each message-button block shows exactly one of the three buttons; this one leaves
            // only messageHaveBtn visible.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展开消息栏", () =>
            {
                this.messageBtn.Visibility = Visibility.Collapsed;
                this.messageGifBtn.Visibility = Visibility.Collapsed;
                this.messageHaveBtn.Visibility = Visibility.Visible;
            }, System.Windows.Threading.DispatcherPriority.Background);
            EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsgBar, "");
        }

        private void messageBtn_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsgBar, "");
        }

        private void gifMedia_MediaEnded(object sender, RoutedEventArgs e)
        {
            var media = sender as System.Windows.Controls.MediaElement;
            var time = TimeSpan.FromMilliseconds(1);
            // Moves the media position 1 ms past the point where playback ended, each time
            // MediaEnded is raised.
            media.Position = media.Position.Add(time);
        }

        private void CallBackGetMsgPushWindowsVisiable(object obj)
        {

            // First shows only the GIF button; the second call is given 3000 and its block then
            // leaves only messageHaveBtn visible.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", () =>
            {
                this.messageBtn.Visibility = Visibility.Collapsed;
                this.messageHaveBtn.Visibility = Visibility.Collapsed;
                this.messageGifBtn.Visibility = Visibility.Visible;
            }, System.Windows.Threading.DispatcherPriority.Background);

            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("新增消息", () =>
            {
                this.messageBtn.Visibility = Visibility.Collapsed;
                this.messageHaveBtn.Visibility = Visibility.Visible;
                this.messageGifBtn.Visibility = Visibility.Collapsed;
            }, 3000);

        }

        /// <summary>
        ///  BitmapImage 转换 Bitmap 方法
        /// </summary>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            // The cast throws InvalidCastException for an ImageSource that is not a BitmapSource.
            BitmapSource bitmapSource = (BitmapSource)imageSource;

            // The caller receives a new System.Drawing.Bitmap and owns its disposal.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(
            new System.Drawing.Rectangle(System.Drawing.Point.Empty, bmp.Size),
            System.Drawing.Imaging.ImageLockMode.WriteOnly,
            System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole image, and Height times Stride is the size of the
            // locked buffer; CopyPixels does no format conversion, so bytes land as the source
            // stores them.
            bitmapSource.CopyPixels(Int32Rect.Empty,
            data.Scan0,
            data.Height * data.Stride,
            data.Stride);
            // Unlocking writes the copied pixels back into the bitmap and must happen before it is
            // used or returned.
            bmp.UnlockBits(data);
            return bmp;
        }

        private void CallBackMsgCountChange(object obj)
        {
            // Convert.ToInt32 returns 0 for a null payload, so a null event shows the plain
            // message button.
            var count = Convert.ToInt32(obj);

            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", () =>
            {
                // Only exactly 0 selects the plain button; any other count, negative ones
                // included, shows messageHaveBtn.
                if (count == 0)
                {
                    this.messageBtn.Visibility = Visibility.Visible;
                    this.messageGifBtn.Visibility = Visibility.Collapsed;
                    this.messageHaveBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.messageBtn.Visibility = Visibility.Collapsed;
                    this.messageGifBtn.Visibility = Visibility.Collapsed;
                    this.messageHaveBtn.Visibility = Visibility.Visible;

                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }
        #endregion
    }
}
