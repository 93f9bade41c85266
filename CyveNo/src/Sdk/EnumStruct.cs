using System;
using System.Runtime.InteropServices;

namespace CyveNo.Sdk
{
    /// <summary>
    /// P2P, SERVER and AUTO take 1, 2 and 3 by order; WEBSOCKET is pinned at 8.
    /// </summary>
    public enum KJUNI_GET_MODE
    {
        KJUNI_NO_MODE = 0,
        KJUNI_P2P,  // WebSocket P2P mode.
        KJUNI_SERVER, // Server mode.
        KJUNI_AUTO, // KJUNI will auto choose the work mode.
        KJUNI_WEBSOCKET = 8,//WebSocket Server mode
    }

    // 解码方式
    public enum KJUNI_DECODE
    {
        KJUNI_SW = 0,  // 软解
        KJUNI_HW = 1,  // 硬解
    }

    // 清晰度
    public enum KJUNI_DEFINITON
    {
        /// <summary>
        /// SD is 0 and HD is 1, the reverse of LiveResolutionState.
        /// </summary>
        KJUNI_SD = 0,  // 标清
        KJUNI_HD = 1,  // 高清
    }

    /// <summary>
    /// The string field crosses to native code under default marshalling, so its pointer lives only
    /// for the call.
    /// </summary>
    public struct KJUNI_CONFIG
    {
        public int defaultNum;
        public int maxNum;
        public int perNum;
        public string logPath;
    }

    /// <summary>
    /// Cdecl must match the native callback. A managed delegate passed to native code must stay
    /// referenced for as long as native code may call it, or the collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void KJUNI_EVENT_CALLBACK(IntPtr handle, IntPtr userdata, int what, long arg1, long arg2, string strarg1, string strarg2);

    /// <summary>
    /// Same lifetime rule as the event callback; the string returned here is marshalled back to
    /// native code.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate string KJUNI_USER_DELEGATE(IntPtr handle, IntPtr userdata, int what, int arg, string strarg);

    public enum DEVICE_SESSION_STATE
    {
        SESSION_ONLINE = 0,     /**< 信令服务器可用 */
        SESSION_OFFLINE = 1,    /**< 信令服务器不可用 */
    };

    public enum LIVE_SESSION_STATE
    {
        LIVE_STATE_CONNECT_SUCCESS = 0,     /**< 成功连接到视频服务器 */
        LIVE_STATE_CONNECT_FAILED = 1,      /**< 连接视频服务器失败.*/
        LIVE_STATE_SESSION_NOT_AVAILABLE = 2,   /**< 直播会话不可用.*/
        LIVE_STATE_SESSION_CLOSED = 3,          /**< 直播会话关闭.*/
        LIVE_STATE_RECONNECTTING = 4,           /**< 连接中断.需要重新调用start_live尝试重连.*/
        LIVE_STATE_RECONNECTTED = 5,            /**< 连接恢复完成.重连完成.*/
    };

    public enum KJUNI_PTZ_STATUS
    {
        /// <summary>
        /// Negative codes keep request states apart from the player messages, which take zero and
        /// up in the live and SD status enums.
        /// </summary>
        KJUNI_RESQUEST_FAILED   = -1,  //  Request failed.
        KJUNI_RESQUEST_SUCC     = -2,  //  Request success.
        KJUNI_RESQUESTING       = -3,  //  Requesting.
        KJUNI_IDLE              = -4,  //  Infrared ptz status.
        KJUNI_CONNECT_INTERRUPT = -5,  //  connection is interrupt.
        KJUNI_EXCEPTION         = -6,  //  Exception, server error.
    };

    // 对讲状态
    public enum KJUNI_VOICE_STATUS
    {
        KJUNI_RESQUEST_FAILED   = -1,  //  Request failed.
        KJUNI_RESQUEST_SUCC     = -2,  //  Request success.
        KJUNI_RESQUESTING       = -3,  //  Requesting.
        KJUNI_IDLE              = -4,  //  Idle.
        KJUNI_CONNECT_INTERRUPT = -5,  //  connection is interrupt.
        KJUNI_EXCEPTION         = -6,  //  Exception, server error.
    };

