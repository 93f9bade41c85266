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
