/*
 * Holds an editable date and time as separate display strings for a WPF picker and turns
 * selections into a combined value. The ListBox and DatePicker handlers copy the user's choice
 * into the date or time-part strings. Each property setter raises a change notification. A changed
 * date is combined with the current time string and published through EventMgr as
 * NotifyCloudDateTimeChanged. The hour, minute and second option lists come from collections on
 * NetDataCommon rather than from this instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    public class DateTimePickerVm : ViewModelBase
    {
        /// <summary>
        /// Reading joins the date string and the time string and parses them; assigning splits the
        /// value back into the date, the full time and the separate hour, minute and second
        /// strings.
        /// </summary>
        public DateTime DTime
        {
            get
            {
                return DateTime.Parse(_EndDate + " " + EndLongTime);
            }
            set
            {
                // Each assignment raises its own change notification, so a bound view refreshes
                // all five displays.
                EndDate = value.ToString("yyyy年MM月dd日");
                EndLongTime = value.ToString("HH:mm:ss");
                EndLongTimeForHour = value.ToString("HH");
                EndLongTimeForMinute = value.ToString("mm");
                EndLongTimeForSecond = value.ToString("ss");
            }
        }

        #region Field

        /// <summary>
        /// Starts on today's date at 23:59:59, and the three part strings match that time.
        /// </summary>
        private string _EndDate = DateTime.Now.ToString("yyyy年MM月dd日");
        private string _EndLongTime = "23:59:59";
        private string _EndLongTimeForHour = "23";
        private string _EndLongTimeForMinute = "59";
        private string _EndLongTimeForSecond = "59";
        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel> { };
        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel> { };
        private ObservableCollection<ChooseDateTimeModel> _secondlist = new ObservableCollection<ChooseDateTimeModel> { };

        #endregion Field

        #region 构造

        public DateTimePickerVm()
        {
        }

        /// <summary>
        /// 设置时间、分钟、秒列表
        /// </summary>
        private void SetChooseDateTime()
        {
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel cdtm = new ChooseDateTimeModel();
                // Pads single-digit values with a leading zero, so 7 becomes "07" while 12 stays
                // "12".
                if (i.ToString().Length < 2)
                {
                    cdtm.TimeName = "0" + i;
                }
                else
                {
                    cdtm.TimeName = i.ToString();
                }
                HourList.Add(cdtm);
            }
            // MinuteList and SecondList return the same NetDataCommon collection, so the later
            // seconds loop clears it again and refills it with the same 60 entries.
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel cdtm = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    cdtm.TimeName = "0" + i;
                }
                else
                {
                    cdtm.TimeName = i.ToString();
                }
                MinuteList.Add(cdtm);
            }
            SecondList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel cdtm = new ChooseDateTimeModel();
                if (i.ToString().Length < 2)
                {
                    cdtm.TimeName = "0" + i;
                }
                else
                {
                    cdtm.TimeName = i.ToString();
                }
                SecondList.Add(cdtm);
            }
        }

        /// <summary>
        /// Expects a ListBox named endHour, endMinute or endSecond whose items are
        /// ChooseDateTimeModel instances.
        /// </summary>
        public void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            // Skips the update when the selection is cleared, so the last chosen part is kept.
            if (lb.SelectedItem == null)
                return;
            // Any other control name changes no part, but EndLongTime is still rebuilt from the
            // current parts.
            switch (lb.Name)
            {
                case "endHour":
                    EndLongTimeForHour = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;

                case "endMinute":
                    EndLongTimeForMinute = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;

                case "endSecond":
                    EndLongTimeForSecond = (lb.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
            }

            // Rebuilds the full time from the three parts, for example "08", "05" and "09" give
            // "08:05:09".
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute + ":" + EndLongTimeForSecond;
            DateTime.Parse(EndDate + " " + EndLongTime);
        }

        /// 日历选择器Date选择事件
        public void DatePicker_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Assumes the sender is a DatePicker.
            if (sender != null)
            {
                DatePicker dp = sender as DatePicker;
                // A cleared picker leaves EndDate and the time unchanged and raises no event.
                if (!dp.SelectedDate.HasValue)
                {
                    return;
                }
                // Compares in the same display format as EndDate, so picking the date that is
                // already shown raises no event.
                if (Convert.ToDateTime(dp.SelectedDate).ToString("yyyy年MM月dd日") == EndDate)
                {
                    return;
                }

                DateTime dt = Convert.ToDateTime(dp.SelectedDate);
                EndDate = dt.ToString("yyyy年MM月dd日");
                // Builds the combined value from a dash-separated date rather than the display
                // format, joined with the currently selected time.
                DateTime reqDateTime = DateTime.Parse(dt.ToString("yyyy-MM-dd") + " " + EndLongTime);

                // Publishes the combined date and time to subscribers of
                // NotifyCloudDateTimeChanged. A time change made in the ListBox handler is not
                // published by itself; it is only sent with the next date change.
                DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyCloudDateTimeChanged, reqDateTime, false);
            }
        }
        #endregion 构造

        #region Public-Prpperty

        #region TreeViewItem显示内容

        /// <summary>
        /// 选择日期
        /// </summary>
        public string EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                _EndDate = value;
                // Notifies through a lambda naming the property, so bindings on EndDate update.
                this.OnPropertyChanged(() => EndDate);
            }
        }

        /// <summary>
        /// 选择时间
        /// </summary>
        public string EndLongTime
        {
            get
            {
                return _EndLongTime;
            }
            set
            {
                _EndLongTime = value;
                this.OnPropertyChanged(() => EndLongTime);
            }
        }

        /// <summary>
        /// 选择时间的小时
        /// </summary>
        public string EndLongTimeForHour
        {
            get
            {
                return _EndLongTimeForHour;
            }
            set
            {
                _EndLongTimeForHour = value;
                this.OnPropertyChanged(() => EndLongTimeForHour);
            }
        }

        /// <summary>
        /// 选择时间的分钟
        /// </summary>
        public string EndLongTimeForMinute
        {
            get
            {
                return _EndLongTimeForMinute;
            }
            set
            {
                _EndLongTimeForMinute = value;
                this.OnPropertyChanged(() => EndLongTimeForMinute);
            }
        }

        /// <summary>
        /// 选择时间的秒
        /// </summary>
        public string EndLongTimeForSecond
        {
            get
            {
                return _EndLongTimeForSecond;
            }
            set
            {
                _EndLongTimeForSecond = value;
                this.OnPropertyChanged(() => EndLongTimeForSecond);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get
            {
                // The getter returns the shared NetDataCommon collection, so whatever fills or
                // clears it is seen by every instance bound to it.
                return NetDataCommon.Hourlist;
            }
            set
            {
                _hourlist = value;
                this.OnPropertyChanged(() => HourList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get
            {
                // Returns the same shared collection as SecondList.
                return NetDataCommon.MinutesSecondslist;
            }
            set
            {
                _minutelist = value;
                this.OnPropertyChanged(() => MinuteList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> SecondList
        {
            get
            {
                // Returns the same collection as MinuteList, so both lists always show the same
                // items.
                return NetDataCommon.MinutesSecondslist;
            }
            set
            {
                _secondlist = value;
                this.OnPropertyChanged(() => SecondList);
            }
        }
        #endregion TreeViewItem显示内容

        #endregion Public-Prpperty
    }

    /// <summary>
    /// One selectable entry in the hour, minute or second lists; TimeName holds the zero-padded
    /// text that the ListBox handler copies into the time parts.
    /// </summary>
    public class ChooseDateTimeModel : ViewModelBase
    {
        #region Field

        private string _id;
        private string _name;

        #endregion Field

        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                this.OnPropertyChanged(() => ID);
            }
        }

        /// <summary>
        /// 显示的时间
        /// </summary>
        public string TimeName
        {
            get
            {
                return _name;
            }
            set
            {
                // Notifies on change so a bound list item redraws its text.
                _name = value;
                this.OnPropertyChanged(() => TimeName);
            }
        }
    }
}
