/*
 * Handles the MulticastInfo RPC method. Each payload is parsed on a worker task into a list of
 * connection entries. If parsing yields an object, it is raised as a NewDecoderSearched event
 * together with the sender's IP. ConnectInfo and MulticastInfoDto give the JSON shapes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Rpc;
using CyveNo.Event;

namespace CyveNo.Views
{
    class MulticastInfoHandler : IReceiveHandler
    {
        public string Method
        {
            get;
        } = "Controller/ManageProjector/MulticastInfo";

        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            // A parse error thrown inside surfaces through the returned task, not synchronously to
            // the caller.
            return Task.Run(() =>
            {
                Console.WriteLine(String.Format("{0} {1} {2} {3}", Method, type, reqID, agrs));
                MulticastInfoDto multicastsObj = JsonConvert.DeserializeObject<MulticastInfoDto>(agrs);
                if (multicastsObj != null)
                {
                    // Listeners receive an object array holding the parsed DTO first and then
                    // sourceIp.
                    EventMgr.TriggerEvent(EventId.NewDecoderSearched, new object[] { multicastsObj, sourceIp }, false);
                }
            });
        }
    }
    public class ConnectInfo
    {
        public string ip = "";  //被连接RPC会话服务器的ip
        /// <summary>
        /// It stays 9090 when the JSON omits port.
        /// </summary>
        public int port = 9090;  //被连接RPC会话服务器的端口
        public string netmask = "";  //被连接RPC会话服务器对应的子网掩码
        public string computerName = "";  //被连接RPC会话服务器对应的计算机名
        public string identify = "";
    }
    public class MulticastInfoDto
    {
        public List<ConnectInfo> connectInfos;
    }

}
