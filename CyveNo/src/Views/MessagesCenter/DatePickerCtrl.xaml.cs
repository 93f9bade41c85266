/*
 * Date picker that echoes the chosen day as yyyy-MM-dd text in tDate and starts on the current
 * date.
 */
using System;
using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// DatePickerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DatePickerCtrl : UserControl
    {
        public DateTime Date
        {
            get
            {
                return datePicker.SelectedDate.Value;
            }
        }
        public DatePickerCtrl()
        {
            InitializeComponent();

            // The handler is subscribed before the date is seeded, so assigning the current date
            // below raises the event and fills tDate at start.
            datePicker.SelectedDateChanged+= DatePicker_SelectedDateChanged;

            datePicker.SelectedDate = DateTime.Now;
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the picker is cleared, tDate keeps showing the last date.
            if (!datePicker.SelectedDate.HasValue)
            {
                return;
            }

            tDate.Text = datePicker.SelectedDate.Value.ToString("yyyy-MM-dd");
        }
    }
}
