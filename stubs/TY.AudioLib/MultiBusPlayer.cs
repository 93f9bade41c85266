// Stand-in for TY.AudioLib, the client's audio library, which is not among the parts: the one call
// App makes at start-up. It opens no sound device.
namespace TY.AudioLib
{
    public class MultiBusPlayer
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// 初始化多路音频播放
        /// </summary>
        public static void Initialize()
        {
            IsInitialized = true;
        }
    }
}
