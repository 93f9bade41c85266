using System;
using DrareTra.UserInfors;
using DrareTra.Utilities;

namespace CyveNo.Views
{
    /// <summary>
    /// One square of a TV-wall window as MultiTvWallManager sees it: where it plays (decoder,
    /// output, window), what it plays (UserInfo) and its selection/reservation state.
    /// </summary>
    public interface IBlockGridItemSelector
    {
        event Action<IBlockGridItemSelector, UserInfor> OnUserInforChanged;

        IDecoderPlayer Player { get; }

        IBlockGridItem BlockGridItem { get; }

        string Guid { get; }

        int WinId { get; }

        int DecoderId { get; }

        string Channel { get; }

        DecoderItem DecoderItem { get; }

        DeviceFormItem DeviceFormItem { get; }

        UserInfor UserInfo { get; set; }

        bool IsChannelAvailable { get; }

        bool IsLiving { get; }

        bool IsSelected { get; set; }

        /// <summary>
        /// Reserved for a stream that is being opened or is playing.
        /// </summary>
        bool IsPreUsed { get; set; }

        bool IsPlayPatroling { get; set; }

        void CanCloseWindow(bool canClose);

        void DeleteDecoder(DecoderItem decoder);

        void OnDecoderDisConnected();

        void DecoderConnected();

        void OnRecoveryWindow();

        void UpdateBackground(string background);
    }
}
