/*
 * Shows a short-lived notice after a device screenshot or recording is saved. Callers set FunType,
 * DeviceName and SaveFilePath, then the loaded command passes in the window. Window_Loaded keeps
 * that window, builds FunTypeTitle and MessageContent once from those values, and queues the
 * window's close. OpenFilePathCmd starts Explorer with the saved path and closes the same stored
 * window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using CyveNo.Views;
using DrareTra.Helpers;
using CyveNo.Models;

namespace CyveNo.ViewModels
{
    public class VideoFunShowMessageVM : ViewModelBase
    {
        /// <summary>
        /// Set only in Window_Loaded, so both close calls do nothing before loading or when the
        /// loaded parameter is another type, since as then yields null.
        /// </summary>
        private VideoFunShowMessageWindow videoFunShowMessageWindow = null;
        #region 命令及事件
        /// <summary>
        /// loaded命令
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 打开文件所在路径命令
        /// </summary>
        public CommandBase OpenFilePathCmd { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public VideoFunShowMessageVM()
        {
            //loaded事件
            this.Window_LoadedCommand = new CommandBase(this.Window_Loaded);
            this.OpenFilePathCmd = new CommandBase(this.OpenFilePathExcute);
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="obj">传递参数（窗口本身）</param>
        private void Window_Loaded(object obj)
        {
            videoFunShowMessageWindow = obj as VideoFunShowMessageWindow;
            // Names longer than 20 characters are cut: a 25-character name becomes its first 20
            // characters plus "...". DeviceName must not be null here, since Length is read.
            string deviceNameTmp = DeviceName.Length > 20 ? (DeviceName.Substring(0, 20) + "...") : DeviceName;
            // Only FunType 1 gives the screenshot text; any other value, including 0 when never
            // set, gives the recording text.
            if (FunType == 1)
            {
                this.FunTypeTitle = "截图成功";
                this.MessageContent = "已成功截取设备 " + deviceNameTmp + " 照片。文件位置 " + SaveFilePath;
            }
            else
            {
                this.FunTypeTitle = "录像成功";
                this.MessageContent = "已成功保存设备 " + deviceNameTmp + " 录像。文件位置 " + SaveFilePath;
            }

            //异步自动关闭截图/录像弹窗提示
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("自动关闭截图/录像弹窗提示", () =>
            {
                // Handed to AsyncExecuteUIHelper with a 5000 argument; it reads the field when it
                // runs.
                videoFunShowMessageWindow?.Close();
            }, 5000);
        }

        /// <summary>
        /// 打开文件所在本地路径并自动关闭弹窗
        /// </summary>
        /// <param name="obj"></param>
        private void OpenFilePathExcute(object obj)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("Explorer.exe");
                // Double quotes are removed and the result wrapped in quotes, so a path with
                // spaces reaches Explorer as one argument; a null path becomes two empty quotes.
                psi.Arguments = "\"" + (SaveFilePath ?? string.Empty).Replace("\"", string.Empty) + "\"";
                psi.UseShellExecute = false;
                psi.Verb = "runas";
                Process.Start(psi);
                videoFunShowMessageWindow?.Close();
            }
            catch (Exception ex)
            {
                // A failed start is only logged, and the window is not closed on this path.
                LogHelper.WriteLog("OpenFilePathExcute：" + ex.Message, LogType.Error, "", "");
            }
        }

        #endregion

        #region 属性信息
        private int _funType;
        public int FunType
        {
            get { return _funType; }
            set
            {
                _funType = value;
                this.OnPropertyChanged(() => FunType);
            }
        }
        private string  _funTypeTitle;
        public string FunTypeTitle
        {
            get { return _funTypeTitle; }
            set
            {
                _funTypeTitle = value;
                this.OnPropertyChanged(() => FunTypeTitle);
            }
        }
        private string  _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                this.OnPropertyChanged(() => DeviceName);
            }
        }
        private string _saveFilePath;
        /// <summary>
        /// 截图/录像文件保存路径。
        /// </summary>
        public string SaveFilePath
        {
            get { return _saveFilePath; }
            set
            {
                _saveFilePath = value;
                this.OnPropertyChanged(() => SaveFilePath);
            }
        }
        private string _messageContent;
        /// <summary>
        /// 截图文件保存位置文字
        /// </summary>
        public string MessageContent
        {
            get { return _messageContent; }
            set
            {
                _messageContent = value;
                this.OnPropertyChanged(() => MessageContent);
            }
        }

        #endregion
    }
}