    //设备返回状态码
    public enum KJUNI_RESP_CODE
    {
        /// <summary>
        /// Codes 1 to 3 ask for a server, 0 is success, 10000 and up are errors, and 100000 and up
        /// are delegate codes.
        /// </summary>
        KJuni_resp_require_signal_server = 1,   //需要登录服务器， boby：目标服务器信息。
        KJuni_resp_require_ptp_server = 2,   //需要PTP服务器， boby：目标PTP服务器信息。
        KJuni_resp_require_media_server = 3,   //需要汇聚PTP服务器， boby：汇聚PTP服务器信息。
        KJuni_resp_success = 0,   //成功
        KJuni_resp_invalid_arguments = 10000,   //输入参数错误，即调用KJUNI的交互接口参数错
        KJuni_resp_timeout = 10001,   //等待服务器返回超时，自定义报错
        KJuni_resp_response_error = 10002,   //返回包包错误，错误的JSON格式或者其它格式。
        KJuni_resp_ptp_signal_server_err = 40000,   //信令服务器错误
        KJuni_resp_ptp_signal_connect_fail = 40001,   //信令连接网络失败
        KJuni_resp_ptp_signal_login_fail = 40002,   //登录信令服务器失败
        KJuni_resp_ptp_signal_offline = 40003,   //信令服务器判断设备不在线
        KJuni_resp_ptp_server_err = 40004,   //传输服务器错误
        KJuni_resp_ptp_ice_create_timeout = 40005,   //创建和传输服务器握手超时
        KJuni_resp_ptp_ice_create_fail = 40006,   //创建连接传输服务器失败
        KJuni_resp_ptp_connect_timeout = 40007,   //连接已创建链路、数据回包超时
        KJuni_resp_ptp_connect_fail = 40008,   //连接创建失败
        KJuni_resp_ptp_disconnected = 40009,   //连接已创建，数据包传输失败
        KJuni_resp_ptp_interrupted = 40010,   //在传输中，报文被中断
        KJuni_resp_ptp_device_off_line = 40011,   //设备离线
        KJuni_resp_ptp_unsupport_request = 40012,   //目前版本不支持的这样传输请求
        KJuni_resp_ptp_signal_connect_timeout = 40013,   //连接登录信令服务器超时
        KJuni_resp_ptp_no_opposite_sdp = 40014,   //等待对方的sdp信息超时
        KJuni_resp_forward_server_err = 40100,   //转发服务器错误
        KJuni_resp_forward_connect_fail = 40101,   //连转发服务器失败
        KJuni_resp_forward_connect_timeout = 40102,   //链接登陆转发服务器超时
        KJuni_resp_forward_login_fail = 40103,   //登陆转发服务器失败
        KJuni_resp_forward_offline = 40104,   //设备离线
        KJuni_resp_forward_unsupport_request = 40105,   //目前KJUNI版本不支持的这样的转发请求
        KJuni_app_network_err_nowork = 42000,   //网络连接失败，请检查(arg为错误码status为VOS网络连接错误码)
        KJuni_softap_status_err_connectfail = 42001,   //传输连接失败(arg为错误码status为错误码,TCP监听服务器错误)
        KJuni_resp_request_no_tunnel_to_send = 42002,   //没有连接到设备无法发送数据 
        KJuni_app_transfer_err_already_running = 42100,   //正在升级
        KJuni_app_transfer_err_read_fail = 42101,   //第一步读取文件失败
        KJuni_app_transfer_err_srcfile_empty = 42102,   //源文件为空
        KJuni_app_transfer_err_srcfile_not_ps = 42103,   //源文件不是ps流
        KJuni_app_transfer_err_key_decode_fail = 42104,   //密码不对
        KJuni_app_transfer_err_not_enough_space = 42105,   //空间不足
        KJuni_app_transfer_err_srcfile_path_null = 42106,   //源文件路径为空
        KJuni_app_transfer_err_dstfile_path_null = 42107,   //目标文件路径为空
        KJuni_app_transfer_err_srcfile_not_read = 42108,   //源文件不存在，打开源文件失败
        KJuni_app_transfer_err_dstfile_not_read = 42109,   //目标文件无法写，检查写权限
        KJuni_app_transfer_err_srcfile_read_fail = 42110,   //源文件读取失败
        KJuni_app_transfer_err_transfer_fail = 42111,   //转换失败
        KJuni_app_transfer_err_dstfile_output_fail = 42112,   //目标文件输出失败
        KJuni_app_transfer_err_srcfile_decode_fail = 42113,   //源文件解密失败
        KJuni_app_sdk_err_sdk_not_ready = 42114,   //传输没有准备好
        KJuni_resp_websocket_connect_failed = 43001,   //连接WebSocket失败
        KJuni_resp_websocket_connect_disconnected = 43002,   //与WebSocket断开连接
        KJuni_resp_websocket_connect_interrupted = 43003,   //与WebSocket的连接被中断
        KJuni_resp_websocket_start_talk_failed = 43004,   //开启对讲失败
        KJuni_resp_websocket_resume_talk_failed = 43005,   //恢复对讲失败
        KJuni_resp_websocket_recv_data = 43006,   //WebSocket返回值(arg为返回值，string为返回Message)
        /// <summary>
        /// Marks the start of delegate codes and is not itself a result of the current callback.
        /// </summary>
        KJuni_resp_des_delegate = 100000,   //这是Delegate回调函数中的起始码，与本次回调消息无关
        KJuni_resp_require_websocket_server = 100001,  //需要websocket服务器, yaml：目标websocket服务器教程
    };

