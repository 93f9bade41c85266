/*
 * Restores a decoder output's window on the wall when the decoder asks for it. The arguments are
 * parsed on a worker task, and the output and squareNum are handed to RecoveryWindow together with
 * the connection's DecoderItem.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using DrareTra.Helpers;
using DrareTra.Rpc;
using CyveNo.Views;

namespace CyveNo
{
    class RecoveryWindowHandler : IReceiveHandler
    {
        public string Method { get; } = "Controller/PlayerControl/RecoveryWindow";

        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            return Task.Run(() =>
            {
              
                // Parse and recovery errors are logged here, so the returned task does not fault.
                try
                {
                    LogHelper.WriteLog("【解码器通道恢复】", LogType.Debug);
                    var callBack = JsonConvert.DeserializeObject<RecoveryWindowInfo>(agrs);
                    if (callBack != null)
                    {
                        MultiTvWallManager<IBlockGridItemSelector>.Instance.RecoveryWindow(decoder, callBack.output, callBack.squareNum);
                    }
                }
                catch(Exception ex)
                {
                    LogHelperExtends.Error(ex);
                }
            });
        }
    }

    public class RecoveryWindowInfo
    {
        public string output { get; set; }
        /// <summary>
        /// identify is parsed, but the call uses the DecoderItem passed in instead.
        /// </summary>
        public string identify { get; set; }
        public int squareNum { get; set; }
    }
}
