/*
 * View model for a start/end time-of-day picker built from zero-padded hour and minute choices.
 * The constructor fills the hour list (00–23) and minute list (00–59) once. Each list box
 * selection updates one hour or minute part, rebuilds the "HH:mm" start and end strings, and rolls
 * every part back when start would come after end. Every setter raises change notification so
 * bound views follow these updates.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using CyveNo.ViewModels;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views.CloudRadio.VM
{
    public class PlayDateTimeControlVM : ViewModelBase
    {
        public string EndLongTimeForHour
        {
            get { return _EndLongTimeForHour; }
            set
            {
                _EndLongTimeForHour = value;
                OnPropertyChanged(() => EndLongTimeForHour);
            }
        }

        public string EndLongTimeForMinute
        {
            get { return _EndLongTimeForMinute; }
            set
            {
                _EndLongTimeForMinute = value;
                OnPropertyChanged(() => EndLongTimeForMinute);
            }
        }

        public string StartLongTime
        {
            get { return _StartLongTime; }
            set
            {
                _StartLongTime = value;
                OnPropertyChanged(() => StartLongTime);
            }
        }

        public string EndLongTime
        {
            get { return _EndLongTime; }
            set
            {
                _EndLongTime = value;
                OnPropertyChanged(() => EndLongTime);
            }
        }

        public string StartLongTimeForHour
        {
            get { return _StartLongTimeForHour; }
            set
            {
                _StartLongTimeForHour = value;
                OnPropertyChanged(() => StartLongTimeForHour);
            }
        }

        public string StartLongTimeForMinute
        {
            get { return _StartLongTimeForMinute; }
            set
            {
                _StartLongTimeForMinute = value;
                OnPropertyChanged(() => StartLongTimeForMinute);
            }
        }


        public ObservableCollection<ChooseDateTimeModel> HourList
        {
            get { return _hourlist; }
            set
            {
                _hourlist = value;
                OnPropertyChanged(() => HourList);
            }
        }

        public ObservableCollection<ChooseDateTimeModel> MinuteList
        {
            get { return _minutelist; }
            set
            {
                _minutelist = value;
                OnPropertyChanged(() => MinuteList);
            }
        }

        #region Field

        /// <summary>
        /// Defaults form an 08:00–09:00 range. The combined strings below must agree with these
        /// parts, since they are only rebuilt inside the selection handler.
        /// </summary>
        private string _EndLongTimeForHour = "09";

        private string _EndLongTimeForMinute = "00";

        private string _StartLongTime = "08:00";

        private string _EndLongTime = "09:00";

        private string _StartLongTimeForHour = "08";

        private string _StartLongTimeForMinute = "00";

        private ObservableCollection<ChooseDateTimeModel> _hourlist = new ObservableCollection<ChooseDateTimeModel>();

        private ObservableCollection<ChooseDateTimeModel> _minutelist = new ObservableCollection<ChooseDateTimeModel>();

        #endregion

        #region 构造函数
        /// <summary>
        /// The option lists start empty and are filled here, so bindings see 24 hours and 60
        /// minutes as soon as the instance exists.
        /// </summary>
        public PlayDateTimeControlVM(object obj)
        {

            SetChooseDateTime();
        }
        #endregion

        #region 

        /// <summary>
        /// Dispatches on the ListBox Name to decide which of the four parts the selected item's
        /// TimeName replaces. For any other name no part changes, but the strings are still rebuilt
        /// and compared.
        /// </summary>
        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listbox = sender as ListBox;

            // Snapshot all four parts before changing one, so a rejected selection can restore the
            // previous range exactly.
            string oldStartHour = StartLongTimeForHour;
            string oldStartMinute = StartLongTimeForMinute;
            string oldEndHour = EndLongTimeForHour;
            string oldEndMinute = EndLongTimeForMinute;
            switch (listbox.Name)
            {
                case "startHour":
                    StartLongTimeForHour = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "startMinute":
                    StartLongTimeForMinute = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endHour":
                    EndLongTimeForHour = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
                case "endMinute":
                    EndLongTimeForMinute = (listbox.SelectedItem as ChooseDateTimeModel).TimeName;
                    break;
            }

            // Rebuild both combined strings from the parts, so they always mirror the current hour
            // and minute values.
            StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute;
            EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute;


            // Parsing "HH:mm" yields a DateTime with that time of day, so the comparison below is
            // effectively on time of day.
            DateTime dtstar = System.DateTime.Parse(StartLongTime);
            DateTime dtend = System.DateTime.Parse(EndLongTime);

            // Uses a strict comparison, so equal start and end times are accepted. Example: with
            // 08:00–09:00, choosing end hour 07 gives 08:00 > 07:00, so the range reverts to
            // 08:00–09:00.
            if (dtstar > dtend)
            {

                // Restore the parts first, then rebuild the strings from them, so the parts and
                // strings match again before the message is shown.
                StartLongTimeForHour = oldStartHour;
                StartLongTimeForMinute = oldStartMinute;
                EndLongTimeForHour = oldEndHour;
                EndLongTimeForMinute = oldEndMinute;

                StartLongTime = StartLongTimeForHour + ":" + StartLongTimeForMinute;
                EndLongTime = EndLongTimeForHour + ":" + EndLongTimeForMinute;
                MessageBox_Ext.Show("开始时间大于结束时间");
                return;
            }
        }
        #endregion

        #region 时间设定
        /// <summary>
        /// Fills both option lists with two-digit strings so every choice parses as part of
        /// "HH:mm".
        /// </summary>
        private void SetChooseDateTime()
        {
            // Clearing first means a repeated call replaces the entries instead of appending
            // duplicates.
            HourList.Clear();
            for (int i = 0; i < 24; i++)
            {
                ChooseDateTimeModel item = new ChooseDateTimeModel();

                // Single-digit values get a leading zero: 7 becomes "07", while 12 stays "12",
                // matching the defaults' format.
                if (i.ToString().Length < 2)
                {
                    item.TimeName = "0" + i.ToString();
                }
                else
                    item.TimeName = i.ToString();

                HourList.Add(item);
            }

            // Minutes use the same padding rule over 0–59.
            MinuteList.Clear();
            for (int i = 0; i < 60; i++)
            {
                ChooseDateTimeModel item = new ChooseDateTimeModel();

                if (i.ToString().Length < 2)
                {
                    item.TimeName = "0" + i.ToString();
                }
                else
                    item.TimeName = i.ToString();

                MinuteList.Add(item);
            }
        }

        #endregion

    }
}
