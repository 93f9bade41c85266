/*
 * Shows a modal tip with a title, a message, button labels chosen from MessageBox_ExtButton and an
 * optional icon, plus an overload that takes custom button texts and an OK callback. Every
 * constructor calls InitializeComponent first, because the named elements exist only after that
 * call. OK runs the callback and then sets DialogResult to true. Cancel and the cloud-video guide
 * link set it to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// frmTipPro.xaml 的交互逻辑
    /// </summary>
    public partial class frmTipPro : Window
    {
        private Action _okCallBack = null;

        /// <summary>
        /// Title, buttons and icon keep their XAML defaults here; each later overload adds one more
        /// setting.
        /// </summary>
        public frmTipPro(string msg)
        {
            InitializeComponent();
            this.txtTips.Text = msg;
        } 
        public frmTipPro(string msg,string title)
        {
            InitializeComponent();
            this.lblTipsTitle.Content = title;
            this.txtTips.Text = msg;
        } 
        public frmTipPro(string msg,string title , MessageBox_ExtButton messageBox_ExtButton)
        {
            InitializeComponent();
            this.lblTipsTitle.Content = title;
            this.txtTips.Text = msg;
            SetButton(messageBox_ExtButton);
        }
        public frmTipPro(string msg,string title , MessageBox_ExtButton messageBox_ExtButton,MessageBox_ExtImage messageBox_ExtImage)
        {
            InitializeComponent();
            this.lblTipsTitle.Content = title;
            this.txtTips.Text = msg;
            SetButton(messageBox_ExtButton);
            SetImage(messageBox_ExtImage);
        }
        /// <summary>
        /// SetButton runs before the custom texts are applied. A non-blank okMsg or canelMsg
        /// replaces the label set by the button style, and a blank one keeps it: YesNo with okMsg
        /// "" and canelMsg "Later" shows 是 and Later. Without a style argument, OKCancel is used
        /// and the cancel button is shown.
        /// </summary>
        public frmTipPro(string msg, string title,string canelMsg,string okMsg,Action okCallBack, MessageBox_ExtButton messageBox_ExtButton= MessageBox_ExtButton.OKCancel)
        {
            InitializeComponent();
            this.lblTipsTitle.Content = title;
            this.txtTips.Text = msg;
            SetButton(messageBox_ExtButton);
            this.btnOK.Content = string.IsNullOrWhiteSpace(okMsg)?btnOK.Content: okMsg;
            this.btnCanel.Content = string.IsNullOrWhiteSpace(canelMsg)?btnCanel.Content: canelMsg;
            // Kept for btnOK_Click; when it is null, OK only sets the dialog result.
            this._okCallBack = okCallBack;
        }

        #region 事件监听
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only text taller than 53.34 grows the window, by the excess, so an ActualHeight of
            // 70 adds 16.66. This waits for Loaded because ActualHeight is zero before layout.
            if (txtTips.ActualHeight > 53.34)
                this.Height += txtTips.ActualHeight - 53.34;
        }

        /// <summary>  
        /// 响应鼠标移动事件，移动窗体  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held and throws otherwise, so the press is
            // checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //拖动窗体  
                this.DragMove();
            }
        }

        /// <summary>  
        /// 关闭窗口  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The callback runs before DialogResult is set, because that assignment closes the
            // dialog.
            this._okCallBack?.Invoke();
            this.DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 设置按钮
        /// </summary>
        /// <param name="messageBox_ExtButton"></param>
        private void SetButton(MessageBox_ExtButton messageBox_ExtButton) 
        {
            // Cases change only the properties they name, and unlisted values keep the XAML
            // defaults. OK and IKnow hide the cancel button, while JmmpToGuide leaves it as the
            // XAML sets it.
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
                case MessageBox_ExtButton.ToBuyCancel:
                    btnCanel.Visibility = Visibility.Visible;
                    btnOK.Content = "去订购";
                    break;
                case MessageBox_ExtButton.ToBindCancel:
                    btnCanel.Visibility = Visibility.Visible;
                    btnOK.Content = "去绑定";
                    break;
                case MessageBox_ExtButton.IKnow:
                    btnCanel.Visibility = Visibility.Collapsed;
                    btnOK.Content = "我知道了";
                    break;
                default:
                    break;
            }
        }

        private void SetImage(MessageBox_ExtImage messageBox_ExtImage)
        {
            // None clears the icon, and unlisted values keep the XAML source. Uri(string) accepts
            // only absolute URIs, so the skin prefix must make the path absolute.
            switch (messageBox_ExtImage)
            {
                case MessageBox_ExtImage.None:
                    ImgTip.Source = null;
                    break;
                case MessageBox_ExtImage.Information:
                    ImgTip.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/iCON_Tips.png"));
                    break;
                case MessageBox_ExtImage.Warning:
                    ImgTip.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/iCON_Warning_white-normal.png"));
                    break;
                case MessageBox_ExtImage.Right:
                    ImgTip.Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/iCON_Update_hover.png"));
                    break;
            }
        }
        #endregion

        private void CloudVideoBindGuide_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The tip closes before the guide opens, and ShowDialog then blocks here until the
            // guide window closes.
            this.DialogResult = false;
            this.Close();
            MoreAppPage.CloudVideoBindGuideWindow cloudVideoBindGuideWindow = new MoreAppPage.CloudVideoBindGuideWindow();
            cloudVideoBindGuideWindow.ShowDialog();
        }
    }
}
