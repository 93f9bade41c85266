/*
 * Volume dialog for one device. On confirm it registers a listener, then posts deviceCode, the
 * slider value and deviceBind as a set-volume request. The reply arrives through EventMgr and is
 * handled on the window's dispatcher, where success closes the window and failure shows the server
 * message.
 */
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.ViewModels;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Sets the speaker volume of a device: opens at the volume the device reported and sends the
    /// chosen one on confirm.
    /// </summary>
    public partial class CameraVolumeWindow : Window
    {
        private readonly string _deviceCode;
        private readonly int _deviceBind;

        public CameraVolumeWindow(int volumeSize, string deviceCode, int deviceBind)
        {
            InitializeComponent();
            _deviceCode = deviceCode;
            _deviceBind = deviceBind;
            volumeSlider.Value = volumeSize;
            tVolume.Text = volumeSize.ToString();
        }

        private void volumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The handler can run while InitializeComponent applies the slider's initial value,
            // before tVolume has been created.
            if (tVolume != null)
            {
                tVolume.Text = ((int)volumeSlider.Value).ToString();
            }
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", _deviceCode);
            param.Add("volumeSize", ((int)volumeSlider.Value).ToString());
            param.Add("deviceBind", _deviceBind.ToString());
            // Added before the post so that a quick reply is not missed.
            EventMgr.AddListener(S_SetCameraVolume._ID, CallBackSetCameraVolume);
            HttpMgr.SendPost(S_SetCameraVolume._ID, S_SetCameraVolume._URL, param);
        }

        private void CallBackSetCameraVolume(object obj)
        {
            // Removed first so the listener handles a single reply.
            EventMgr.RemoveListener(S_SetCameraVolume._ID, CallBackSetCameraVolume);
            S_SetCameraVolume resp = obj as S_SetCameraVolume;
            Dispatcher.Invoke(() =>
            {
                // A null or non-zero-code reply is reported and the window stays open so the user
                // can try again.
                if (resp == null || resp.code != 0)
                {
                    NetDataCommon.ShowNetMsg(resp);
                    return;
                }
                Close();
            });
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
