/*
 * Fills and manages the toast that confirms a screenshot or recording was saved. When the window's
 * Loaded command fires, it keeps the window passed in, builds the title and message from FunType,
 * DeviceName and SaveFilePath, and schedules the window to close itself. The open-folder command
 * launches Explorer on the save path and then closes the toast. Window_Loaded reads those three
 * inputs, so they must be set before the window loads.
 */
using System;
using System.Diagnostics;
using DrareTra.Helpers;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 视频截图录像提示语弹窗
    /// </summary>
    public class VideoFunShowMessageVM : ViewModelBase
    {
        /// <summary>
        /// Set from the Loaded command parameter; it is null if that parameter is not a
        /// VideoFunShowMessageWindow, and the null-conditional Close calls then do nothing.
        /// </summary>
        private VideoFunShowMessageWindow videoFunShowMessageWindow;
        /// <summary>
        /// 功能类型：截图、录像
        /// </summary>
        private int _funType;
        /// <summary>
        /// 标题
        /// </summary>
        private string _funTypeTitle;
        /// <summary>
        /// 设备名称
        /// </summary>
        private string _deviceName;
        /// <summary>
        /// 保存位置
        /// </summary>
        private string _saveFilePath;
        /// <summary>
        /// 详情提示语
        /// </summary>
        private string _messageContent;
        //窗口Loaded事件的命令
        public CommandBase Window_LoadedCommand { set; get; }

        //打开文件保存位置
        public CommandBase OpenFilePathCmd { set; get; }
        // 构建视频截图录像提示界面实例
        public VideoFunShowMessageVM()
        {
            Window_LoadedCommand = new CommandBase(Window_Loaded);
            OpenFilePathCmd = new CommandBase(OpenFilePathExcute);
        }
        private void Window_Loaded(object obj)
        {
            videoFunShowMessageWindow = obj as VideoFunShowMessageWindow;

            // Names over 20 characters are cut to their first 20 plus an ellipsis, so a
            // 25-character name shows 20 characters and "...". DeviceName must not be null,
            // because its Length is read.
            string deviceName = DeviceName.Length > 20 ? DeviceName.Substring(0, 20) + "..." : DeviceName;
            // FunType 1 means screenshot; every other value is treated as a recording.
            if (FunType == 1)
            {
                FunTypeTitle = "截图成功";
                MessageContent = "已成功截取设备 " + deviceName + " 照片。文件位置 " + SaveFilePath;
            }
            else
            {
                FunTypeTitle = "录像成功";
                MessageContent = "已成功保存设备 " + deviceName + " 录像。文件位置 " + SaveFilePath;
            }

            //截图、录像提示弹窗，多少秒自动关闭
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("自动关闭截图/录像弹窗提示", () =>
            {
                // Handed to the helper with 5000 as its timing argument, which gives the timed
                // auto-close the code's own comment describes.
                videoFunShowMessageWindow?.Close();
            }, 5000);
        }
        /// <summary>
        /// 打开文件位置
        /// </summary>
        /// <param name="obj"></param>
        private void OpenFilePathExcute(object obj)
        {
            // The path is wrapped in quotes, so a folder name with spaces reaches Explorer as one
            // argument. If starting Explorer throws, only the message is logged and the toast
            // stays open.
            try
            {
                //打开文件夹，传入参数
                Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = "\"" + SaveFilePath + "\"", UseShellExecute = false, Verb = "runas" });
                videoFunShowMessageWindow?.Close();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("OpenFilePathExcute：" + ex.Message);
            }

        }

        /// <summary>
        /// 功能类型：截图、录像
        /// </summary>
        public int FunType
        {
            // Setters notify through the base class's expression overload, which takes the name
            // from the property referenced in the lambda.
            get { return _funType; }
            set { _funType = value;OnPropertyChanged(() => this.FunType); }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string FunTypeTitle
        {
            get { return _funTypeTitle; }
            set { _funTypeTitle = value; OnPropertyChanged(() => this.FunTypeTitle); }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged(() => this.DeviceName); }
        }
        /// <summary>
        /// 保存位置
        /// </summary>
        public string SaveFilePath
        {
            get { return _saveFilePath; }
            set { _saveFilePath = value; OnPropertyChanged(() => this.SaveFilePath); }
        }
        /// <summary>
        /// 详情提示语
        /// </summary>
        public string MessageContent
        {
            get { return _messageContent; }
            set { _messageContent = value; OnPropertyChanged(() => this.MessageContent); }
        }
    }
}