    public enum KJUNI_MODULE
    {
        KJuni_live_stream = 0,  // 设备直播
        KJuni_SDCard = 1,   // 设备SD卡

    }

    // 直播状态
    public enum KJUNI_LIVE_STREAM_STATUS
    {
        /// <summary>
        /// Negative members are request states and the others are player messages, so one int
        /// carries both kinds.
        /// </summary>
        KJUNI_RESQUEST_FAILED       = -1,  //  Request failed.
        KJUNI_RESQUEST_SUCC         = -2,  //  Request success.
        KJUNI_RESQUESTING           = -3,  //  Requesting.
        KJUNI_IDLE                  = -4,  //  Infrared ptz status.
        KJUNI_CONNECT_INTERRUPT     = -5,  //  connection is interrupt.
        UMP_MSG_STATE_ERROR = 0,  //  Some error occured.
        UMP_MSG_STATE_CHANGED = 1,  //  Player state changed. arg1 is the player state(0:Idle 1:Initialized 2:Asynchronous preparing 3:Synchronous preparing 4: Prepared 5:Started 6:Paused 7:Stopped 8:Playback completed)
        UMP_MSG_VIDEO_SIZE_CHANGED = 2,  //  Video resolution changed. arg1:width, arg2:height
        UMP_MSG_SEEK_COMPLETED  = 3,  //  Seek completed
        UMP_MSG_RECORD_START = 4,  //  Recording started
        UMP_MSG_SNAPSHOT = 5,  //  Snapshot taken
        UMP_MSG_BUFFERING_START = 6,  //  Buffering started
        UMP_MSG_BUFFERING_END = 7,  //  Buffering ended
        UMP_MSG_BUFFERING_UPDATE = 8,  //  Buffering progress. str: 透传数据（用户缓存信息）
        UMP_MSG_VIDEO_RENDERING_START = 9,  //  Video decoding normal, first frame displayed
    };

