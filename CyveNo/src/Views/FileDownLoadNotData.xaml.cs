/*
 * Code-behind for the placeholder control shown when the download list has no files; its close
 * handler is empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// 下载列表无数据
    /// </summary>
    public partial class FileDownLoadNotData : UserControl
    {
        public FileDownLoadNotData()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
