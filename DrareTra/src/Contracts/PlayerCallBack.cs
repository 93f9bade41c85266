using System;

namespace DrareTra.Contracts
{
    /// <summary>
    /// 当前播放器回调
    /// </summary>
    public class PlayerCallBack
    {
        /// <summary>
        /// vlc库用到的事件
        /// </summary>
        public delegate string NetworkCallback(IntPtr handle, IntPtr userdata, int what, int arg, string strarg);
    }
}
