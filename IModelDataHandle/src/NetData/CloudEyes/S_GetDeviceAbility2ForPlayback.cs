using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// getDeviceAbility2 asked by the playback tile before it lists recordings: the same request
    /// (reqParam holding a RequestDevice) under its own id, so the live view's listener does not
    /// take this reply.
    /// </summary>
    public class S_GetDeviceAbility2ForPlayback : NetDataBase
    {
        public static string _ID = "getDeviceAbility2ForPlayback";
        public static string _URL = _proURLs + "/device/getDeviceAbility2";

        public GetDeviceAbility2ForPlaybackData data;
    }

    public class GetDeviceAbility2ForPlaybackData
    {
        /// <summary>
        /// One entry per requested device.
        /// </summary>
        public List<DeviceAbility2ForPlayback> getDeviceAbility2;
    }

    public class DeviceAbility2ForPlayback
    {
        public DeviceAbility2Ai ai;
        public DeviceInfo3 deviceInfo;
    }

    public class DeviceInfo3
    {
        /// <summary>
        /// 非 0：可唤醒
        /// </summary>
        public int awakeAbility;
    }
}
