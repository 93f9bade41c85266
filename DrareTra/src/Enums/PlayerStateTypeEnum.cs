namespace DrareTra.Enums
{
    /// <summary>
    /// 视频状态
    /// </summary>
    
    public enum PlayerStateTypeEnum
    {
        /// <summary>
        /// 初始状态
        /// </summary>
        None = 0,

        /// <summary>
        /// 请求
        /// </summary>
        Requesting,

        /// <summary>
        /// 连接中
        /// </summary>
        Connecting,

        /// <summary>
        /// 重连中
        /// </summary>
        ReConnecting,

        /// <summary>
        /// 请求出错
        /// </summary>
        RequestError,
        /// <summary>
        /// 请求出错离线
        /// </summary>
        Offline,

        /// <summary>
        /// 无权限播放
        /// </summary>
        NoAuthority,

        /// <summary>
        /// 媒体资源已经解析
        /// </summary>
        MediaParsed,

        /// <summary>
        /// 正在播放中
        /// </summary>
        Play,

        /// <summary>
        /// 正在直播
        /// </summary>
        Living,

        /// <summary>
        /// 播放暂停
        /// </summary>
        PlayPaused,

        /// <summary>
        /// 播放结束
        /// </summary>
        PlayEnd,

        /// <summary>
        /// 播放出错
        /// </summary>
        PlayError,

        /// <summary>
        /// 停止中
        /// </summary>
        Stopping,

        /// <summary>
        /// 停止出错
        /// </summary>
        StopError,

        /// <summary>
        /// 打开地址失败
        /// </summary>
        OpenUrlFail,

        /// <summary>
        /// 播放超时
        /// </summary>
        MediaTimeOut,

        /// <summary>
        /// 解码器异常
        /// </summary>
        DecoderError,

        /// <summary>
        /// 无视频数据
        /// </summary>
        NoVideoFrame,

        /// <summary>
        /// 大量丢帧
        /// </summary>
        FrameLostALot,

        /// <summary>
        /// 状态重置
        /// </summary>
        ResetState,

        /// <summary>
        /// 首个I帧到达
        /// </summary>
        FirstIFrameArrive,

        /// <summary>
        /// 网络环境差
        /// </summary>
        WeakNetWork,

        /// <summary>
        /// 进程被系统杀死
        /// </summary>
        Processkilled,
        /// <summary>
        /// 内存不足
        /// </summary>
        InsufficientMemory,
        /// <summary>
        /// 时钟消息超时 DTS
        /// </summary>
        DateTimeLate,
        /// <summary>
        /// 丢帧
        /// </summary>
        EarlyPictureSkip,
        /// <summary>
        /// D3D11出错
        /// </summary>
        D3D11Error,
        /// <summary>
        /// 连接出错
        /// </summary>
        InterfaceError,
        /// <summary>
        /// 连接RTSP服务失败
        /// </summary>
        FailConnectRtspServer,
        /// <summary>
        /// 建立RTSP会话失败
        /// </summary>
        FailSetupRtspSession,
        /// <summary>
        /// 请求云录像列表出错
        /// </summary>
        RequestCloudListError,
        /// <summary>
        /// 播放器遇到错误
        /// </summary>
        MediaPlayerEncounteredError,
        /// <summary>
        /// 数据读取超时
        /// </summary>
        DataReadTimeOut,
        /// <summary>
        /// Json解析出错
        /// </summary>
        JsonParseError,
        /// <summary>
        /// P2P断开
        /// </summary>
        P2PDisconnect,
        /// <summary>
        /// 跳转到结尾
        /// </summary>
        SeekEnd,
        // States the VLC/fast players (TELNERIO.VLC, TY.VLCPlayerForm) report and test by these names
        Authentication,
        BeforeConnect,
        BreakingOff,
        Buffering,
        Closed,
        Closing,
        ConnError,
        CreateDecoderFail,
        End,
        EndReached,
        Ended,
        Error,
        ErrorUrl,
        FrameLostALotTimes,
        NormalErr,
        NotDataReceived,
        NotIFrameArriveFail,
        Opening,
        ParsedChanged,
        ParsingError,
        Pause,
        Paused,
        // libVLC's MediaPlayerPaused comes as Pasued (VLCPlayerV1): one state under two names
        Pasued = Paused,
        PlayerError,
        Playing,
        Playing2,
        PrePared,
        PresentFail,
        ReFlashSucess,
        RemoteClosed,
        SDCardNotFound,
        SDCardUnAuthrized,
        SourceNotExists,
        Stop,
        StopFinish,
        Stoped,
        Unknow,
        VideoBuffering,
        VideoPlayFailed,
        VideoPlaying,
        VideoUninitialized,
        exception,
        latePicture,
        noRecvStream,
        openUrlError,
        startIFrame,
        // States the CyveNo live and playback views report and test by these names
        AccessLimited,
        CameraIsDormant,
        CanAddDevice,
        CanBePlayed,
        CanNotPlay,
        CloseState,
        Connect,
        ConnectFailed,
        ConnectedFail,
        CutSreen,
        DefaultState,
        DeviceIframe,
        DeviceOfflineState,
        DisConnected,
        Done,
        EncounteredError,
        ErrorOccur,
        Exists,
        HasReConnected,
        I_Frame_In,
        Init,
        IsRecording,
        LoadPhotoSuccess,
        LoadPlayUrl,
        Loading,
        LoadingPhotoUrl,
        LocalPlaybackStart,
        LocalSeeking,
        MediaPlayerBuffering,
        MediaPlayerOpening,
        MediaPlayerPausedCarry,
        Next,
        NoDeviceDataPlayback,
        NoPicture,
        NoPictureAudio,
        NoPlayer,
        NoResourse,
        NoVideoData,
        NotExists,
        OPENING,
        OffLine,
        OpenLocalFile,
        OpenVideoSuccess,
        Overtime,
        PW_BegineBufing,
        PW_BufferingCompeleted,
        PW_CloseEnd,
        PW_DeviceBusy,
        PW_NetworkOffLine,
        PW_OpeningState,
        PW_PermissionsError,
        PW_PlayingState,
        PW_StopEnd,
        PW_VideoError,
        PlayConnecting,
        PlayEncodingNotSupported,
        PlayFalseReady,
        PlayOrEncoding,
        PlayPause,
        PlayRecoverComplete,
        PlaySocketSuccess,
        PlayStartConnect,
        PlayStateConnectFail,
        PlayStateConnecting,
        PlayStateCreateD,
        PlayStateDecodeCreateFail,
        PlayStateDeviceIframeToIFrmFail,
        PlayStateEarlyPictureSkip,
        PlayStateError,
        PlayStateGetMediaUrlError,
        PlayStateLoaded,
        PlayStateMediaPlayerError,
        PlayStateNoIFrame,
        PlayStateNoMediaPacket,
        PlayStateNoMediaPacketRebuilding,
        PlayStateNoRights,
        PlayStateOpenErr,
        PlayStateRTSPFailed,
        PlayStateRequestFailed,
        PlayStateRequesting,
        PlayStateResLmt,
        PlayStateStart,
        PlayStateVideoFrameError,
        PlayStopConnect,
        PlayWeakNetWork,
        PlaybackError,
        PlaybackFinished,
        PlaybackStarted,
        PlayerBuffing,
        PlayerKeyframeSynced,
        PlayerReady,
        PlayerStateEnded,
        PlayerStateError,
        PlayerStateFirstI,
        PlayerStateInit,
        PlayerStateIniting,
        PlayerStateOffline,
        PlayerStateOpening,
        PlayerStatePlaying,
        PlayerStateReconnect,
        PlayerStateStoped,
        PlayerStateUnknown,
        PlayingSucceed,
        PlayingVideo,
        ProRenderUrlError,
        RECORDSEARCHIFRAMESTART,
        RECORDSTART,
        ReConnect,
        ReceivedIFrame,
        ReceivedIFrameFaild,
        Reconnecting,
        ResourceNotExists,
        Seeking,
        ServerDisconnected,
        ShowToAutoNext,
        StopFinished,
        StopPlay,
        StopPlayback,
        StopPlaying,
        StopState,
        Stopped,
        TimeOut,
        Timeout,
        TokenNotValid,
        TryFailed,
        UnKnowNull,
        UnOpen,
        Unauthorized,
        VideoOutput,
        // States the CyveNo device managers and video view models report and test by these names
        DecodeMediaError,
        HostDisConnectPlayError,
        MediaEnded,
        MediaParseError,
        MediaParsing,
        NetOk,
        Opened,
        PLAY_ERROR,
        PLAY_JSON_ERROR,
        PLAY_LOADING,
        PLAY_P2P_CONNNECT_FAIL,
        PLAY_PLAYING,
        PlaySuccess,
        PlayerLogIn,
        SetNew,
        SetPlayer,
        Stoping,
        WeakNetEnd,
        WeakNetStart,
        disconnect,
        // The TV wall reports the start of a stream by this name
        PlayStart,
        NotExists1,
        // The message, IoT and region alarm video windows of CyveNo react to these
        BufferingStart,
        ErrorConnConfrim,
        PlayResume,
        PlayerDestroy,
        PlayerNoToken,
        PlayerCameraNotOnline,
        Open,
        PlayDestroy,
        PlayerOpen,
        PlayerStop,
        PlayRequestMediaUrl,
        PlayerCreateError,
        ReceivedUrlsFailed,
        Playback,
        UnInited,
        MediaVideoError,
        VideoWaiting,
    }
}
