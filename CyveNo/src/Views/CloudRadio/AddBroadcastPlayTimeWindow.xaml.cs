/*
 * Lets the user edit a list of broadcast time slots, each held as a "start→end" string and shown
 * as one PlayDateTimeControl row in PlayDateTimeStackPanel. The list constructor turns incoming
 * strings into rows, and Button_Click adds blank rows up to five. On confirm, DetermineBtn_Click
 * reads the rows back into chooseTimeList and rejects any pair of overlapping slots. If none
 * overlap, it sends the list through NotifyAddTimedBroadCastPlayTime and closes. A row's delete
 * raises NotifyDeletePlayTime, which shows the add button again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Views.CloudRadio.VM;
using DrareTra.Event;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddBroadcastPlayTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddBroadcastPlayTimeWindow : Window
    {
        /// <summary>
        /// Slot strings in "start→end" form: filled by the list constructor, rebuilt from the rows
        /// on confirm, and passed as the event argument.
        /// </summary>
        private List<string> chooseTimeList = new List<string>();
        /// <summary>
        /// Only this constructor sets the window's DataContext; both constructors subscribe to row
        /// deletions so addBtn can reappear.
        /// </summary>
        public AddBroadcastPlayTimeWindow()
        {
            InitializeComponent();
            AddBroadcastPlayTimeVM vm = new AddBroadcastPlayTimeVM(this);
            DataContext = vm;
            EventMgr.AddListener(EventId.NotifyDeletePlayTime, CallBackDeletePlayTime);
        }

        private void CallBackDeletePlayTime(object pArg)
        {
            this.addBtn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds one row per incoming slot string, splitting it at the first "→".
        /// </summary>
        public AddBroadcastPlayTimeWindow(List<string> getchooseTimeList)
        {
            InitializeComponent();
            EventMgr.AddListener(EventId.NotifyDeletePlayTime, CallBackDeletePlayTime);
            // Clearing first leaves only the rows built here, either from the list or the default.
            this.PlayDateTimeStackPanel.Children.Clear();
            foreach (var item in getchooseTimeList)
            {
                // This VM replaces the one the control's own constructor set as its DataContext,
                // so the row shows the parsed times.
                PlayDateTimeControlVM slotVM = new PlayDateTimeControlVM(null);
                PlayDateTimeControl control = new PlayDateTimeControl();
                // For "08:00→09:00" the start is "08:00" and the end is "09:00".
                slotVM.StartLongTime = item.Substring(0, item.IndexOf("→"));
                slotVM.EndLongTime = item.Substring(item.IndexOf("→") + 1, item.Length - item.IndexOf("→") - 1);
                control.DataContext = slotVM;
                PlayDateTimeStackPanel.Children.Add(control);
                chooseTimeList.Add(item);
            }
            //如果没有时间段，则添加默认时间
            if (chooseTimeList.Count == 0)
            {
                // With an empty list the dialog still opens with one 08:00 to 09:00 row.
                PlayDateTimeControlVM slotVM = new PlayDateTimeControlVM(null);
                PlayDateTimeControl control = new PlayDateTimeControl();
                slotVM.StartLongTime = "08:00"; 
                slotVM.EndLongTime = "09:00";
                control.DataContext = slotVM;
                PlayDateTimeStackPanel.Children.Add(control);
                chooseTimeList.Add("08:00→09:00");
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void DetermineBtn_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilding from the rows' VMs means edits, additions and deletions made in the
            // dialog are what gets checked and sent.
            chooseTimeList.Clear();
            foreach (var item in PlayDateTimeStackPanel.Children)
            {
                var contol = ((PlayDateTimeControl)item).DataContext as PlayDateTimeControlVM;
                string slot = contol.StartLongTime + "→" +contol.EndLongTime;
                chooseTimeList.Add(slot);    
            }

            for (int i = 0; i < chooseTimeList.Count(); i++)
            {
                // OverlapsLaterSlot(i) checks only later entries, so each pair is tested once.
                if (OverlapsLaterSlot(i))
                {
                    MessageBox_Ext.Show("不能添加重复的时间，请重新选择");
                    return;
                }
            }
            //触发
            EventMgr.TriggerEvent(EventId.NotifyAddTimedBroadCastPlayTime, chooseTimeList, false);
            this.Close();
        }
        /// <summary>
        /// 与其他时间段比较
        /// </summary>
        private bool OverlapsLaterSlot(int i)
        {
            var compareTime1 = chooseTimeList[i];
            string start1 = compareTime1.Substring(0, compareTime1.IndexOf("→"));
            string end1 = compareTime1.Substring(compareTime1.IndexOf("→") + 1, compareTime1.Length - compareTime1.IndexOf("→") - 1);

            // Time-only strings such as "08:00" parse onto the current date, so slots compare by
            // time of day.
            DateTime F_start1 = DateTime.Parse(start1);
            DateTime F_end1 = DateTime.Parse(end1);
            for (int p = i + 1; p < chooseTimeList.Count(); p++)
            {
                var compareTime2 = chooseTimeList[p];
                string start2 = compareTime2.Substring(0, compareTime2.IndexOf("→"));
                string end2 = compareTime2.Substring(compareTime2.IndexOf("→") + 1, compareTime2.Length - compareTime2.IndexOf("→") - 1);
                DateTime F_start2 = DateTime.Parse(start2);
                DateTime F_end2 = DateTime.Parse(end2);
                // Two slots overlap unless one starts at or after the other ends. 08:00→09:00 and
                // 09:00→10:00 pass because 09:00 >= 09:00. 08:30→09:30 fails because it starts
                // before 09:00 and ends after 08:00.
                if (!(F_start2 >= F_end1 || F_end2 <= F_start1))
                {
                    return true;
                }
               
            }
            return false;
        }

        /// <summary>
        /// The new row creates its own empty VM; addBtn hides once there are five rows and returns
        /// when a row is deleted.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PlayDateTimeControl control = new PlayDateTimeControl();
            PlayDateTimeStackPanel.Children.Add(control);
            //限制最大数量
            if (PlayDateTimeStackPanel.Children.Count == 5)
            {
                addBtn.Visibility = Visibility.Collapsed;
            }
        }
    }
}
