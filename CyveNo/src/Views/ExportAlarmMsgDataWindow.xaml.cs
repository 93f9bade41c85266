/*
 * Collects a comma-separated list of email addresses in a dialog and checks each one against a
 * loose pattern. The dialog closes with DialogResult true only when every entry passes, and the
 * caller then reads the parsed addresses from the public emailList.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
  

    /// <summary>
    /// ExportAlarmMsgDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExportAlarmMsgDataWindow : Window
    {
        /// <summary>
        /// Cleared at the start of each OK press, so it only holds the entries from the latest
        /// attempt, whether that attempt passed or not.
        /// </summary>
        public List<string> emailList = new List<string>();

        public ExportAlarmMsgDataWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 主窗口是否激活Load事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //拖动窗口
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            emailList.Clear();
            string emails = txtEmails.Text;
            if (string.IsNullOrWhiteSpace(emails))
            {
                MessageBox_Ext.Show("请输入邮箱地址！");
                return;
            }
            if (emails.Contains(","))
            {
                string[] es = emails.Split(new char[] { ',' });
                emailList.AddRange(es);
            }
            else
            {
                emailList.Add(emails);
            }
            foreach (var email in emailList)
            {
                if (!IsEmail(email))
                {
                    MessageBox_Ext.Show(email+"邮箱地址不合法！");
                    return;
                }
            }
            // Setting DialogResult closes a window that was opened with ShowDialog.
            this.DialogResult = true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 检查一个字符串是否是邮箱地址格式。
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public bool IsEmail(string email)
        {
            email = email.Trim();
            return Regex.IsMatch(email, @"^.+@.+\..+$");
        }
    }
}
