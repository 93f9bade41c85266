using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Helpers;
using Newtonsoft.Json;

namespace DrareTra.Rpc
{
    /// <summary>
    /// One message of the controller/decoder session: a JSON object per line over TCP.
    /// type is "request" for a call, "response" for its answer (same reqID), "notify" for a call
    /// that wants no answer.
    /// </summary>
    internal class RpcMessage
    {
        public string method { get; set; }
        public string type { get; set; }
        public long reqID { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// RPC session with one decoder (IP and port). Connect keeps the session up: after a failure
    /// or a lost link OnError is raised and the connection is tried again until Stop is called.
    /// Messages from the decoder that are not answers to a pending RequestWithResponse go to
    /// OnReceived(method, type, reqID, data).
    /// </summary>
    public class Connector
    {
        private const int ConnectTimeout = 5000;
        private const int RetryDelay = 3000;

        private static long _seq;

        private readonly string _ip;
        private readonly int _port;
        private readonly object _writeLock = new object();
        private readonly ConcurrentDictionary<long, TaskCompletionSource<string>> _pending = new ConcurrentDictionary<long, TaskCompletionSource<string>>();
        private TcpClient _client;
        private StreamWriter _writer;
        private volatile bool _stopped;
        private Task _loop;

        public Action OnConencted;
        public Action<string, string, long, string> OnReceived;
        public Action<string> OnError;

        public Connector(string ip, int port)
        {
            _ip = ip;
            _port = port;
        }

        /// <summary>
        /// Starts the session on a background thread and returns at once.
        /// </summary>
        public void Connect()
        {
            _stopped = false;
            if (_loop != null && !_loop.IsCompleted)
                return;
            _loop = Task.Run(() => Run());
        }

        /// <summary>
        /// Closes the session; no reconnect and no OnError follow.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
            Close();
            foreach (var pair in _pending)
            {
                pair.Value.TrySetResult(null);
            }
            _pending.Clear();
        }

        public void Request(string method, string data, bool isAsync = false)
        {
            var message = new RpcMessage { method = method, type = "notify", reqID = Interlocked.Increment(ref _seq), data = data };
            if (isAsync)
                Task.Run(() => Send(message));
            else
                Send(message);
        }

        /// <summary>
        /// Sends a request and waits up to timeout ms for its answer; null when not connected,
        /// when sending fails or when no answer came in time.
        /// </summary>
        public string RequestWithResponse(string method, string data, int timeout)
        {
            var message = new RpcMessage { method = method, type = "request", reqID = Interlocked.Increment(ref _seq), data = data };
            var waiter = new TaskCompletionSource<string>();
            _pending[message.reqID] = waiter;
            try
            {
                if (!Send(message))
                    return null;
                return waiter.Task.Wait(timeout) ? waiter.Task.Result : null;
            }
            finally
            {
                _pending.TryRemove(message.reqID, out _);
            }
        }

        public void Response(string method, long seqID, string data)
        {
            Send(new RpcMessage { method = method, type = "response", reqID = seqID, data = data });
        }

        private bool Send(RpcMessage message)
        {
            try
            {
                lock (_writeLock)
                {
                    if (_writer == null)
                        return false;
                    _writer.WriteLine(JsonConvert.SerializeObject(message));
                    _writer.Flush();
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("RPC发送失败：" + e.Message, LogType.Error);
                return false;
            }
        }

        private void Run()
        {
            while (!_stopped)
            {
                string error = null;
                try
                {
                    var client = new TcpClient();
                    if (!client.ConnectAsync(_ip, _port).Wait(ConnectTimeout))
                    {
                        client.Close();
                        throw new TimeoutException($"连接 {_ip}:{_port} 超时");
                    }
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, new UTF8Encoding(false));
                    lock (_writeLock)
                    {
                        _client = client;
                        _writer = new StreamWriter(stream, new UTF8Encoding(false));
                    }
                    if (_stopped)
                        break;
                    OnConencted?.Invoke();

                    string line;
                    while (!_stopped && (line = reader.ReadLine()) != null)
                    {
                        Dispatch(line);
                    }
                    error = "连接已断开";
                }
                catch (Exception e)
                {
                    error = e.InnerException?.Message ?? e.Message;
                }
                finally
                {
                    Close();
                }

                if (_stopped)
                    break;
                OnError?.Invoke(error);
                Thread.Sleep(RetryDelay);
            }
        }

        private void Dispatch(string line)
        {
            RpcMessage message;
            try
            {
                message = JsonConvert.DeserializeObject<RpcMessage>(line);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("RPC消息格式错误：" + e.Message, LogType.Error);
                return;
            }
            if (message == null)
                return;
            if (message.type == "response" && _pending.TryGetValue(message.reqID, out var waiter))
            {
                waiter.TrySetResult(message.data);
                return;
            }
            OnReceived?.Invoke(message.method, message.type, message.reqID, message.data);
        }

        private void Close()
        {
            lock (_writeLock)
            {
                try
                {
                    _client?.Close();
                }
                catch
                {
                }
                _client = null;
                _writer = null;
            }
        }
    }
}
