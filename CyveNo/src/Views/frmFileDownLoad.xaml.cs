/*
 * Download window for the logged-in account's folder under the user's Documents. At load it builds
 * that folder path and shows the download grid if any file sits three directory levels below the
 * folder, and otherwise shows the no-data control. The open button creates the folder if it is
 * missing and opens it in Explorer, logging any error. Holding the left button while the mouse
 * moves drags the window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// 文件下载窗口
    /// </summary>
    public partial class frmFileDownLoad : Window
    {
        /// <summary>
        /// Set in FileDownLoad_Loaded and read by HasCurrentFile and btnOpenDir_Click.
        /// </summary>
        private string CurrentDirPath = "";

        public frmFileDownLoad()
        {
            InitializeComponent();
        }

        private void FileDownLoad_Loaded(object sender, RoutedEventArgs e)
        {
            // For example Documents\<assembly name>\DownLoad\<mobileName>.
            CurrentDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\DownLoad\\" + IModelDataHandle.RunData.RunDataMgr.login.mobileName;
            if (HasCurrentFile())
            {
                dgvVideoDownLoad.Visibility = Visibility.Visible;
                uc_FileDownLoadNotData.Visibility = Visibility.Hidden;
                return;
            }
            dgvVideoDownLoad.Visibility = Visibility.Hidden;
            uc_FileDownLoadNotData.Visibility = Visibility.Visible;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 打开下载目录
        /// </summary>
        private void btnOpenDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string dirPath = CurrentDirPath;
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                // The path is quoted so that a folder name with spaces reaches Explorer as a
                // single argument.
                Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = "\"" + dirPath + "\"", Verb = "runas" });
            }
            catch (Exception ex)
            {
                // Errors from creating the folder or starting Explorer are logged and not
                // rethrown.
                DrareTra.Helpers.LogHelper.WriteLog(" btnOpenDir_Click：" + ex.Message, DrareTra.Helpers.LogType.Error, "", "");
            }
        }

        /// <summary>
        /// 下载目录下第四层是否存在文件
        /// </summary>
        private bool HasCurrentFile()
        {
            if (!Directory.Exists(CurrentDirPath))
            {
                return false;
            }
            // Only files exactly three levels down count: root\a\b\c\x.mp4 makes this true, while
            // root\a\b\x.mp4 or a file directly in root does not.
            foreach (string firstDir in Directory.GetDirectories(CurrentDirPath))
            {
                foreach (string secondDir in Directory.GetDirectories(firstDir))
                {
                    foreach (string thirdDir in Directory.GetDirectories(secondDir))
                    {
                        if (Directory.GetFiles(thirdDir).Length != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
