/*
 * Shows details of one IoT alert from an IOTAlertInfoDetailDto, with IoTAlarmDetailVM as data
 * context, and opens device-detail and related-device dialogs that receive that view model.
 * Clicking a record item downloads the alert's sound file into a local Audio folder and plays it
 * in the Media element from the download callback. When the window unloads and the originating
 * MsgMoveModel had IsMsgBar set, it raises NotifyMsgDeleteChange with that model.
 */
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DrareTra.DownLoad;
using DrareTra.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.VM;
using CyveNo.Event;

namespace CyveNo.Views.IOT
{
    /// <summary>
    /// IOTAlarmDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IOTAlarmDetailWindow : Window
    {
        /// <summary>
        /// Kept only so the Unloaded handler can pass it back in the event.
        /// </summary>
        private MsgMoveModel m_MsgMoveModel;
        private bool _IsMsgBar;
        public bool IsMsgBar
        {
            get { return _IsMsgBar; }
            set { _IsMsgBar = value; }
        }
        public IoTAlarmDetailVM VM
        {
            get { return DataContext as IoTAlarmDetailVM; }
            set { DataContext = value; }
        }

        public IOTAlarmDetailWindow(IOTAlertInfoDetailDto dto, MsgMoveModel currow)
        {
            this.InitializeComponent();
            // IsMsgBar is copied once here, so later changes to currow.IsMsgBar do not affect this
            // window.
            this.IsMsgBar = currow.IsMsgBar;
            this.m_MsgMoveModel = currow;
            VM = new IoTAlarmDetailVM(dto, IOTAlarmDetailWin, currow);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void OnRecordItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The name has one-second resolution, so two clicks within the same second target the
            // same .wav path; the same name goes to GetVoiceLocalStore three times, giving one
            // path for download, existence check and playback.
            string filename = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(VM.BullyInfo.SoundFileUrl, GetVoiceLocalStore(filename), null, null, (p1, p2) =>
            {
                // Dispatcher.Invoke runs the file check and playback on the window's own thread,
                // which owns the Media element.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        System.IO.FileInfo file = new FileInfo(GetVoiceLocalStore(filename));
                        // A missing file or one of zero length is reported instead of played; any
                        // exception thrown here, such as from building the Uri, is shown together
                        // with the sound URL.
                        if (file.Exists)
                        {
                            if (file.Length == 0)
                            {
                                MessageBox_Ext.Show("音频播放失败,文件大小为0！");
                                return;
                            }
                            else
                            {
                                Media.Source = new Uri(GetVoiceLocalStore(filename));
                                Media.Play();
                            }
                        }
                        else
                        {
                            MessageBox_Ext.Show("音频播放失败,文件下载失败！");
                        }
                    }
                    catch (Exception e1)
                    {
                        MessageBox_Ext.Show("音频播放失败 url:" + VM.BullyInfo.SoundFileUrl + " reason：" + e1.Message);
                    }

                });
            }));

        }
        private string GetVoiceLocalStore(string voicename)
        {
            // Creates the Audio folder under DownLoadFilePath on demand, so each call may touch
            // the disk. Example: DownLoadFilePath "D:\Files" and name "x" give
            // "D:\Files\Audio\x.wav".
            string savepath = SaveSettingData.DownLoadFilePath + "\\" + "Audio" + "\\";
            if (!Directory.Exists(savepath))
                Directory.CreateDirectory(savepath);

            return savepath + voicename + ".wav";
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btn_ShowIotDetail_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons pass this window's VM and open modally, so this window is blocked until
            // the child closes.
            IoTDeviceDetailWindow window = new IoTDeviceDetailWindow(this.VM);
            window.ShowDialog();
        }

        private void btn_ShowRelDevice_Click(object sender, RoutedEventArgs e)
        {
            IotRelDeviceWindow window = new IotRelDeviceWindow(this.VM);
            window.ShowDialog();
        }

        private void IOTAlarmDetailWin_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsMsgBar)
            {
                // Only windows whose MsgMoveModel had IsMsgBar set raise the event; the false
                // argument is passed as is.
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, m_MsgMoveModel, false);
            }
        }
    }
}
