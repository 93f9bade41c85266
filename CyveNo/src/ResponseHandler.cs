/*
 * Sends a reply for a request id, passing string payloads through unchanged and serializing any
 * other object to JSON first.
 */
using DrareTra.Helpers;
using DrareTra.Rpc;

namespace CyveNo
{
    abstract class ResponseHandler
    {
        protected virtual void Response(Connector connector,string method, long seqID, object responseData)
        {
            var content = (responseData is string) ? (string)responseData : JsonHelper.ToJson(responseData);
            connector.Response(method, seqID, content);
        }
    }
}
