/*
 * Handles a decoder's ready notice by either re-registering or restoring its windows, depending on
 * the code in the notice.
 */
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using System.Threading.Tasks;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Rpc;
using CyveNo.Views;

namespace CyveNo
{

    class ProjectorReadyHandler : IReceiveHandler
    {
        public string Method { get; } = "Controller/ManageProjector/ProjectorReady";

        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            return Task.Run(() =>
            {
                var accessTokenResult = JsonConvert.DeserializeObject<AccessTokenResult>(agrs);
                // Code 1 triggers a fresh RequestRegisterOutput carrying only the encrypted access
                // token, without the role id that ConnecterConnectHandler also sends; the reply
                // goes to the decoder log and is not copied onto the DecoderItem. Every other code
                // hands the decoder to OnDecoderConnectedRecovery.
                if (accessTokenResult.code ==1)
                {
                    var accessToke = XXTeaHelper.Encrypt(RunDataMgr.login.accessToken, NetConfig.appsecret);
                    var param = new { accessToken = accessToke };
                    var content = JsonConvert.SerializeObject(param);
                    var result = connector.RequestWithResponse("Projector/ManageProjector/RequestRegisterOutput", content, 6000);
                    LogHelperExtends.SendDecoderLog("app_dailyActive", result);
                }
                else
                {
                    MultiTvWallManager<IBlockGridItemSelector>.Instance.OnDecoderConnectedRecovery(decoder);
                }
            });
        }
    }
}
