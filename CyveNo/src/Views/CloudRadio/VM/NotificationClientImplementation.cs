/*
 * Logs audio-device notifications that Windows delivers through NAudio's IMMNotificationClient. A
 * device state change, an added or removed device, and a change of default device each write one
 * formatted line to the log. Property-value changes are received but ignored.
 */
using DrareTra.Helpers;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 音频设备状态: 接收系统音频设备的插拔、默认设备切换等通知并写入日志
    /// </summary>
    public class NotificationClientImplementation : IMMNotificationClient
    {
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            // newState is written by its enum name, for example Active or Unplugged.
            LogHelper.WriteLog(string.Format("音频设备状态变化: {0}, {1}", deviceId, newState));
        }

        public void OnDeviceAdded(string pwstrDeviceId)
        {
            LogHelper.WriteLog(string.Format("音频设备接入: {0}", pwstrDeviceId));
        }

        public void OnDeviceRemoved(string deviceId)
        {
            LogHelper.WriteLog(string.Format("音频设备移除: {0}", deviceId));
        }

        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
            LogHelper.WriteLog(string.Format("默认音频设备变化: {0}, {1}, {2}", flow, role, defaultDeviceId));
        }

        public void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key)
        {
        }
    }
}
