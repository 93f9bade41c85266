namespace DrareTra.Helpers
{
    /// <summary>
    /// 分栏类别
    /// </summary>
    public enum SectionType
    {
        /// <summary>
        /// 用户信息
        /// </summary>
        UserInfo,
    }

    /// <summary>
    /// 存储类型
    /// </summary>
    public enum KeyType
    {
        /// <summary>
        /// Keys for stored values under SectionType sections.
        /// </summary>
        UserName,
        Password,
    }

    /// <summary>
    /// 写异常日志类型
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Values are explicit, so persisted or compared numbers stay stable when members are
        /// reordered; new types need new numbers.
        /// </summary>
        Debug = 0,
        Warning = 1,
        Error = 2,
        Info = 3,
        InterFace = 4,
        ProgromDebug = 5,
        PlayerDebug=6,
        PlayerWarning=7,
        PlayerError=8,
        PlayerInfo=9,
        PlayerManMade=10,
        SystemLog=11,
        HttpInfo = 12, // http请求日志
        WebInfo = 13, // web请求日志
        Record = 14, // 守护进程(dorteRo)运行记录
        LocalException = 15, // 守护进程(dorteRo)捕获的异常
        MAIN = 16, // 登录等主流程
        OPERATION = 17, // 用户操作
        // names TELNERIO.VLC / TY.VLCPlayerForm write
        ERROR = 45,
        INFO = 46,
        DEBUG = 47,
        WARN = 48,
        Warn = 49,
        Operation = 50,
        ErrorMsg = 18, // 播放器错误信息
        Normal = 19, // 播放器常规记录
        Trace = 20, // 播放器跟踪
        Stop = 21, // 停止播放
        MediaMsg = 22, // 媒体操作消息
        Config = 23, // 配置读取
        Banned = 24, // 禁用
        // CyveNo writes these names too
        Information = 51,
        Web = 52,
        DEFAULT = 25, // 默认
        DebugError = 26, // 调试错误
        FocusDebug = 27, // 聚焦调试
        TEST = 28, // 测试
        ConsoleLog = 29, // 控制台输出
        HANDLE_API = 30, // 接口处理
        HANDLE_TREE = 31, // 设备树处理
        Preview_RealTimePlay = 32, // 实时预览
        // CyveNo views write these names too
        Exception = 33, // 异常
        FATAL = 34, // 致命错误
        Infomation = 53,
        LogFile = 35, // 日志文件
        Result = 36, // 结果
        Server = 37, // 服务端
        error = 54,
        unkown = 38, // 未知
        warn = 55,
        // CyveNo decoder/push/root files write these names too
        Ex = 39, // 扩展/初始化记录
        All = 40, // 全部
        WatchWall = 41, // 电视墙(解码器)操作
        ErrorPush = 42, // 推送错误
        FILE = 43, // 文件操作
        Call = 44, // 呼叫
        用户操作 = 56,
        错误日志 = 57,
        网络日志 = 58,
        // CyveNo message, radio and AI views write these names too
        CHECK = 59,
        DeBug = 60,
        FatalError = 61,
        RUNNING = 62,
        Temp = 63,
        检测异常 = 64,
    }

    /// <summary>
    /// 调试模式：log log、debug log 、error log
    /// </summary>

    public enum LogTalleViaType
    {
        /// <summary>
        /// 输出log/debug/error
        /// </summary>
        LogContent = 0,
        /// <summary>
        /// 输出debug
        /// </summary>
        PointContent = 1,
    }

    /// <summary>
    /// 分辨率列表
    /// </summary>
    public enum ResolutionTypeEnum
    {
        /// <summary>
        /// 高清
        /// </summary>
        HD=0,
        /// <summary>
        /// 标清
        /// </summary>
        BD=1,
        /// <summary>
        /// 标清 (the name CyveNo's wall and settings code uses)
        /// </summary>
        SD=BD,
    }

   
}
