using System;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Events;

namespace Calnevio.Decoder.Interface
{
    /// <summary>
    /// 视频解码器接口
    /// </summary>
    public interface IVideoDecoder : IDisposable
    {
        /// <summary>
        /// 快照完成事件
        /// </summary>
        event EventHandler<OnSnapShotCompleteEventArgs> OnSnapShotCompleteEvent;

        /// <summary>
        /// 解码完成事件
        /// </summary>
        event EventHandler<OnDecodeCompleteEventArgs> OnDecodeCompleteEvent;

        /// <summary>
        /// 流正常化事件
        /// </summary>
        event EventHandler<OnStreamNormalizedEventArgs> OnStreamNormalizedEvent;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="windowHwnd">窗体句柄</param>
        /// <param name="videoDrawerType">绘画器类型</param>
        /// <param name="drawSizeMode">绘画得大小模式</param>
        void Init(IntPtr windowHwnd, VideoDrawerType videoDrawerType = VideoDrawerType.Gdi,
            VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Resize);
        /// <summary>
        /// 解码一帧视频数据
        /// </summary>
        void DecodeFrame(IntPtr data, int length, long timeStamp = 0);
        /// <summary>
        /// 解码一帧视频数据
        /// </summary>
        void DecodeFrame(byte[] bytes, long timeStamp = 0);
        /// <summary>
        /// 解码一帧视频数据(stream->demuxer)
        /// </summary>
        void DecodeSdFrame(IntPtr data, int length, ConnectType connectType = ConnectType.P2P);
        /// <summary>
        /// 解码一帧视频数据(stream->demuxer)
        /// </summary>
        void DecodeSdFrame(byte[] bytes, ConnectType connectType = ConnectType.P2P);
        /// <summary>
        /// 截图当前窗口画面
        /// </summary>
        void SnapShot(string picPath);
        /// <summary>
        /// 快照完成事件
        /// </summary>
        void RegisterSnapShotCompleteCallBack(EventHandler<OnSnapShotCompleteEventArgs> onSnapShotComplete);
        /// <summary>
        /// 解码完成事件
        /// </summary>
        void RegisterDecodeCompleteCallBack(EventHandler<OnDecodeCompleteEventArgs> onDecodeComplete);
        /// <summary>
        /// 流正常化事件
        /// </summary>
        void RegisterStreamNormalizedCallBack(EventHandler<OnStreamNormalizedEventArgs> onStreamNormalized);
    }
}
