using System.Threading.Tasks;
using DrareTra.Rpc;

namespace CyveNo
{
    /// <summary>
    /// Handles one method sent by a decoder (see ReceiveHandlerFactory). Messages that came by
    /// broadcast have no connector and no decoder, only sourceIp.
    /// </summary>
    public interface IReceiveHandler
    {
        string Method { get; }

        Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "");
    }
}
