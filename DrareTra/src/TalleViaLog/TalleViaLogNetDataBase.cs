namespace DrareTra.TalleViaLog
{
    /// <summary>
    /// 埋点日志上报的网络返回基类
    /// </summary>
    public class TalleViaLogNetDataBase
    {
    }
}
