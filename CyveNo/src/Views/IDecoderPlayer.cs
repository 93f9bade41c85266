using System;
using System.Threading.Tasks;
using DrareTra.UserInfors;

namespace CyveNo.Views
{
    /// <summary>
    /// Plays a device on one square of a decoder output: the stream address is fetched for the
    /// device and handed to the decoder, which reports the player state back.
    /// </summary>
    public interface IDecoderPlayer
    {
        event Action<IDecoderPlayer> OnStopped;

        /// <summary>
        /// Raised for each player state the decoder reports (square, state).
        /// </summary>
        event Action<IBlockGridItemSelector, int> OnPalyCallback;

        Task OpenDevice(UserInfor userInfo);

        void OpenUrl(string url);

        Task Stop(bool isPatrol);

        void RestorePlay();

        void SwitchResolution();

        void PlayCallBack(PlayCallBackInfo info);

        void UpdateStatus(int code, string msg, bool sendToDecoder);

        void TrySetStatus();

        void SetReconnectTimer(bool enable);
    }
}
