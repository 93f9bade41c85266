/*
 * Shows one alarm AI picture for a device. On load it registers a listener and posts the device
 * code and image object id to the picture endpoint. The reply callback either fetches the image
 * bytes on a background task and displays them, or closes the window. The returned URL is kept so
 * the save button, shown only after a successful reply, can download the same picture to a chosen
 * .png path. The listener is removed when the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IModelDataHandle;
using IModelDataHandle.NetData.AlroRen;
using DrareTra.DownLoad;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views
{
    /// <summary>
    /// ViewPictureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ViewPictureWindow : Window
    {
        /// <summary>
        /// imgData is sent to the server as imageObjectId; it is an identifier, not image bytes.
        /// </summary>
        public ViewPictureWindow(string imgData, string _deviceCode)
        {
            pictureInfo = imgData;
            deviceCode = _deviceCode;
            InitializeComponent();
        }

        private string pictureInfo;
        private string deviceCode;
        /// <summary>
        /// Set from the server reply on the UI thread. Until then it is empty, and DoneBtn_Click
        /// does nothing.
        /// </summary>
        private string imgUrl;

        /// <summary>
        /// 主窗口是否激活Load事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewPictureWindow_Load(object sender, RoutedEventArgs e)
        {
            // Registered before the post, so the callback is in place when the reply event fires.
            EventMgr.AddListener(S_GetAlarmAIMessagePicture_Pro._ID, CallBackGetAlarmAIMessagePicture);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", deviceCode);
            dic.Add("imageObjectId", pictureInfo);
            HttpMgr.SendPost(S_GetAlarmAIMessagePicture_Pro._ID, S_GetAlarmAIMessagePicture_Pro._URL, dic);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ViewPictureWin_Closing(object sender, CancelEventArgs e)
        {
            //主窗口是否激活Close事件
            EventMgr.RemoveListener(S_GetAlarmAIMessagePicture_Pro._ID, CallBackGetAlarmAIMessagePicture);
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            if(!string.IsNullOrWhiteSpace(imgUrl))
            {
                // The suggested file name is the current local time as a 14-digit yyyyMMddHHmmss
                // string.
                SaveFileDialog sfd = new SaveFileDialog
                {
                    Title = "保存为:",
                    RestoreDirectory = true,
                    Filter = "图片文件(*.png)|*.png",
                    FileName = DateTime.Now.ToString("yyyyMMddHHmmss")
                };
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = sfd.FileName;

                    int downloadHandle = DownLoadMgr.CreateAndStartDownLoad(imgUrl, fileName, null, this.CallBackDownLoadProgress, this.CallBackDownLoadCompleted);
                    // A handle of 0 means the download could not be started; otherwise the result
                    // arrives through the two callbacks below.
                    if(downloadHandle == 0)
                    {
                        MessageBox_Ext.Show("请求下载失败！");
                    }
                }
            }
            
        }

        private void CallBackDownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
        {
        }

        /// <summary>
        /// Both messages go through the dispatcher so they are shown on the UI thread, whichever
        /// thread raises completion.
        /// </summary>
        private void CallBackDownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
        {
            if (pEvent.Cancelled || pEvent.Error != null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    MessageBox_Ext.Show("下载出错！" + pEvent.Error.Message.ToString());
                    return;
                });
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    MessageBox_Ext.Show("下载完成！");
                    return;
                });
            }
        }

        private void CallBackGetAlarmAIMessagePicture(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_GetAlarmAIMessagePicture_Pro result = pArg as S_GetAlarmAIMessagePicture_Pro;
            // A code of 0 means success. Any other code passes the result to
            // NetDataCommon.ShowNetMsg and closes the window.
            if (result.code == 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    imgUrl = result.imageUrl;
                    DoneBtn.Visibility = System.Windows.Visibility.Visible;
                    // The fetch runs on a thread-pool task, and any exception becomes null, so a
                    // failed fetch ends in the message below instead of escaping.
                    var backUpTask = Task.Run(() =>
                    {
                        try
                        {
                            return HttpMgr.GetImageFromResponse(imgUrl);
                        }
                        catch
                        {
                            return null;
                        }
                    });
                    // The awaiter captures the dispatcher's synchronization context from inside
                    // Invoke, so this continuation runs on the UI thread and can set the image
                    // control directly.
                    backUpTask.GetAwaiter().OnCompleted(() =>
                    {
                        if (backUpTask.Result != null)
                        {
                            // The stream is not disposed here; with BitmapCacheOption.Default the
                            // frame may still read from it.
                            MemoryStream imageStream = new MemoryStream(backUpTask.Result);
                            ImgAIFace.Source = BitmapFrame.Create(imageStream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            ImgLoading.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            MessageBox_Ext.Show("获取图片信息失败，请稍后再试！");
                            this.Close();
                        }
                    });
                });
            }
            else
            {
                NetDataCommon.ShowNetMsg(result);
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                    return;
                });
            }
        }
    }
}
