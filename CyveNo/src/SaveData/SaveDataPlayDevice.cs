/*
 * Tracks device identifiers in three collections: a static uid set in AddDeviceByCTEI, a static
 * list of playing devices, and an instance slot list allPlays that belongs to SaveData and is
 * persisted with it. The static helpers ignore duplicates, and the playing-list helpers also
 * ignore null or empty ids. The slot list keeps positions: clearing blanks entries instead of
 * removing them, so an index stays meaningful between SetPlayDevice and GetPlayDevice.
 */
using IModelDataHandle.ResponseModel;
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Enums;

namespace CyveNo.SaveData
{
    public class AddDeviceByCTEI
    {
        //辅助
        public static List<string> uidList = new List<string>();

        /// <summary>
        /// Adding a uid that is already present does nothing, so the list behaves as a set.
        /// </summary>
        public static void Add(string uid)
        {
            if(!uidList.Contains(uid))
            uidList.Add(uid);
        }

        /// <summary>
        /// Returns true only when the uid was present and removed; an absent uid leaves the list
        /// unchanged and returns false.
        /// </summary>
        public static bool Remove(string uid)
        {
            bool b = false;
            if (uidList.Contains(uid))
                b = uidList.Remove(uid);
            return b;
        }

        public static bool Contrains(string uid)
        {
            bool b = false;
            if (uidList.Contains(uid))
            {
                return true;
            }
            return b;
        }
    }

    public class SaveDataPlayDevice
    {
        public SquaredMode ChooseSquared;

        public List<string> allPlays = new List<string>();

        static List<string> m_playingDeviceList = new List<string>();
        public static string g_playBackDevice = String.Empty;//回放设备uid

        /// <summary>
        /// Hands out the live static list, not a copy, so a caller that modifies it changes the
        /// shared state.
        /// </summary>
        public static List<string> GetPlayingDeviceList()
        {
            return m_playingDeviceList;
        }

        public static bool Contains(string id)
        {
           return  m_playingDeviceList.Contains(id);
        }

        public static void AddPlayingDeviceList(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;
            if (!m_playingDeviceList.Contains(id))
                m_playingDeviceList.Add(id);
        }

        public static void RemovePlayingDeviceList(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;
            if (m_playingDeviceList.Contains(id))
                m_playingDeviceList.Remove(id);
        }

        /// <summary>
        /// 保存播放设备，并相应更新播放四格列表内容
        /// </summary>
        public void SetPlayDevice(int pIndex,string pDeviceCode)
        {
            // A negative index means start over: every slot is blanked and the device goes into
            // slot 0, e.g. slots [A, B] with index -1 become [X, ""].
            if(pIndex < 0)
            {
                pIndex = 0;
                Clear();
            }
            // An index past the end appends at the next free position rather than at pIndex, e.g.
            // with two slots, index 5 stores the device at index 2.
            if(pIndex>=allPlays.Count)
            {
                allPlays.Add(pDeviceCode);
                return;
            }
            allPlays[pIndex] = pDeviceCode;
        }

        public string GetPlayDevice(int pIndex)
        {
            // A negative index returns the first non-empty slot, or an empty string when every
            // slot is blank or there are none.
            if (pIndex < 0)
            {
                return GetFirstPlayDevice();
            }
            if (pIndex >= allPlays.Count)
            {
                return string.Empty;
            }
            return allPlays[pIndex];
        }

        public string GetFirstPlayDevice()
        {
            for (int i = 0; i < allPlays.Count; i++)
            {
                if (!string.IsNullOrEmpty(allPlays[i]))
                {
                    return allPlays[i];
                }
            }
            return string.Empty;
        }

        public bool DeviceInPlay(string pDeviceCode)
        {
            foreach (var deviceCode in allPlays)
            {
                // A null or empty code never matches, even when blank slots exist.
                if (!string.IsNullOrEmpty(pDeviceCode) && pDeviceCode.Equals(deviceCode))
                {
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            // Count stays unchanged so later indexes still address the same slots.
            for (int i = 0; i < allPlays.Count; i++)
            {
                allPlays[i] = string.Empty;
            }
        }

        public static void ClearPlayingDeviceList()
        {
            m_playingDeviceList.Clear();
        }
    }
}
