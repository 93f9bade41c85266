/*
 * Tabbed settings window that can open on a chosen tab and keeps the recording-length box to
 * positive whole numbers by filtering keys and then normalising the text. It also opens time
 * pickers and a custom-audio dialog, and forwards list, tab and radio-button events to
 * SettingWindowVM.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using TELNERIO.Jpush;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow : Window
    {
        public SettingWindowVM VM
        {
            get
            {
                return this.DataContext as SettingWindowVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public SettingWindow()
        {
            InitializeComponent();

            this.VM = new SettingWindowVM();
        }

        /// <summary>
        /// page is a zero-based tab index; the view model must exist before SelectionChangedExcute
        /// is called, and it is given the tab control so it can act on the preselected tab.
        /// </summary>
        public SettingWindow(int page)
        {
            InitializeComponent();

            this.VM = new SettingWindowVM();

            this.SettingTabControl.SelectedIndex = page;

            this.VM.SelectionChangedExcute(this.SettingTabControl);

        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the link's absolute URI to Process.Start; marking the event handled stops it
            // routing further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// 录制时长 正整数型输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVideoMaxMinute_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox txt = sender as TextBox;
                //小键盘数字
                if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Decimal || e.Key.ToString() == "Tab"))
                {
                    if (txt.Text.Contains(".") == true && e.Key == Key.Decimal)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                }
                //数字
                else if (((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod)
                  && e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    if (txt.Text.Contains(".") == true && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch
            {
                // Any exception, for example a sender that is not a TextBox, blocks the key rather
                // than letting it through.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 录制时长 正整数型输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVideoMaxMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            try
            {
                // A lone "0" is cleared so the value never stays zero.
                if (txt.Text.Trim() == "0")
                {
                    txt.Text = "";
                    return;
                }
                // Periods let through by the key filter are stripped here, so "1.5" becomes "15";
                // each assignment to Text raises TextChanged again, so the new value is rechecked.
                if (txt.Text.Trim().Contains("."))
                {
                    txt.Text = txt.Text.Replace(".", "");
                }
                else if (txt.Text.Trim().Length == 2 && txt.Text.Trim().Substring(0, 1) == "0")
                {
                    txt.Text = txt.Text.Trim().Substring(1, 1);
                }
                else
                {
                    try
                    {
                        // Other values are normalised by integer parsing, so "007" becomes "7";
                        // text that is not an integer or exceeds the Int32 range, such as pasted
                        // letters, throws and is cleared.
                        txt.Text = Convert.ToInt32(txt.Text).ToString();
                    }
                    catch
                    {
                        txt.Text = "";
                    }
                }
            }
            catch
            {
                txt.Text = "";
            }
        }

        private void DiyAudioClick(object sender, RoutedEventArgs e)
        {
            DiyAudioWindow diyAudioWindow = new DiyAudioWindow();
            // ShowDialog blocks here until the custom-audio window is closed.
            diyAudioWindow.ShowDialog();
        }

        private void StartTimePreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opening is queued on the dispatcher, so it happens after the current mouse-up
            // handling finishes rather than during it.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                this.startTime_Popup.IsOpen = true;
            });
        }

        private void EndTimePreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                this.endTime_Popup.IsOpen = true;
            });
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.VM.ListBox_SelectionChanged(sender, e);
        }

        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            this.VM.PlaySet_Load(null);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Both this Checked handler and the Click handler below route to the same MessagePush
            // call.
            this.VM.MessagePush();
        }

        private void MessageRadioButtonClick(object sender, RoutedEventArgs e)
        {
            this.VM.MessagePush();
        }
    }
}
