/*
 * Fills a start and an end date box from clicks on a MarkableDatePicker. Clicks alternate between
 * the two boxes, starting with the start box. If a click would put the end before the start, the
 * other box is moved to the same day. The two properties read the box text back as yyyy-MM-dd
 * strings.
 */
using System;
using Lierda.WPFHelper;
using CALVOTEC.Views.Controls;
using CyveNo.Views.CloudVideoPlay.Controls;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// DatePickerWithStartAndEnd.xaml 的交互逻辑
    /// </summary>
    public partial class DatePickerWithStartAndEnd : UserControl
    {
        /// <summary>
        /// True means the next click fills the start box.
        /// </summary>
        bool isStartItemSelected = true;
        public DatePickerWithStartAndEnd()
        {
            this.InitializeComponent();

        }

        public string StartDateTime 
        {
            get { return this.StartTime.Text; }
        }

        public string EndDateTime
        {
            get { return this.EndTime.Text; }
        }

        private void MarkableDatePicker_OnClickDay(object sender, RoutedEventArgs e)
        {
            MarkableDatePicker markablePicker = sender as MarkableDatePicker;

            if (markablePicker == null)
            {
                return;
            }

            if (isStartItemSelected)
            {
                this.StartTime.Text = markablePicker.SelectedDate.ToString("yyyy-MM-dd");

                // For example, if the end is the 5th and the start is picked as the 10th, the end
                // becomes the 10th, so the range never runs backwards.
                if (!string.IsNullOrWhiteSpace(this.EndTime.Text) && DateTime.Parse(this.EndTime.Text) < markablePicker.SelectedDate)
                {
                    this.EndTime.Text = this.StartTime.Text;
                }
            }
            else
            {
                this.EndTime.Text = markablePicker.SelectedDate.ToString("yyyy-MM-dd");

                if (!string.IsNullOrWhiteSpace(this.StartTime.Text) && DateTime.Parse(this.StartTime.Text) > markablePicker.SelectedDate)
                {
                    this.StartTime.Text = this.EndTime.Text;
                }
            }

            // Flips after every handled click, so the boxes take turns.
            isStartItemSelected = !isStartItemSelected;
        }
    }
}
