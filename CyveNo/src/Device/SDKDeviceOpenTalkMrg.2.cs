/*
 * Tracks the uids of devices that have an open talk session, and owns the one microphone capture
 * they share. Add and Remove keep the list free of duplicates. Start creates the capture only if
 * at least one uid is listed, and Close releases it only once the list is empty. Callers therefore
 * Add before Start and Remove before Close.
 */
using LumiSoft.Net.Media;
using System.Collections.Generic;

namespace CyveNo.Device
{
    public static class SDKDeviceOpenTalkMrg
    {
        public static AudioIn _audioInSDK;
        public static List<string> _SDKDeviceList = new List<string>();
        public static byte[] _bytes = new byte[1024];
        /// <summary>
        /// 添加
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
        /// 删除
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
        /// 是否包含
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static bool Contains(string uid)
        {
            return _SDKDeviceList.Contains(uid);
        }


        public static void Start()
        {
            if (_SDKDeviceList.Count == 0) return;

            if (_audioInSDK == null)
            {
                // Opens the first audio input device at 8000 Hz, 16 bits per sample, mono.
                _audioInSDK = new AudioIn(AudioIn.Devices[0], 8000, 16, 1);
            }
        }

        public static void Close()
        {
            // While any device is still listed, the shared capture stays open.
            if (_SDKDeviceList.Count > 0) return;
            if (_audioInSDK != null)
            {
                _audioInSDK.Close();
                _audioInSDK.Dispose();
                _audioInSDK = null;
            }
        }

    }
}
