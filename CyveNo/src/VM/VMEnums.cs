namespace CyveNo.VM
{
    /// <summary>
    /// 告警视频窗口的播放界面状态(SetPlayUI)
    /// </summary>
    public enum PlayCtrlState
    {
        None = 0,
        Loading,
        Play,
        VideoWait,
        PlayAgain,
        LoadVoideoFail,
        Multiplaying,
    }

    /// <summary>
    /// 告警抓拍取图的结果码，即 VideoCapturePictureVM 对同一回复(S_GetSnapImgV4)分开处理的
    /// 0、10161、10162(可看)与 10163、20001(无权限或未开通云存)
    /// </summary>
    public enum SNAPSHOT_RESULT_CODE
    {
        REALTIME_SNAPSHOT_SUCCESS = 0,
        REALTIME_SNAPSHOT_FAIL = 10163,
        REPLAY_EXIST_SNAPSHOT_SUCCESS = 10162,
        REPLAY_NOT_EXIST_SNAPSHOT_SUCCESS = 10161,
        REPLAY_NOT_EXIST_SNAPSHOT_FAIL = 20001,
    }

    /// <summary>
    /// 告警详情查看视频的结果码
    /// </summary>
    public enum AlertDetailResultEnum
    {
        VIDEO_VIEW_SUCCESS = 0,
        VIDEO_VIEW_NOT_MEET_CONDITION = 10162,
        VIDEO_VIEW_NOTFOUND_FILE = 10161,
    }

    /// <summary>
    /// 播放结果码
    /// </summary>
    public enum RESULT_CODE
    {
        STREAM_ERROR = -2,
    }

    /// <summary>
    /// 接口返回码
    /// </summary>
    public enum ApiCode
    {
        ApiSuccess = 0,
    }

    /// <summary>
    /// FastPlayerCtrl.SwitchMode 的分屏模式
    /// </summary>
    public static class FastPlayerSwitchModeEnum
    {
        /// <summary>
        /// 单画面预览
        /// </summary>
        public const int Preview = 1;
    }

    /// <summary>
    /// 告警消息内容类型
    /// </summary>
    public enum MsgContentType
    {
        /// <summary>
        /// 区域入侵
        /// </summary>
        CModel = 9,
        /// <summary>
        /// 越界入侵
        /// </summary>
        ACrossLine = 10,
        LCModel = 16,
    }

    /// <summary>
    /// 设备种类
    /// </summary>
    public enum DeivceType
    {
        /// <summary>
        /// 第三方云眼设备(设备节点)
        /// </summary>
        ThirdPartyCloudEye = 3,
    }
}
