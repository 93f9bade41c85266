/*
 * Carries an upgrade result reported back over RPC as three strings: identify, code and msg.
 */
namespace CyveNo.Views
{
    /// <summary>
    /// 发送更新客户端返回的升级结果
    /// RPC数据
    /// </summary>
    public class ClientUpdateStatusInfo
    {
        public string identify { get; set; }
        public string code { get; set; }
        public string msg { get; set; }
    }
}
