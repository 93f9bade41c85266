using System.Threading.Tasks;
using DrareTra.Rpc;

namespace CyveNo
{
    /// <summary>
    /// Work the controller starts on a decoder's connection by itself (e.g. right after connect).
    /// </summary>
    public interface IDecoderRequestHandler
    {
        Task OnRequest(DecoderItem decoder, Connector conn);
    }
}
