/*
 * Lets the user pick up to five daily time ranges on a grid of time buttons and hands the chosen
 * list on through EventMgr. Each button's Name encodes its time, and timeBtn_Click builds a range
 * from two clicks: the first fixes the start and the second the end, after which the buttons
 * inside the range are disabled and the range is stored as "HH:mm→HH:mm" in chooseTimeList. A
 * disabled button therefore marks occupied time. showSelectDateTimeBtn disables buttons for ranges
 * passed to the constructor, and TimeChooseDelButtonImg re-enables them when a range is deleted.
 * showSelectDateTime redraws the visible rows after every change, and the fields startTime,
 * endTime and endtimestr are shared scratch state that several of these methods overwrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using System.Windows.Input;
using System.Windows;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddBroadcastPlayTime.xaml 的交互逻辑
    /// </summary>
    public partial class AddBroadcastPlayTime : Window
    {
        /// <summary>
        /// Counts clicks within one start/end pair: 1 while a start is chosen and the end is
        /// pending, back to 0 once the end is handled.
        /// </summary>
        int clicktimes = 0;
        /// <summary>
        /// Current selection bounds; DateTime.MinValue means no time is held. showSelectDateTimeBtn
        /// also reuses these fields as scratch.
        /// </summary>
        DateTime startTime = Convert.ToDateTime("00:00");
        DateTime endTime = Convert.ToDateTime("00:00");
        /// <summary>
        /// End label of the current range; TimeChooseDelButtonImg and showSelectDateTimeBtn
        /// overwrite it as well.
        /// </summary>
        String endtimestr = "00:00";
        String starttimestr = "00:00";

        bool addBtnIsClilck = false;   //添加按钮是否按下判定标记
        /// <summary>
        /// Button clicked as the start, kept so it can be re-enabled when the range is rejected as
        /// overlapping.
        /// </summary>
        Button startButton;


        /// <summary>
        /// Chosen ranges as "HH:mm→HH:mm" strings; this is the list removed from by index, shown in
        /// the rows and sent on confirm.
        /// </summary>
        List<string> chooseTimeList = new List<string>();

        public AddBroadcastPlayTime()
        {
            InitializeComponent();
        }

        public AddBroadcastPlayTime(List<string> getchooseTimeList)
        {
            // InitializeComponent must run first because both display helpers read named controls
            // from the XAML.
            InitializeComponent();
            // Items are copied into the window's own list, so adding or deleting here leaves the
            // caller's list unchanged.
            foreach (string item in getchooseTimeList)
            {
                chooseTimeList.Add(item);
            }
            // Buttons covered by the given ranges are disabled before the rows are drawn.
            showSelectDateTimeBtn();

            showSelectDateTime();
            // showSelectDateTimeBtn leaves these fields holding the last given range; resetting
            // them makes the first click start clean.
            startTime = Convert.ToDateTime("00:00");
            endTime = Convert.ToDateTime("00:00");
            endtimestr = "00:00";
            starttimestr = "00:00";
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // WPF only accepts DialogResult on a window opened with ShowDialog and throws
            // otherwise.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 开始播放或结束播放时间处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The limit is checked before either click, so once five ranges are stored neither a
            // start nor an end can be picked.
            if (chooseTimeList.Count >= 5) //最多只允许添加5个
            {
                MessageBox_Ext.Show("最多只允许添加5个");
                return;
            }

            DateTime tempdt = DateTime.MinValue;
            Button btnclick = sender as Button;
            clicktimes = clicktimes + 1;

            // Second click of the pair: the end of the range.
            if (clicktimes == 2)
            {
                clicktimes = 0;
                // The name becomes a time string by dropping "h" and turning "m" into ":"; a name
                // such as h08m30 would give 08:30.
                endtimestr = btnclick.Name.Replace("h", "");
                endtimestr = endtimestr.Replace("m", ":");
                endTime = Convert.ToDateTime(endtimestr);

                // Swapping lets the range be picked in either direction.
                if (endTime < startTime)
                {
                    tempdt = startTime;
                    startTime = endTime;
                    endTime = tempdt;
                }
                else if (endTime == startTime)
                {
                    // An end equal to the start is not accepted; clicktimes goes back to 1 so the
                    // next click is again read as the end.
                    clicktimes = 1;
                    endTime = DateTime.MinValue;
                    return;
                }

                // A button's time is the start of its slot, so adding 10 minutes makes the range
                // include the clicked slot: start 08:00 and end click 08:20 give endTime 08:30.
                endTime = endTime.AddMinutes(10);

                // Clicking 23:50 gives 00:00 of the next day; it is labelled 23:59 instead, and
                // the delete and preload code map 23:59 back to 23:50.
                if (endTime.ToString("HH:mm") == "00:00")
                {
                    endtimestr = "23:59";
                }
                else
                {
                    endtimestr = endTime.ToString("HH:mm");
                }

                // The end button is disabled just as the start button was on the first click.
                btnclick.IsEnabled = false;

                // Overlap check: a button strictly between the start and the clicked end that is
                // already disabled belongs to another stored range. The two endpoints need no
                // check because both were enabled when clicked.
                foreach (var item in timeChooseStack.Children)
                {
                    if (item.GetType().ToString().Contains("Button"))
                    {
                        Button getbutton = item as Button;
                        if (getbutton.Name.Contains("h") && getbutton.Name.Contains("m"))
                        {
                            string getbuttonstrtime = getbutton.Name.Replace("h", "");
                            getbuttonstrtime = getbuttonstrtime.Replace("m", ":");
                            if (!string.IsNullOrEmpty(getbuttonstrtime))
                            {
                                DateTime buttontime = Convert.ToDateTime(getbuttonstrtime);
                                if (buttontime < endTime.AddMinutes(-10) && buttontime > startTime && getbutton.IsEnabled == false)
                                {
                                    addBtnIsClilck = true;
                                    MessageBox_Ext.Show("时间范围选择错误");
                                    // On rejection the selection is cleared and both clicked
                                    // buttons are re-enabled; clicktimes is already 0, so the next
                                    // click starts a new range.
                                    startTime = DateTime.MinValue;
                                    endTime = DateTime.MinValue;

                                    startButton.IsEnabled = true;
                                    btnclick.IsEnabled = true;
                                    DetermineBtn.IsEnabled = true;
                                    CancelBtn.IsEnabled = true;
                                    TimeChooseButton1Img.IsEnabled = true;
                                    TimeChooseButton2Img.IsEnabled = true;
                                    TimeChooseButton3Img.IsEnabled = true;
                                    TimeChooseButton4Img.IsEnabled = true;
                                    TimeChooseButton5Img.IsEnabled = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // Marks the interior as occupied: for 08:00→08:30 the 08:10 button is disabled,
                // while 08:00 and 08:20 were disabled by their clicks.
                foreach (var item in timeChooseStack.Children)
                {
                    if (item.GetType().ToString().Contains("Button"))
                    {
                        Button getbutton = item as Button;
                        if (getbutton.Name.Contains("h") && getbutton.Name.Contains("m"))
                        {
                            string getbuttonstrtime = getbutton.Name.Replace("h", "");
                            getbuttonstrtime = getbuttonstrtime.Replace("m", ":");
                            if (!string.IsNullOrEmpty(getbuttonstrtime))
                            {
                                DateTime buttontime = Convert.ToDateTime(getbuttonstrtime);
                                if (buttontime < endTime.AddMinutes(-10) && buttontime > startTime)
                                {
                                    getbutton.IsEnabled = false;
                                }
                            }
                        }
                    }
                }

                // Restores the delete images, cancel and confirm that were locked by the first
                // click.
                addBtnIsClilck = true;
                TimeChooseButton1Img.IsEnabled = true;
                TimeChooseButton2Img.IsEnabled = true;
                TimeChooseButton3Img.IsEnabled = true;
                TimeChooseButton4Img.IsEnabled = true;
                TimeChooseButton5Img.IsEnabled = true;
                CancelBtn.IsEnabled = true;
                DetermineBtn.IsEnabled = true;

                // Records the range, e.g. "08:00→08:30", then redraws the rows.
                string choosetimestring = startTime.ToString("HH:mm");
                choosetimestring = startTime.ToString("HH:mm") + "→" + endtimestr;
                chooseTimeList.Add(choosetimestring);

                showSelectDateTime();

                // Clears the selection so the next pair starts from nothing.
                startTime = DateTime.MinValue;
                endTime = DateTime.MinValue;
            }
            else
            {
                // First click: the start is remembered and the delete images, cancel and confirm
                // are locked so the list cannot change mid-selection.
                startButton = btnclick;
                btnclick.IsEnabled = false;

                addBtnIsClilck = false;
                TimeChooseButton1Img.IsEnabled = false;
                TimeChooseButton2Img.IsEnabled = false;
                TimeChooseButton3Img.IsEnabled = false;
                TimeChooseButton4Img.IsEnabled = false;
                TimeChooseButton5Img.IsEnabled = false;
                CancelBtn.IsEnabled = false;
                DetermineBtn.IsEnabled = false;

                starttimestr = btnclick.Name.Replace("h", "");
                starttimestr = starttimestr.Replace("m", ":");
                startTime = Convert.ToDateTime(starttimestr);
            }
        }

        /// <summary>
        /// 添加按钮点击处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void add_Click(object sender, RoutedEventArgs e)
        {
            // clicktimes == 1 means a start is chosen without an end. Because timeBtn_Click resets
            // both times to DateTime.MinValue after recording a range, a press following a
            // completed range is also rejected here.
            if (startTime == DateTime.MinValue || endTime == DateTime.MinValue || clicktimes == 1)
            {
                MessageBox_Ext.Show("时间范围选择错误");
                DetermineBtn.IsEnabled = true;
                CancelBtn.IsEnabled = true;
                TimeChooseButton1Img.IsEnabled = true;
                TimeChooseButton2Img.IsEnabled = true;
                TimeChooseButton3Img.IsEnabled = true;
                TimeChooseButton4Img.IsEnabled = true;
                TimeChooseButton5Img.IsEnabled = true;
                return;
            }

            // A zero-length range is rejected the same way, with the locked controls re-enabled.
            if (startTime == endTime)
            {
                MessageBox_Ext.Show("时间范围选择错误");
                DetermineBtn.IsEnabled = true;
                CancelBtn.IsEnabled = true;
                TimeChooseButton1Img.IsEnabled = true;
                TimeChooseButton2Img.IsEnabled = true;
                TimeChooseButton3Img.IsEnabled = true;
                TimeChooseButton4Img.IsEnabled = true;
                TimeChooseButton5Img.IsEnabled = true;
                return;
            }

            // Records the range in the same "HH:mm→end" format as timeBtn_Click and clears the
            // selection.
            clicktimes = 0;
            addBtnIsClilck = true;
            TimeChooseButton1Img.IsEnabled = true;
            TimeChooseButton2Img.IsEnabled = true;
            TimeChooseButton3Img.IsEnabled = true;
            TimeChooseButton4Img.IsEnabled = true;
            TimeChooseButton5Img.IsEnabled = true;
            CancelBtn.IsEnabled = true;
            DetermineBtn.IsEnabled = true;

            string choosetimestring = startTime.ToString("HH:mm");
            choosetimestring = startTime.ToString("HH:mm") + "→" + endtimestr;
            chooseTimeList.Add(choosetimestring);

            showSelectDateTime();

            startTime = DateTime.MinValue;
            endTime = DateTime.MinValue;
        }

        /// <summary>
        /// 删除选择日程按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeChooseDelButtonImg(object sender, MouseButtonEventArgs e)
        {
            // Maps the clicked image to a row index; an unmatched name leaves index 0. Rows are
            // only visible for existing entries, so the index normally lies within the list.
            Image getImage = sender as Image;

            int slotIndex = 0;
            if (getImage.Name == "TimeChooseButton5Img")
            {
                slotIndex = 4;
            }
            else if (getImage.Name == "TimeChooseButton4Img")
            {
                slotIndex = 3;
            }
            else if (getImage.Name == "TimeChooseButton3Img")
            {
                slotIndex = 2;
            }
            else if (getImage.Name == "TimeChooseButton2Img")
            {
                slotIndex = 1;
            }
            else if (getImage.Name == "TimeChooseButton1Img")
            {
                slotIndex = 0;
            }


            // The start is read from the first five characters, which relies on the "HH:mm"
            // prefix.
            DateTime slotStart = Convert.ToDateTime(chooseTimeList[slotIndex].Substring(0, 5));
            DateTime slotEnd = DateTime.Now;

            int index = chooseTimeList[slotIndex].IndexOf("→");
            endtimestr = chooseTimeList[slotIndex].Substring(index + 1);
            // A 23:59 label maps back to the 23:50 button; otherwise slotEnd is the first button
            // after the range and stays enabled-state unchanged.
            if (endtimestr == "23:59")
            {
                slotEnd = Convert.ToDateTime("23:50");
            }
            else
            {
                slotEnd = Convert.ToDateTime(endtimestr);
            }

            foreach (var item in timeChooseStack.Children)
            {
                if (item.GetType().ToString().Contains("Button"))
                {
                    Button getbutton = item as Button;
                    if (getbutton.Name.Contains("h") && getbutton.Name.Contains("m"))
                    {
                        string getbuttonstrtime = getbutton.Name.Replace("h", "");
                        getbuttonstrtime = getbuttonstrtime.Replace("m", ":");
                        if (!string.IsNullOrEmpty(getbuttonstrtime))
                        {
                            DateTime buttontime = Convert.ToDateTime(getbuttonstrtime);
                            // Re-enables buttons in [start, end): for "08:00→08:30" the 08:00,
                            // 08:10 and 08:20 buttons, but not 08:30. The extra branch adds the
                            // 23:50 button for ranges ending at 23:59.
                            if (buttontime < slotEnd && buttontime >= slotStart)
                            {
                                getbutton.IsEnabled = true;
                            }
                            else if (endtimestr == "23:59" && buttontime == slotEnd)
                            {
                                getbutton.IsEnabled = true;
                            }
                        }
                    }
                }
            }

            // Removal happens after the entry is read; later entries shift up one row and the
            // refresh relabels them.
            chooseTimeList.RemoveAt(slotIndex);

            showSelectDateTime();
        }

        /// <summary>
        /// 显示该控件已选择的时间段
        /// </summary>
        private void showSelectDateTime()
        {
            // All rows are collapsed and then the first Count rows shown; a count above five falls
            // to default and leaves every row hidden.
            TimeChooseBtn1.Visibility = Visibility.Collapsed;
            TimeChooseBtn2.Visibility = Visibility.Collapsed;
            TimeChooseBtn3.Visibility = Visibility.Collapsed;
            TimeChooseBtn4.Visibility = Visibility.Collapsed;
            TimeChooseBtn5.Visibility = Visibility.Collapsed;

            switch (chooseTimeList.Count)
            {
                case 0:
                    break;
                case 1:
                    TimeChooseBtn1.Visibility = Visibility.Visible;
                    TimeChooseButton1Text.Text = chooseTimeList[0];
                    break;
                case 2:
                    TimeChooseBtn1.Visibility = Visibility.Visible;
                    TimeChooseButton1Text.Text = chooseTimeList[0];
                    TimeChooseBtn2.Visibility = Visibility.Visible;
                    TimeChooseButton2Text.Text = chooseTimeList[1];
                    break;
                case 3:
                    TimeChooseBtn1.Visibility = Visibility.Visible;
                    TimeChooseButton1Text.Text = chooseTimeList[0];
                    TimeChooseBtn2.Visibility = Visibility.Visible;
                    TimeChooseButton2Text.Text = chooseTimeList[1];
                    TimeChooseBtn3.Visibility = Visibility.Visible;
                    TimeChooseButton3Text.Text = chooseTimeList[2];
                    break;
                case 4:
                    TimeChooseBtn1.Visibility = Visibility.Visible;
                    TimeChooseButton1Text.Text = chooseTimeList[0];
                    TimeChooseBtn2.Visibility = Visibility.Visible;
                    TimeChooseButton2Text.Text = chooseTimeList[1];
                    TimeChooseBtn3.Visibility = Visibility.Visible;
                    TimeChooseButton3Text.Text = chooseTimeList[2];
                    TimeChooseBtn4.Visibility = Visibility.Visible;
                    TimeChooseButton4Text.Text = chooseTimeList[3];
                    break;
                case 5:
                    TimeChooseBtn1.Visibility = Visibility.Visible;
                    TimeChooseButton1Text.Text = chooseTimeList[0];
                    TimeChooseBtn2.Visibility = Visibility.Visible;
                    TimeChooseButton2Text.Text = chooseTimeList[1];
                    TimeChooseBtn3.Visibility = Visibility.Visible;
                    TimeChooseButton3Text.Text = chooseTimeList[2];
                    TimeChooseBtn4.Visibility = Visibility.Visible;
                    TimeChooseButton4Text.Text = chooseTimeList[3];
                    TimeChooseBtn5.Visibility = Visibility.Visible;
                    TimeChooseButton5Text.Text = chooseTimeList[4];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 显示该控件已选择的时间段按钮显示处理
        /// </summary>
        private void showSelectDateTimeBtn()
        {
            // For each given range, applies the same bounds rules as TimeChooseDelButtonImg but
            // disables the buttons instead.
            for (int i = 0; i < chooseTimeList.Count; i++)
            {
                startTime = Convert.ToDateTime(chooseTimeList[i].Substring(0, 5));
                int index = chooseTimeList[i].IndexOf("→");
                endtimestr = chooseTimeList[i].Substring(index + 1);

                if (endtimestr == "23:59")
                {
                    endTime = Convert.ToDateTime("23:50");
                }
                else
                {
                    endTime = Convert.ToDateTime(endtimestr);
                }

                foreach (var item in timeChooseStack.Children)
                {
                    if (item.GetType().ToString().Contains("Button"))
                    {
                        Button getbutton = item as Button;
                        if (getbutton.Name.Contains("h") && getbutton.Name.Contains("m"))
                        {
                            string getbuttonstrtime = getbutton.Name.Replace("h", "");
                            getbuttonstrtime = getbuttonstrtime.Replace("m", ":");
                            if (!string.IsNullOrEmpty(getbuttonstrtime))
                            {
                                DateTime buttontime = Convert.ToDateTime(getbuttonstrtime);
                                if (buttontime < endTime && buttontime >= startTime)
                                {
                                    getbutton.IsEnabled = false;
                                }
                                else if (endtimestr == "23:59" && buttontime == endTime)
                                {
                                    getbutton.IsEnabled = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 确定按钮点击时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DetermineBtn_Click(object sender, RoutedEventArgs e)
        {
            // Publishes the window's list under NotifyAddTimedBroadCastPlayTime; unlike
            // Close_Click, no DialogResult is set before closing.
            EventMgr.TriggerEvent(EventId.NotifyAddTimedBroadCastPlayTime, chooseTimeList);
            this.Close();
        }
    }
}