    // 云台
    public enum KJUNI_PTZ_CONTROL
    {
        KJUNI_PTZ_STOP      = 0,  // 停止
        KJUNI_PTZ_UP        = 1,  // 上
        KJUNI_PTZ_DOWN      = 2,  // 下
        KJUNI_PTZ_LEFT      = 3,  // 左
        KJUNI_PTZ_RIGHT     = 4,  // 右
    }

    // sd卡录像状态
    public enum KJUNI_SDCARD_STATUS 
    {
        KJUNI_RESQUEST_FAILED       = -1,  //  Request failed.
        KJUNI_RESQUEST_SUCC         = -2,  //  Request success.
        KJUNI_RESQUESTING           = -3,  //  Requesting.
        KJUNI_IDLE                  = -4,  //  Infrared ptz status.
        KJUNI_CONNECT_INTERRUPT     = -5,  //  connection is interrupt.
        UMP_MSG_STATE_ERROR = 0,  //  Some error occured.
        UMP_MSG_STATE_CHANGED = 1,  //  Player state changed. arg1 is the player state(0:Idle 1:Initialized 2:Asynchronous preparing 3:Synchronous preparing 4: Prepared 5:Started 6:Paused 7:Stopped 8:Playback completed)
        UMP_MSG_VIDEO_SIZE_CHANGED = 2,  //  Video resolution changed. arg1:width, arg2:height
        UMP_MSG_SEEK_COMPLETED  = 3,  //  Seek completed
        UMP_MSG_RECORD_START = 4,  //  Recording started
        UMP_MSG_SNAPSHOT = 5,  //  Snapshot taken
        UMP_MSG_BUFFERING_START = 6,  //  Buffering started
        UMP_MSG_BUFFERING_END = 7,  //  Buffering ended
        UMP_MSG_BUFFERING_UPDATE = 8,  //  Buffering progress. str: 透传数据（用户缓存信息）
        UMP_MSG_VIDEO_RENDERING_START = 9,  //  Video decoding normal, first frame displayed
    };

    //ptz控制类型
    public enum EN_ZJ_PTZ_CONTROL_TYPE
    {
        EN_ZJ_PTZ_CONTROL_NONE = 0, // 什么都不干
        EN_ZJ_PTZ_CONTROL_UP,       // 上
        EN_ZJ_PTZ_CONTROL_DOWN,     // 下
        EN_ZJ_PTZ_CONTROL_LEFT,     // 左
        EN_ZJ_PTZ_CONTROL_RIGHT,    // 右
    }

    // 5. vod功能使能，在首个SD卡视频播放开始后就可以调用
    public enum KJUNI_SD_VOD
    {
        /// <summary>
        /// Bit flags: values are powers of two, so several can be OR-ed into one request, e.g.
        /// PAUSE | KEY_FRAME gives 5.
        /// </summary>
        KJUNI_SD_VOD_PAUSE = 1,  //  暂停 (对录像解码的暂停), 默认值= 0.
        KJUNI_SD_VOD_REPLAY = 2,  // 重播. 默认值=0.
        KJUNI_SD_VOD_KEY_FRAME = 4,  //  关键帧. 默认值=0.
        KJUNI_SD_VOD_TEARDOWN = 8,  //  释放SD卡资源，为了播放下一个SD卡视频，解码还在继续播放 . 默认值=0.
        KJUNI_SD_VOD_SEEK = 16,  //  拖动进度条.修改SD卡视频当前播放的位置. 默认值=1.
    }

    // 文件格式
    #region 文件格式
    public struct ffcmd_media_file_context
    {
        /// <summary>
        /// A managed array field will not match a native inline buffer without marshalling
        /// attributes.
        /// </summary>
        byte[] filename;
        Int64 start_time;
        Int64 duration;
        Int64 bit_rate;
        int nb_streams;
        IntPtr streams; // AVStream * * g类型.需要编组的是由 C 调用方并且由被调用方释放的堆栈上分配的缓冲区
    }
    #endregion
}
