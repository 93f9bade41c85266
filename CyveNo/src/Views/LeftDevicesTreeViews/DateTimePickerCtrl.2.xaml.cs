/*
 * Provides a date and time picker. The control hosts a day selector plus an hour/minute/second
 * popup, and its `DataContext` is a `DateTimePickerVm`. The view model keeps the chosen moment as
 * formatted strings: a date in "yyyy年MM月dd日" form, an "HH:mm:ss" time, and separate hour, minute
 * and second parts. `DTime` converts between these strings and a `DateTime`. List selections
 * rebuild the time string from its parts. A changed day raises `NotifyCloudDateTimeChanged`
 * carrying the combined date and time, and writes a log entry. `ChooseDateTimeModel` is the
 * two-digit entry shown in each hour, minute and second list.
 */
using DrareTra.Actions;
using CyveNo.Event;
using CyveNo.ViewModels;
using CALVOTEC.Views.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;
using DrareTra.Event;
using DrareTra.Helpers;
using System.Linq.Expressions;
using CyveNo.Function;
using DrareTra;
using DrareTra.UserInfors;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// DateTimePickerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DateTimePickerCtrl : UserControl
    {
        /// <summary>
        /// Changes to `Title` go through `DevicePropertyChangedCallback`, which copies the value
        /// into the `tTitle` text block.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(DateTimePickerCtrl), new PropertyMetadata(DevicePropertyChangedCallback));

        /// <summary>
        /// 设备名称
        /// </summary>
        [Description("获取或设置设备名称")]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// A null new value is shown as an empty title. Any other value is shown through its
        /// `ToString`.
        /// </summary>
        private static void DevicePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && d is DateTimePickerCtrl)
            {
                (d as DateTimePickerCtrl).tTitle.Text = (e.NewValue != null ? e.NewValue.ToString() : "");
            }
        }

        public DateTimePickerVm Vm
        {
            get
            {
                return this.DataContext as DateTimePickerVm;
            }
            set
            {
                this.DataContext = value;
            }
        }


        public DateTimePickerCtrl()
        {
            InitializeComponent();
            // Every control instance gets its own view model, which starts at today's date and
            // 23:59:59.
            this.Vm = new DateTimePickerVm();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The popup is closed and then reopened, so a click re-opens it even when `IsOpen` is
            // already true.
            endTime_Popup.IsOpen = false;
            endTime_Popup.IsOpen = true;
        }

        private void endTime_Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            endTime_Popup.IsOpen = false;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // The pointer position is measured relative to `grEndTime`. Leaving left of 0 or right
            // of 85 closes the popup. Leaving anywhere below the top edge also closes it. For
            // example, (40, 20) closes it, while (40, -5) leaves through the top inside the band
            // and keeps it open.
            var p = e.GetPosition(grEndTime);
            Console.WriteLine(p.X.ToString() + "+" + p.Y.ToString());
            if (p.X < 0 || p.X > 85)
            {
                endTime_Popup.IsOpen = false;
            }
            if (p.Y > 0)
            {
                endTime_Popup.IsOpen = false;
            }
        }
    }

    /// <summary>
    ///DateTimePicker 视图模型
    /// </summary>
    public class DateTimePickerVm : CyveNo.ViewModels.ViewModelBase
    {
        /// <summary>
        /// The getter joins `EndDate` and `EndLongTime` and parses the result. The setter splits a
        /// value into every string form. For example, 08:05:30 gives `EndLongTime` "08:05:30" and
        /// the parts "08", "05" and "30".
        /// </summary>
        public DateTime DTime
        {
            get
            {
                return DateTime.Parse(this.EndDate + " " + this.EndLongTime);
            }
            set
            {
                this.EndDate = value.ToString("yyyy年MM月dd日");
                this.EndLongTime = value.ToString("HH:mm:ss");
                this.EndLongTimeForHour = value.ToString("HH");
                this.EndLongTimeForMinute = value.ToString("mm");
                this.EndLongTimeForSecond = value.ToString("ss");
            }
        }

        /// <summary>
        /// By default the picker starts at today's date and the last second of the day.
        /// </summary>
        private string _EndDate = DateTime.Now.ToString("yyyy年MM月dd日");
        private string _EndLongTime = "23:59:59";
        private string _EndLongTimeForHour = "23";
        private string _EndLongTimeForMinute = "59";
        private string _EndLongTimeForSecond = "59";
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel>();

        public DateTimePickerVm()
        {
        }


        /// <summary>
        /// Fills the three lists with zero-padded two-digit names. Values 0 to 9 get a leading "0",
        /// so 7 becomes "07" and 12 stays "12". That gives 24 hour entries and 60 each for minutes
        /// and seconds.
        /// </summary>
        private void SetChooseDateTime()
        {
            //加载小时
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel item = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    item.TimeName = "0" + i.ToString();
                }
                else
                {
                    item.TimeName = i.ToString();
                }
                HourList.Add(item);
            }

            //加载分钟
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel item = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    item.TimeName = "0" + i.ToString();
                }
                else
                {
                    item.TimeName = i.ToString();
                }
                MinuteList.Add(item);
            }

            //加载秒
            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel item = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    item.TimeName = "0" + i.ToString();
                }
                else
                {
                    item.TimeName = i.ToString();
                }
                SecondList.Add(item);
            }

        }

        /// <summary>
        /// The sending list box is identified by its `Name`: "endHour", "endMinute" or "endSecond".
        /// Only that part is updated, and then `EndLongTime` is rebuilt from all three parts. For
        /// example, picking "08" with minute "59" and second "59" gives "08:59:59".
        /// </summary>
        public void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ListBox ListBoxItem = sender as ListBox;
            if (ListBoxItem.SelectedItem == null)
                return;
            switch (ListBoxItem.Name)
            {
                case "endHour":
                    this.EndLongTimeForHour = (ListBoxItem.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    this.EndLongTimeForMinute = (ListBoxItem.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endSecond":
                    this.EndLongTimeForSecond = (ListBoxItem.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                default:
                    break;
            }
            this.EndLongTime = this.EndLongTimeForHour + ":" + this.EndLongTimeForMinute + ":" + this.EndLongTimeForSecond;

            DateTime dt = DateTime.Parse(this.EndDate + " " + this.EndLongTime);
        }

        /// <summary>
        /// Picking the day already held returns early, so re-selecting the same date neither raises
        /// the event nor writes a log entry.
        /// </summary>
        public void DatePicker_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                var toDateTime = sender as System.Windows.Controls.DatePicker;

                if (!toDateTime.SelectedDate.HasValue)
                    return;

                if (Convert.ToDateTime(toDateTime.SelectedDate).ToString("yyyy年MM月dd日") == this.EndDate)
                {
                    return;
                }

                var dateTime = Convert.ToDateTime(toDateTime.SelectedDate);
                this.EndDate = dateTime.ToString("yyyy年MM月dd日");
                // The new day is combined with the time currently held, which is 23:59:59 unless
                // changed. The result is the `DateTime` sent with `NotifyCloudDateTimeChanged`.
                DateTime dt = DateTime.Parse(dateTime.ToString("yyyy-MM-dd") + " " + this.EndLongTime);
                EventMgr.TriggerEvent(EventId.NotifyCloudDateTimeChanged, dt);
                TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_datechoose", "", null);
            }
        }

        public string EndDate
        {
            get
            {
                return this._EndDate;
            }
            set
            {
                this._EndDate = value;
                OnPropertyChanged<string>(() => this.EndDate);
            }
        }

        public string EndLongTime
        {
            get
            {
                return this._EndLongTime;
            }
            set
            {
                this._EndLongTime = value;
                OnPropertyChanged<string>(() => this.EndLongTime);
            }
        }

        public string EndLongTimeForHour
        {
            get
            {
                return this._EndLongTimeForHour;
            }
            set
            {
                this._EndLongTimeForHour = value;
                OnPropertyChanged<string>(() => this.EndLongTimeForHour);
            }
        }

        public string EndLongTimeForMinute
        {
            get
            {
                return this._EndLongTimeForMinute;
            }
            set
            {
                this._EndLongTimeForMinute = value;
                OnPropertyChanged<string>(() => this.EndLongTimeForMinute);
            }
        }

        public string EndLongTimeForSecond
        {
            get
            {
                return this._EndLongTimeForSecond;
            }
            set
            {
                this._EndLongTimeForSecond = value;
                OnPropertyChanged<string>(() => this.EndLongTimeForSecond);
            }
        }

        /// <summary>
        /// The getter returns the shared `NetDataCommon.Hourlist`, not `_hourlist`. The setter only
        /// stores into the field and raises the change notification.
        /// </summary>
        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get
            {
                return NetDataCommon.Hourlist;
            }
            set
            {
                this._hourlist = value;
                OnPropertyChanged<ObservableCollection<ChooseDateTimeModel>>(() => this.HourList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> MinuteList {
            get
            {
                // Minutes and seconds both bind to the same shared
                // `NetDataCommon.MinutesSecondslist` collection.
                return NetDataCommon.MinutesSecondslist;
            }
            set
            {
                this._minutelist = value;
                OnPropertyChanged<ObservableCollection<ChooseDateTimeModel>>(() => this.MinuteList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> SecondList {
            get
            {
                return NetDataCommon.MinutesSecondslist;
            }
            set
            {
                this._secondlist = value;
                OnPropertyChanged<ObservableCollection<ChooseDateTimeModel>>(() => this.SecondList);
            }
        }
    }

    /// <summary>
    /// 时分秒实体
    /// </summary>
    public class ChooseDateTimeModel : CyveNo.ViewModels.ViewModelBase
    {
        private string _id;
        private string _name;
        /// <summary>
        /// 时分秒ID
        /// </summary>
        public string ID
        {
            get { return _id; }
            set
            {
                this._id = value;
                OnPropertyChanged<string>(() => this.ID);
            }
        }

        /// <summary>
        /// 时分秒名称
        /// </summary>
        public string TimeName
        {
            // Holds the two-digit text shown in the lists. The same text is copied into
            // `EndLongTimeForHour`, `EndLongTimeForMinute` or `EndLongTimeForSecond` when the
            // entry is selected.
            get { return _name; }
            set
            {
                this._name = value;
                OnPropertyChanged<string>(() => this.TimeName);
            }
        }

    }
}
