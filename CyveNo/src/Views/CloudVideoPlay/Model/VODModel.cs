namespace CyveNo.Views.CloudVideoPlay.Model
{
    //返回码，方a了解，进制转换为10进制
    public enum KJUNI_RESP_CODE
    {
        /// <summary>
        /// Copy of the SDK response codes, minus the WebSocket entries; keep its values identical
        /// to those in the Sdk namespace.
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
        KJuni_resp_des_delegate = 100000,   //这是Delegate回调函数中的起始码，与本次回调消息无关
    }

    //sd卡录像状态
    public enum KJUNI_SDCARD_STATUS
    {
        /// <summary>
        /// Same values as the SD card status in the Sdk namespace, so the two can be converted by
        /// integer value.
        /// </summary>
        KJUNI_RESQUEST_FAILED       = -1,
        KJUNI_RESQUEST_SUCC         = -2,
        KJUNI_RESQUESTING           = -3,
        KJUNI_IDLE                  = -4,
        KJUNI_CONNECT_INTERRUPT     = -5,
        UMP_MSG_STATE_ERROR = 0,  // Some error occured.
        UMP_MSG_STATE_CHANGED = 1,  // Player state changed. arg1 is the player state(0:Idle 1:Initialized 2:Asynchronous preparing 3:Synchronous preparing 4: Prepared 5:Started 6:Paused 7:Stopped 8:Playback completed)
        UMP_MSG_VIDEO_SIZE_CHANGED = 2,  // Video resolution changed. arg1:width, arg2:height
        UMP_MSG_SEEK_COMPLETED = 3,  // Seek completed
        UMP_MSG_RECORD_START = 4,  //Recording started
        UMP_MSG_SNAPSHOT = 5,  //Snapshot taken
        UMP_MSG_BUFFERING_START = 6,  // Buffering started
        UMP_MSG_BUFFERING_END = 7,  // Buffering ended
        UMP_MSG_BUFFERING_UPDATE = 8,  // Buffering progress. str: 透传数据（用户缓存信息）
        UMP_MSG_VIDEO_RENDERING_START = 9,  // Video decoding normal, first frame displayed
    }

    /// <summary>
    /// Order matches VideoType so the integer values line up.
    /// </summary>
    public enum PlayType
    {
       Cloud,
       Local,
       SDCard
    }
}
