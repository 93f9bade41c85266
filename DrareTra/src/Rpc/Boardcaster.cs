using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Helpers;
using Newtonsoft.Json;

namespace DrareTra.Rpc
{
    /// <summary>
    /// Broadcast side of the decoder protocol: a request goes out as one UDP datagram (the same
    /// JSON message a Connector writes) to every host of the local network, and each answer is
    /// handed to OnReceived(method, sender IP, type, reqID, data).
    /// </summary>
    public class Boardcaster
    {
        /// <summary>
        /// The port decoders listen on for broadcasts.
        /// </summary>
        private const int Port = 9090;

        private static long _seq;
        private UdpClient _udp;

        public event Action<string, string, string, long, string> OnReceived;

        /// <summary>
        /// Opens the socket and starts listening for answers on a background thread.
        /// </summary>
        public void Connect()
        {
            if (_udp != null)
                return;
            try
            {
                _udp = new UdpClient(0) { EnableBroadcast = true };
                Task.Run(() => Receive(_udp));
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("广播服务启动失败：" + e.Message, LogType.Error);
                _udp = null;
            }
        }

        public void Request(string method, string data)
        {
            if (_udp == null)
                return;
            try
            {
                var message = new RpcMessage { method = method, type = "request", reqID = Interlocked.Increment(ref _seq), data = data };
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
                _udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Broadcast, Port));
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("广播发送失败：" + e.Message, LogType.Error);
            }
        }

        private void Receive(UdpClient udp)
        {
            while (true)
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var bytes = udp.Receive(ref from);
                    var message = JsonConvert.DeserializeObject<RpcMessage>(Encoding.UTF8.GetString(bytes));
                    if (message != null)
                        OnReceived?.Invoke(message.method, from.Address.ToString(), message.type, message.reqID, message.data);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("广播接收失败：" + e.Message, LogType.Error);
                    Thread.Sleep(100);
                }
            }
        }
    }
}
