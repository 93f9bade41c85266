/*
 * Shows a modal tip whose text is msg, then count, then msg2 in a rich text box, with the digits
 * of count drawn in their own brush: #F14B4A when count is zero, otherwise a brush chosen from the
 * current skin style. The two TextPointer search helpers find the start and end of those digits so
 * that a TextRange can be coloured. The constructor then sets the button labels, button visibility
 * and the icon from the two enum arguments. OK, Cancel or the cloud-video guide link end the
 * dialog through DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// frmEmphasizeTipPro.xaml 的交互逻辑
    /// </summary>
    public partial class frmEmphasizeTipPro : Window
    {
        /// <summary>
        /// Optional action that btnOK_Click runs just before the dialog result is set; it stays
        /// null unless it is assigned.
        /// </summary>
        private Action _okCallBack = null;

        public frmEmphasizeTipPro(string msg,int count,string msg2,string title , MessageBox_ExtButton messageBox_ExtButton,MessageBox_ExtImage messageBox_ExtImage)
        {
            InitializeComponent();
            this.lblTipsTitle.Content = title;
            txtTips.AppendText(msg);
            txtTips.AppendText(count.ToString());
            txtTips.AppendText(msg2);
            // The range covers the first match of the count text, searched from the start of the
            // document. If msg already contains the same digits, for example msg "page 2 of" with
            // count 2, that earlier occurrence is the one coloured.
            TextRange range = new TextRange(FindWordFromPosition(this.txtTips.Document.ContentStart, count.ToString()), FindWordEndFromPosition(this.txtTips.Document.ContentStart, count.ToString()));
            if (count == 0)
                range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#F14B4A")));
            else
            {
                // With a non-blank skin name, only ChineseRedStyle, StarryGreyStyle and
                // TelecomBlueStyle set a brush, and any other name leaves the count in the default
                // foreground; a blank name falls back to #3A68FF.
                string currentSkinStyle = SkinHelper.GetCurrentSkinStyle();
                if (!string.IsNullOrWhiteSpace(currentSkinStyle))
                {
                    if (currentSkinStyle == SkinThemeStyle.ChineseRedStyle.ToString())
                    {
                        range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#2246FF")));
                    }
                    else if (currentSkinStyle == SkinThemeStyle.StarryGreyStyle.ToString())
                    {
                        range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3A68FF")));
                    }
                    else if (currentSkinStyle == SkinThemeStyle.TelecomBlueStyle.ToString())
                    {
                        range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#2246FF")));
                    }
                }
                else
                {
                    range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3A68FF")));
                }
            }
            SetButton(messageBox_ExtButton);
            SetImage(messageBox_ExtImage);
        }

        /// <summary>
        /// Steps forward through context positions. At the first text run that contains word, it
        /// returns a pointer at the start of the word's first occurrence in that run. It returns
        /// null if the walk passes the end without a match. Runs are searched one at a time, so a
        /// word split across two runs is not matched.
        /// </summary>
        TextPointer FindWordFromPosition(TextPointer position, string word)
        {
            while (position != null)
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int index = position.GetTextInRun(LogicalDirection.Forward).IndexOf(word);
                    if (index < 0) { position = position.GetNextContextPosition(LogicalDirection.Forward); continue; }
                    position = position.GetPositionAtOffset(index);
                    break;
                }
                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
            return position;
        }
        /// <summary>
        /// Works like FindWordFromPosition but moves forward by the match index plus word.Length,
        /// which gives a pointer just past the word. For the run "total 3 items" and word "3",
        /// IndexOf gives 6, and adding the length 1 gives offset 7, right after the 3.
        /// </summary>
        TextPointer FindWordEndFromPosition(TextPointer position, string word)
        {
            while (position != null)
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int index = position.GetTextInRun(LogicalDirection.Forward).IndexOf(word);
                    index = index + word.Length;
                    if (index < 0) { position = position.GetNextContextPosition(LogicalDirection.Forward); continue; }
                    position = position.GetPositionAtOffset(index);
                    break;
                }
                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
            return position;
        }

        #region 事件监听
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only text taller than 53.34 enlarges the window, and only by the excess: an
            // ActualHeight of 80 adds 26.66 to Height. This needs measured layout, so it runs on
            // Loaded rather than in the constructor.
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
            // DragMove throws unless the left button is held down, so the press is checked first.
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
            // Setting DialogResult closes a window opened with ShowDialog, so the callback runs
            // while the dialog is still open.
            this._okCallBack?.Invoke();
            this.DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            // Reports false to the ShowDialog caller.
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
            // Each case changes only the properties it names. Unlisted values, and any property a
            // case leaves alone, keep the XAML defaults. For JmmpToGuide the guide link is shown,
            // and the cancel button keeps its XAML visibility.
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
            // None clears the icon, and any unlisted value keeps the XAML source. Each path is the
            // skin directory prefix plus a file name, and Uri(string) accepts only absolute URIs,
            // so the prefix must supply the scheme and root.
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
            // The tip closes before the guide opens, and ShowDialog then blocks this handler until
            // the guide window is closed.
            this.DialogResult = false;
            this.Close();
            MoreAppPage.CloudVideoBindGuideWindow cloudVideoBindGuideWindow = new MoreAppPage.CloudVideoBindGuideWindow();
            cloudVideoBindGuideWindow.ShowDialog();
        }
    }
}
