/*
 * Date-and-time picker whose code-behind only forwards user events and sizing to a view model. The
 * control creates its own MsgDateTimePickerVm as DataContext. Its date picker and its endHour,
 * endMinute and endSecond list boxes pass their selection events to that model, which keeps the
 * date and the three time parts as strings. The three dependency properties copy their new values
 * onto the DateBorder and TimeBorder elements. DTime joins the strings into a DateTime when read
 * and splits a DateTime back into them when written.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.ViewModels;
using CALVOTEC.Views.Controls;
using System.Collections.ObjectModel;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgDateTimePickerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgDateTimePickerCtrl : UserControl
    {
        #region 属性

        //Control HEIGHT Property
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("CurrentHeight", typeof(Double), typeof(MsgDateTimePickerCtrl),
            new PropertyMetadata(new PropertyChangedCallback(HeightPropertyChangedCallback)));

        /// <summary>
        /// Wrapper for HeightProperty, which is registered under the name CurrentHeight, so XAML
        /// and bindings must use CurrentHeight; setting it resizes both borders through
        /// HeightPropertyChangedCallback.
        /// </summary>
        public double CurrentHeight
        {
            get { return (double)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }

        //Control WIDTH Property
        public static readonly DependencyProperty DateWidthProperty =
            DependencyProperty.Register("DateWidth", typeof(Double), typeof(MsgDateTimePickerCtrl),
            new PropertyMetadata(new PropertyChangedCallback(DateWidthPropertyChangedCallback)));

        /// <summary>
        /// Sizes only the date part, while TimeWidth sizes the time part, so the two halves can
        /// have different widths.
        /// </summary>
        public double DateWidth
        {
            get { return (double)this.GetValue(DateWidthProperty); }
            set { this.SetValue(DateWidthProperty, value); }
        }

        //Control WIDTH Property
        public static readonly DependencyProperty TimeWidthProperty =
            DependencyProperty.Register("TimeWidth", typeof(Double), typeof(MsgDateTimePickerCtrl),
            new PropertyMetadata(new PropertyChangedCallback(TimeWidthPropertyChangedCallback)));

        public double TimeWidth
        {
            get { return (double)this.GetValue(TimeWidthProperty); }
            set { this.SetValue(TimeWidthProperty, value); }
        }

        /// <summary>
        /// Reads the view model back from DataContext; the as-cast yields null if DataContext is
        /// replaced by an object of another type.
        /// </summary>
        public MsgDateTimePickerVm Vm
        {
            get { return this.DataContext as MsgDateTimePickerVm; }
            set { this.DataContext = value; }
        }

        #endregion

        public MsgDateTimePickerCtrl()
        {
            InitializeComponent();

            // Set after InitializeComponent so the named elements exist; a locally set DataContext
            // stops this control inheriting its parent's DataContext, so its bindings resolve
            // against this view model.
            Vm = new MsgDateTimePickerVm();
        }

        /// <summary>
        /// Static callback shared by every instance, so d identifies which control changed and the
        /// type check guards the cast; it writes the same value to both borders, e.g. CurrentHeight
        /// 30 makes DateBorder and TimeBorder each 30 high.
        /// </summary>
        private static void HeightPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((d != null) && (d is MsgDateTimePickerCtrl))
            {
                MsgDateTimePickerCtrl picker = d as MsgDateTimePickerCtrl ;

                picker.DateBorder.Height = Convert.ToDouble(e.NewValue);
                picker.TimeBorder.Height = Convert.ToDouble(e.NewValue);
            }
        }

        /// <summary>
        /// Sizes only DateBorder; TimeBorder keeps its own width.
        /// </summary>
        private static void DateWidthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((d != null) && (d is MsgDateTimePickerCtrl))
            {
                MsgDateTimePickerCtrl picker = d as MsgDateTimePickerCtrl;
                picker.DateBorder.Width = Convert.ToDouble(e.NewValue);
            }
        }

        /// <summary>
        /// Same pattern as DateWidthPropertyChangedCallback, applied to TimeBorder.
        /// </summary>
        private static void TimeWidthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((d != null) && (d is MsgDateTimePickerCtrl))
            {
                MsgDateTimePickerCtrl picker = d as MsgDateTimePickerCtrl;
                picker.TimeBorder.Width = Convert.ToDouble(e.NewValue);
            }
        }

        /// <summary>
        /// 打开时间选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeButtonClick(object sender, RoutedEventArgs e)
        {
            // Opening the popup shows the hour, minute and second lists.
            this.endTime_Popup.IsOpen = true;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards the event unchanged; the view model tells the three list boxes apart by
            // their Name, so the XAML names endHour, endMinute and endSecond must stay as they
            // are.
            Vm.ListBox_SelectionChanged(sender, e);
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards the date change; the view model ignores a cleared date or one equal to the
            // current EndDate.
            Vm.DatePicker_SelectedDateChanged(sender, e);
        }
    }

    /// <summary>
    /// Holds the end date as yyyy-MM-dd text and the end time as HH:mm:ss text plus its three
    /// parts, all as bindable strings.
    /// </summary>
    public class MsgDateTimePickerVm : ViewModelBase
    {
        /// <summary>
        /// 参数 格式
        /// </summary>
        public string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// 结束日期
        /// </summary>
        private string _EndDate = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// 完整参数格式如：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public DateTime DTime
        {
            // Concatenates the two strings and parses the result; with the initial values this
            // gives 23:59:59 on the day the view model was created, and Parse throws
            // FormatException if the strings do not form a valid date and time.
            get { return DateTime.Parse(EndDate + " " + EndLongTime); }
            set
            {
                // Writes all five strings so the split parts agree with EndLongTime, e.g. a value
                // at 08:05:09 sets hour 08, minute 05 and second 09; the date uses DateFormat
                // while the time pattern is fixed.
                this.EndDate = value.ToString(DateFormat);
                this.EndLongTime= value.ToString("HH:mm:ss");
                this.EndLongTimeForHour = value.ToString("HH");
                this.EndLongTimeForMinute = value.ToString("mm");
                this.EndLongTimeForSecond = value.ToString("ss");
            }
        }

        /// <summary>
        /// 结束日期 HH:mm:ss
        /// </summary>
        private string _EndLongTime = "23:59:59";

        /// <summary>
        /// 结束日期 HH
        /// </summary>
        private string _EndLongTimeForHour = "23";

        /// <summary>
        /// 结束日期  mm
        /// </summary>
        private string _EndLongTimeForMinute = "59";

        /// <summary>
        /// 结束日期 ss
        /// </summary>
        private string _EndLongTimeForSecond = "59";

        /// <summary>
        ///  时间- 小时
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();

        /// <summary>
        /// 时间- 分
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();

        /// <summary>
        ///  时间- 秒
        /// </summary>
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();

        /// <summary>
        /// All state comes from field initializers: the current date at construction and the time
        /// 23:59:59.
        /// </summary>
        public MsgDateTimePickerVm()
        {

        }

        #region 事件

        /// <summary>
        /// 时间选择 - 自动相应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // A selection cleared to null leaves every time string as it is.
            if (listBox.SelectedItem == null)
                return;

            // The list box's XAML Name picks which part to update; any other name falls to default
            // and only the rebuild below runs.
            switch (listBox.Name)
            {
                case "endHour":
                    // Copies the chosen item's TimeName text unchanged, with no padding or
                    // validation, so that text ends up directly in EndLongTime and in DTime's
                    // parse.
                    this.EndLongTimeForHour = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    this.EndLongTimeForMinute = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    this.EndLongTimeForSecond = (listBox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                default:
                    break;
            }

            // Rebuilt after every selection so EndLongTime reflects the three parts, e.g. hour 08
            // with minute and second still 59 gives 08:59:59.
            this.EndLongTime = this.EndLongTimeForHour + ":" + this.EndLongTimeForMinute + ":" + this.EndLongTimeForSecond;
        }

        /// <summary>
        /// 日期改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                DatePicker item = sender as DatePicker;
                if (!item.SelectedDate.HasValue)  // 判断是否有有效值，无则返回
                { return; }


                // Compares formatted text, so picking the same day again does not reassign EndDate
                // or raise a notification.
                if ((Convert.ToDateTime(item.SelectedDate)).ToString(DateFormat) == this.EndDate)  // 前后相同
                { return; }

                DateTime selectedDate = Convert.ToDateTime(item.SelectedDate);

                // Stores only the day; the time parts stay as chosen in the lists.
                this.EndDate = selectedDate.ToString(DateFormat);
            }
        }

        #endregion

        #region 普通属性

        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate
        {
            get { return _EndDate; }
            // Assigns and notifies even when the value equals the old one; only the date handler's
            // equality check avoids repeat notifications.
            set
            {
                _EndDate = value;
                OnPropertyChanged(() => EndDate);
            }
        }

        /// <summary>
        /// 结束日期 HH:mm:ss
        /// </summary>
        public string EndLongTime
        {
            get { return _EndLongTime; }
            // Set both by DTime and by the list handler; assigning it directly does not update the
            // hour, minute and second parts.
            set
            {
                _EndLongTime = value;
                OnPropertyChanged(() => EndLongTime);
            }
        }

        /// <summary>
        /// 结束日期 HH
        /// </summary>
        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            // Changing this part alone does not rebuild EndLongTime; only ListBox_SelectionChanged
            // does that.
            set
            {
                _EndLongTimeForHour = value;
                OnPropertyChanged(() => EndLongTimeForHour);
            }
        }

        /// <summary>
        /// 结束日期  mm
        /// </summary>
        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                _EndLongTimeForMinute = value;
                OnPropertyChanged(() => EndLongTimeForMinute);
            }
        }

        /// <summary>
        /// 结束日期 ss
        /// </summary>
        public string EndLongTimeForSecond
        {
            get { return _EndLongTimeForSecond; }
            set
            {
                _EndLongTimeForSecond = value;
                OnPropertyChanged(() => EndLongTimeForSecond);
            }
        }

        /// <summary>
        ///  小时列表
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            // Returns the NetDataCommon.Hourlist collection rather than _hourlist, so every picker
            // binds to the same hour items.
            get { return NetDataCommon.Hourlist; }
            set
            {
                _hourlist = value;
                OnPropertyChanged(() => HourList);
            }
        }

        /// <summary>
        /// 分钟列表
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            // Minutes and seconds both read NetDataCommon.MinutesSecondslist, so the two lists
            // show the same collection.
            get { return NetDataCommon.MinutesSecondslist; }
            set
            {
                _minutelist = value;
                OnPropertyChanged(() => MinuteList);
            }
        }

        /// <summary>
        ///  秒数列表
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            // Same shared collection as MinuteList.
            get { return NetDataCommon.MinutesSecondslist; }
            set
            {
                _secondlist = value;
                OnPropertyChanged(() => SecondList);
            }
        }

        #endregion
    }
}
