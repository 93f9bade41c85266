/*
 * Answers a decoder's register-output request. It fetches a token code over HTTP, encrypts it and
 * sends it back as the reply, while in parallel copying the outputs, identity and version details
 * from the request onto the DecoderItem. The HTTP call becomes an awaitable step through a
 * listener that stores the result and releases the semaphore that GetTokenCodeByToken waits on.
 */
using IModelDataHandle.NetData.CloudEyes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Net;
using DrareTra.Helpers;
using DrareTra.Rpc;

namespace CyveNo
{
    class RegisterOutputHandler : ResponseHandler, IReceiveHandler
    {
        private string m_AccessToken = "";
        private string m_tokenCode = "";

        /// <summary>
        /// Starts at zero, so each wait blocks until the callback releases it or the timeout ends.
        /// </summary>
        SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);
        public async Task<string> GetTokenCodeByToken()
        {
            m_AccessToken = HttpMgr.accessToken;
            EventMgr.AddListener(S_GetTokenCodeByToken._ID, CallBackGetTokenCodeByToken);
            var ht = new Dictionary<string, string>();
            ht.Add("accessToken", m_AccessToken);
            ht.Add("thirdAppId", NetConfig.appId);
            ht.Add("encrypt", "0");
            HttpMgr.SendPost(S_GetTokenCodeByToken._ID, S_GetTokenCodeByToken._URL, ht);
            // Waits at most 5000 ms; on timeout the method carries on and encrypts whatever
            // m_tokenCode still holds from an earlier reply.
            await semaphoreSlim.WaitAsync(5000);

            return XXTeaHelper.Encrypt(m_tokenCode, NetConfig.appsecret);
        }

        private void CallBackGetTokenCodeByToken(object pargs)
        {
            // The listener removes itself, so each post is paired with one callback.
            EventMgr.RemoveListener(S_GetTokenCodeByToken._ID, CallBackGetTokenCodeByToken);
            var s = (S_GetTokenCodeByToken)pargs;
            m_tokenCode = s.data;
           
            semaphoreSlim.Release();

        }

        public string Method { get; } = "Controller/ManageProjector/RegisterOutput";

        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            var tsk = Task.Run(async () =>
            {
                // Clears a listener left registered by an earlier call that never got its
                // callback, before GetTokenCodeByToken adds a new one.
                EventMgr.RemoveListener(S_GetTokenCodeByToken._ID, CallBackGetTokenCodeByToken);
                var tokenCode = await GetTokenCodeByToken();
                // Only tokenCode carries data; identify is fixed at 0 and computerName and outputs
                // are empty strings.
                Response(connector, Method, reqID, new { identify = 0, computerName = "", outputs = "", tokenCode = tokenCode });
            });

            System.Console.WriteLine($"{Method} {type} {reqID} {agrs}");
           
            try
            {
                // Runs on the calling thread, concurrently with the token task above. Unlike
                // ConnecterConnectHandler, it checks no code and does not set deviceType, and
                // parse errors are only logged without affecting the reply.
                var callBack = JsonConvert.DeserializeObject<DecoderReult<RegisterOutputInfo>>(agrs);
                if (callBack != null)
                {
                    decoder.Channels = callBack.data.outputs;
                    decoder.deviceNumber = callBack.data.identify;
                    decoder.decoderClientAppVersion = callBack.data.windowAppVersion;
                    //取到过来的解码器版本号 
                    decoder.windowAppVersionID = callBack.data.windowAppVersionID;
                    decoder.is64BitOperatingSystem = callBack.data.is64BitOperatingSystem;
                    DecoderService.Instance.UpdateDecoderItem(decoder);

                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }

            return tsk;
        }
    }





    public class RegisterOutputInfo
    {
        public string identify { get; set; }
        public string outputs { get; set; }
        public string windowAppVersion { get; set; }
        public int windowAppVersionID { get; set; }
        public int is64BitOperatingSystem { get; set; }
        public string computerName { get; set; }
    }
}
