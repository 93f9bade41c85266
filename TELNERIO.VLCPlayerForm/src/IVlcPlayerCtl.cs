using System;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.UserInfors;

namespace TELNERIO.VLCPlayerForm
{
    public interface IVlcPlayerCtl
    {
        /// <summary>
        /// Controls re-raise the player's state changes through this event.
        /// InvokePlayerStateChanged lets the hosting code raise it directly.
        /// </summary>
        event Action<PlayerStateTypeEnum> PlayerStateChanged;
        event Action<object, object> CallBackTrigger;

        /// <summary>
        /// Business requests the player hands up (method name, arguments); the answer goes back to
        /// the player, e.g. "GetDeviceCode", "UserDelegate", "SecondPositionChanged", "PlayEnded".
        /// </summary>
        event Func<string, object, object> BusinessCallback;

        /// <summary>
        /// Id is settable by the host and is separate from the counters that some players use
        /// internally.
        /// </summary>
        int Id { get; set; }

        bool IsPictureShow { get; set; }

        bool IsSelected { get; set; }

        int PictureWidth { get; }

        int PictureHeight { get; }

        PlayerStateTypeEnum PlayerStateType { get; }

        IVlcPlayer VlcPlayer { get; }
        /// <summary>
        /// 保存用户登陆信息
        /// </summary>
        UserInfor userInfor { get; set; }
        bool PlayUrl(string url);

        void Stop();

        void InvokePlayerStateChanged(PlayerStateTypeEnum playerState);

        void InvokeCallBackTrigger(object arg1, object arg2);
    }
}
