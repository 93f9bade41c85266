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
        // TELNERIO.VLC / TY.VLCPlayerForm write these names: the upper-case forms are the types above
        ERROR = Error,
        INFO = Info,
        DEBUG = Debug,
        WARN = Warning,
        Warn = Warning,
        Operation = OPERATION,
        ErrorMsg = 18, // 播放器错误信息
        Normal = 19, // 播放器常规记录
        Trace = 20, // 播放器跟踪
        Stop = 21, // 停止播放
        MediaMsg = 22, // 媒体操作消息
        Config = 23, // 配置读取
        Banned = 24, // 禁用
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
    }

   
}
