/*
 * Message dialog whose constructors set the text and, depending on the overload, the title, button
 * layout and icon. SetButton changes the labels and visibility of the OK and cancel buttons or
 * shows the cloud-video guide link, and SetImage loads an icon from the skin directory. OK sets
 * DialogResult to true; cancel and the guide link set it to false and close, and the guide link
 * then opens the guide window modally.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// 提示窗口
    /// </summary>
    public partial class frmTipPro : Window
    {
        /// <summary>
        /// The title, buttons and icon keep the values set in the XAML.
        /// </summary>
        public frmTipPro(string msg)
        {
            InitializeComponent();
            txtTips.Text = msg;
        }

        public frmTipPro(string msg, string title)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;
        }

        public frmTipPro(string msg, string title, MessageBox_ExtButton messageBox_ExtButton)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;
            SetButton(messageBox_ExtButton);
        }

        public frmTipPro(string msg, string title, MessageBox_ExtButton messageBox_ExtButton, MessageBox_ExtImage messageBox_ExtImage)
        {
            InitializeComponent();
            lblTipsTitle.Content = title;
            txtTips.Text = msg;
            SetButton(messageBox_ExtButton);
            SetImage(messageBox_ExtImage);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, so no Close call is
            // needed here; WPF throws if the window was not shown with ShowDialog.
            DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        private void SetButton(MessageBox_ExtButton messageBox_ExtButton)
        {
            switch (messageBox_ExtButton)
            {
                // OK hides the cancel button; the other cases change only what they name.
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
                // Shows the guide link and relabels OK, while leaving the cancel button's
                // visibility as set in the XAML.
                case MessageBox_ExtButton.JmmpToGuide:
                    CloudVideoBindGuide.Visibility = Visibility.Visible;
                    btnOK.Content = "好的";
                    break;
                // ReTryCancel and any unlisted value leave the XAML defaults as they are.
                case MessageBox_ExtButton.ReTryCancel:
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置图标
        /// </summary>
        private void SetImage(MessageBox_ExtImage messageBox_ExtImage)
        {
            // None clears the icon; any value not listed leaves ImgTip unchanged.
            switch (messageBox_ExtImage)
            {
                case MessageBox_ExtImage.None:
                    ImgTip.Source = null;
                    break;
                case MessageBox_ExtImage.Information:
                    // Uri(string) requires an absolute URI, so the skin prefix must form one or
                    // this constructor throws.
                    ImgTip.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Tips.png"));
                    break;
                case MessageBox_ExtImage.Warning:
                    ImgTip.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Map/iCON_Warning_white-normal.png"));
                    break;
                case MessageBox_ExtImage.Right:
                    ImgTip.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Update_hover.png"));
                    break;
            }
        }

        private void CloudVideoBindGuide_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
            Close();
            // This runs inside the handler, so the caller's ShowDialog returns false only after
            // the guide window is closed.
            CyveNo.Views.MoreAppPage.CloudVideoBindGuideWindow guideWindow = new CyveNo.Views.MoreAppPage.CloudVideoBindGuideWindow();
            guideWindow.ShowDialog();
        }
    }
}
