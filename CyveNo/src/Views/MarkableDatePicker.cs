/*
 * Wraps a single-date WPF Calendar as the control's content. Each time a day is picked, the
 * calendar's selection is copied into the SelectedDate dependency property. Then the bubbling
 * ClickDay routed event is raised, so handlers on ancestor elements can react to the click.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.CloudVideoPlay.Controls
{
    /// <summary>
    /// 可标记的日历控件：点击某一天时设置 SelectedDate 并引发 ClickDay。
    /// </summary>
    public class MarkableDatePicker : UserControl
    {
        public static readonly RoutedEvent ClickDayEvent = EventManager.RegisterRoutedEvent(
            "ClickDay", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MarkableDatePicker));

        /// <summary>
        /// 点击日期
        /// </summary>
        public event RoutedEventHandler ClickDay
        {
            add { AddHandler(ClickDayEvent, value); }
            remove { RemoveHandler(ClickDayEvent, value); }
        }

        /// <summary>
        /// The default, DateTime.Today, is evaluated once when the type initialises. A process
        /// still running after midnight therefore keeps the earlier day as the default.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
            "SelectedDate", typeof(DateTime), typeof(MarkableDatePicker), new PropertyMetadata(DateTime.Today));

        /// <summary>
        /// 当前选中的日期
        /// </summary>
        public DateTime SelectedDate
        {
            get { return (DateTime)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        private readonly Calendar _calendar = new Calendar();

        public MarkableDatePicker()
        {
            _calendar.SelectionMode = CalendarSelectionMode.SingleDate;
            _calendar.SelectedDatesChanged += Calendar_SelectedDatesChanged;
            this.Content = _calendar;
        }

        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the calendar's selection leaves SelectedDate unchanged and raises no
            // ClickDay.
            if (_calendar.SelectedDate == null)
            {
                return;
            }
            // SelectedDate is updated before the event is raised, so ClickDay handlers read the
            // newly picked day.
            SelectedDate = _calendar.SelectedDate.Value;
            RaiseEvent(new RoutedEventArgs(ClickDayEvent, this));
        }
    }
}
