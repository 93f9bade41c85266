using System;
using DrareTra.UserInfors;

namespace DrareTra.Contracts
{
    /// <summary>
    /// Contract for one video player bound to a native window handle; InitVLCPlayer is expected
    /// before any playback call.
    /// </summary>
    public interface IVlcPlayer
    {
        /// <summary>
        /// Url
        /// </summary>
        string Url { get; }

        /// <summary>
        /// 获取用户绑定信息
        /// </summary>
        UserInfor userInfor { get; set; }

        /// <summary>
        /// 初始化命令
        /// </summary>
        void InitVLCPlayer(IntPtr handle, int id,
            Action<Enums.PlayerStateTypeEnum> stateChangedCallback,
            Action<object, object> callBackTriggerObj);

        /// <summary>
        /// 打开URL
        /// </summary>
        bool PlayUrl(object param, int type = 0);

        /// <summary>
        /// 按播放类型打开：param 为地址，SD卡回放时为日期；reset 为 true 时先按类型重置播放器；
        /// isUpload 为本次播放是否已上报（0 未上报）
        /// </summary>
        bool Play(object param, PlayType type = PlayType.STREAM, bool reset = true, int isUpload = 0);

        /// <summary>
        /// 按播放类型重置播放器
        /// </summary>
        void Reset(PlayType type);

        /// <summary>
        /// 媒体总时长，单位毫秒，未知时为 -1
        /// </summary>
        long GetDuration();

        /// <summary>
        /// 调试信息（JSON：protocol、resW、resH、decodeFrameRate、playFrameRate、dropRate、videoCodcType、audioCodcType）
        /// </summary>
        string GetDebugInfo();

        /// <summary>
        /// 高斯模糊：1 开，0 关
        /// </summary>
        void VideoGaussianblur(int value);

        /// <summary>
        /// 暂停
        /// </summary>
        void Pause();

        /// <summary>
        /// 停止播放
        /// </summary>
        void Stop();

        /// <summary>
        /// 设置视频宽高比
        /// </summary>
        void VideoSetAspectRatio(string aRatio);

        /// <summary>
        /// 对比度
        /// </summary>
        void VideoSetContrast(float value);

        /// <summary>
        /// 亮度
        /// </summary>
        void VideoSetBrightness(float value);

        /// <summary>
        /// 色度，颜色的深浅变化
        /// </summary>
        void VideoSetHue(float value);

        /// <summary>
        /// 饱和度
        /// </summary>
        void VideoSetSaturation(float value);

        /// <summary>
        /// 对比度
        /// </summary>
        float VideoGetContrast();

        /// <summary>
        /// // 亮度
        /// </summary>
        float VideoGetBrightness();

        /// <summary>
        /// 色度，颜色的深浅变化
        /// </summary>
        float VideoGetHue();

        /// <summary>
        /// 饱和度
        /// </summary>
        float VideoGetSaturation();

        /// <summary>
        /// 设定声音大小
        /// </summary>
        /// <param name="value">范围0-100</param>
        void SetVideoVolume(int value);

        /// <summary>
        /// 取得当前声音的大小
        /// </summary>
        int GetVideoVolume();

        /// <summary>
        /// 是否静音
        /// </summary>
        void SetMute(bool isMute);

        /// <summary>
        /// 截图
        /// </summary>
        bool VideoTakeSnapShot(string path, string name);

        /// <summary>
        /// 录像
        /// </summary>
        bool VideoToggleRecord(string path, string name);

        /// <summary>
        /// 开启录制I帧
        /// </summary>
        void VideoRecordSearchIFrame(bool enable);

        /// <summary>
        /// 释放VLC资源
        /// </summary>
        void Dispose();

        /// <summary>
        /// 设置播放时间，单位是毫秒
        /// </summary>
        void setVideoTime(long time);

        /// <summary>
        /// 设置当前播放时间 单位 yyyyMMddHHmmss
        /// </summary>
        /// <param name="date">单位 yyyyMMddHHmmss</param>
        void setVideoTime(string date);

        /// <summary>
        /// 设置如何快放
        /// </summary>
        void VideoMediaPlayerSetRate(float rate);

        /// <summary>
        /// 根据帧率取得当前的位置去90000时间基数
        /// </summary>
        void VideoNextFrame();

        /// <summary>
        /// Width and height of the player window, in the units of the caller.
        /// </summary>
        void setWindowSize(int w, int h);
        
        /// <summary>
        /// 设置额外参数
        /// </summary>
        void SetTags(string key, object value);

        /**
         * 用来做为统一访问的接口
         *
         * @param act 行为
         * @param param 参数
         */
        object UserAction(string act, object param);
    }
}
