/*
 * Keeps a static list of device uids that use talk, plus a single shared audio input that lives
 * while the list is not empty. Add and Remove keep each uid at most once. Start creates the input
 * only when at least one uid is listed and no input exists yet. Close releases it only once the
 * list is empty, so callers must Remove their uid before calling Close.
 */
using LumiSoft.Net.Media;
using System;
using System.Collections.Generic;

namespace CyveNo.Device
{
    public static class SDKDeviceOpenTalkMrg
    {
        /// <summary>
        /// Uids with talk in use. Add checks for an existing entry first, so each uid appears at
        /// most once.
        /// </summary>
        public static List<string> _SDKDeviceList = new List<string>();
        /// <summary>
        /// The single shared capture object. It is null until Start creates it and is set back to
        /// null by Close.
        /// </summary>
        public static AudioIn _audioInSDK = null;

        public static byte[] _bytes = new byte[1024];
        #region Method


        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="uid"></param>
        public static void Add(string uid)
        {
            if (!_SDKDeviceList.Contains(uid))
            {
                _SDKDeviceList.Add(uid);
            }
        }

        /// <summary>
        /// 移除设备
        /// </summary>
        /// <param name="uid"></param>
        public static void Remove(string uid)
        {
            if (_SDKDeviceList.Contains(uid))
            {
                _SDKDeviceList.Remove(uid);
            }
        }

        /// <summary>
        /// 返回是否存储设备
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static bool Contains(string uid)
        {
            return _SDKDeviceList.Contains(uid);
        }

        /// <summary>
        /// 启动 对讲
        /// </summary>
        public static void Start()
        {
            // With no registered device there is no capture to start, so an empty list leaves the
            // input untouched.
            if (_SDKDeviceList.Count == 0)
            {
                return;
            }

            // An existing input is reused, so calling Start again for another device does not open
            // a second capture.
            if (_audioInSDK == null)
            {
                // Opens the first capture device at 8000 Hz, 16 bits and 1 channel, which comes to
                // 8000 × 2 = 16000 bytes of PCM per second.
                _audioInSDK = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void Close()
        {
            // While any uid is still listed, the shared input stays open for that device.
            if (_SDKDeviceList.Count > 0)
            {
                return;
            }
            if (_audioInSDK != null)
            {
                _audioInSDK.Close();
                _audioInSDK.Dispose();
                // Setting the field back to null lets the next Start create a new input.
                _audioInSDK = null;
            }

        }
        #endregion

    }
}
