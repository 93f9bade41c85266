/*
 * Modal prompt window whose title, message, buttons and icon are chosen through its constructor
 * overloads. SetButton maps a MessageBox_ExtButton to visible buttons and labels, and SetImage
 * loads an icon from the skin directory. The richest overload then overrides the button captions
 * and stores a callback that runs when OK is clicked. The outcome is reported through
 * DialogResult: true for OK, false for cancel or for the guide link, which also opens
 * CloudVideoBindGuideWindow modally. On load the window grows to fit message text taller than a
 * fixed height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// 提示框
    /// </summary>
    public partial class frmTipProDelete : Window
    {
        /// <summary>
        /// Set only by the overload that takes okCallBack; otherwise it stays null and OK just sets
        /// DialogResult.
        /// </summary>
        private Action _okCallBack;
        /// <summary>
        /// Without arguments, the title, text, buttons and icon keep the values defined in the
        /// markup.
        /// </summary>
        public frmTipProDelete()
        {
            InitializeComponent();
        }

        public frmTipProDelete(string msg)
        {
            InitializeComponent();
            txtTips.Text = msg;
        }
        public frmTipProDelete(string msg, string title)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;
        }
        public frmTipProDelete(string msg, string title, MessageBox_ExtButton messageBox_ExtButton)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;

            // This overload applies the button layout after the text and leaves the icon as
            // defined in the markup.
            SetButton(messageBox_ExtButton);
        }
        public frmTipProDelete(string msg, string title, MessageBox_ExtButton messageBox_ExtButton, MessageBox_ExtImage messageBox_ExtImage)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;

            SetButton(messageBox_ExtButton);
            SetImage(messageBox_ExtImage);

        }

        public frmTipProDelete(string msg, string title, string canelMsg, string okMsg, Action okCallBack, MessageBox_ExtButton messageBox_ExtButton)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;
            SetButton(messageBox_ExtButton);
            // These overrides run after SetButton, so custom captions replace any it set, such as
            // 是/否 for YesNo; a null, empty or whitespace caption keeps the current one.
            btnOK.Content = string.IsNullOrWhiteSpace(okMsg) ? btnOK.Content : okMsg;
            btnCanel.Content = string.IsNullOrWhiteSpace(canelMsg) ? btnCanel.Content : canelMsg;
            _okCallBack = okCallBack;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // After layout has measured the message, the window grows by however much it is taller
            // than 53.34. For example, a message 80 high adds 26.66 to Height, while one 40 high
            // changes nothing.
            if (txtTips.ActualHeight > 53.34)
            {
                this.Height += txtTips.ActualHeight - 53.34;
            }
        }
        /// <summary>
        /// 窗口移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove needs the left button held down, hence the check; it returns once the
                // button is released.
                DragMove();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The callback runs while the window is still open; if it throws, the line below is
            // not reached and DialogResult stays unset.
            _okCallBack?.Invoke();
            // Setting DialogResult closes a window opened with ShowDialog; on a window opened with
            // Show it throws InvalidOperationException.
            DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel reports false and runs no callback.
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="messageBox_ExtButton"></param>
        private void SetButton(MessageBox_ExtButton messageBox_ExtButton)
        {
            // OK hides cancel, while OKCancel and YesNo show it. JmmpToGuide shows the guide link
            // and relabels OK but leaves cancel's visibility alone. Unlisted values keep the
            // buttons as the markup defines them.
            switch (messageBox_ExtButton)
            {
                case MessageBox_ExtButton.OK:
                    btnCanel.Visibility = Visibility.Collapsed;
                    break;
                case MessageBox_ExtButton.OKCancel:
                    btnCanel.Visibility = Visibility.Visible;
                    break;
                case MessageBox_ExtButton.YesNo:
                    btnOK.Content = "是";
                    btnCanel.Content = "否";
                    btnCanel.Visibility = Visibility.Visible;
                    break;
                case MessageBox_ExtButton.JmmpToGuide:
                    CloudVideoBindGuide.Visibility = Visibility.Visible;
                    btnOK.Content = "好的";
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="messageBox_ExtImage"></param>
        private void SetImage(MessageBox_ExtImage messageBox_ExtImage)
        {
            // None clears the icon, and unlisted values keep the image from the markup. Each path
            // is appended to SkinHelper.getDirecotryPrefix(), which must yield an absolute URI
            // because the Uri(string) constructor rejects relative ones.
            switch (messageBox_ExtImage)
            {
                case MessageBox_ExtImage.None:
                    ImgTip.Source = null;
                    break;
                case MessageBox_ExtImage.Information:
                    ImgTip.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Tips.png"));
                    break;

                case MessageBox_ExtImage.Warning:
                    ImgTip.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Map/iCON_Warning_white-normal.png"));
                    break;

                case MessageBox_ExtImage.Right:
                    ImgTip.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Update_hover.png"));
                    break;
                default: break;
            }
        }

 

        private void CloudVideoBindGuide_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This dialog closes with false before the guide opens; ShowDialog then blocks this
            // handler until the guide window is closed.
            DialogResult = false;
            Close();
            CloudVideoBindGuideWindow guideWindow = new CloudVideoBindGuideWindow();
            guideWindow.ShowDialog();
        }
    }
}
