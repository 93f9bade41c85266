/*
 * Reacts to a token-expiry message by asking the login notifier to show the login prompt, then
 * returns an already completed task without reading any argument.
 */
using System.Threading.Tasks;
using CyveNo.ViewModels;
using DrareTra.Rpc;

namespace CyveNo.Views
{
    /// <summary>
    /// Token过期处理逻辑
    /// </summary>
    class TokenOutOfTimeHandler: IReceiveHandler
    {
        public string Method { get; } = "Controller/ManageProjector/TokenOutOfTime";

        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            LoginWinNotifySinglton.NotifyLogin();
            return Task.CompletedTask;
        }
    }
}
