/*
 * Registers with a decoder once its connection is up. On a worker task it sends the encrypted
 * access token and role id, copies the returned output, identity and version details onto the
 * DecoderItem, and reports them to the decoder log. If the item is flagged as mid-update, it then
 * asks the decoder for its update status. Any non-null reply ends with ConnectedNotify; a null
 * reply leaves the item untouched and unnotified.
 */
using System.Threading.Tasks;
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using System;
using System.Windows;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Rpc;
using CyveNo.Views;


namespace CyveNo
{
    class ConnecterConnectHandler : IDecoderRequestHandler
    {
        public Task OnRequest(DecoderItem decoder, Connector conn)
        {

            return Task.Run(() =>
            {
                var accessToken = XXTeaHelper.Encrypt(RunDataMgr.login.accessToken, NetConfig.appsecret);
                var roleId = XXTeaHelper.Encrypt(NetConfig.roleId,NetConfig.appsecret);
                var param = new{accessToken= accessToken, roleId= roleId };
                var content = JsonConvert.SerializeObject(param);
                // Blocks this worker task until the reply arrives or the 6000 timeout passes; a
                // null result skips everything below.
                var data = conn.RequestWithResponse("Projector/ManageProjector/RequestRegisterOutput", content,6000);

               

                LogHelper.WriteLog(" 解码器信息 "+data, LogType.Debug);

             

                if (data != null)
                {
                    var res = JsonConvert.DeserializeObject<DecoderReult<RegisterOutputInfo>>(data);
                    // Code is compared as the string "0"; any other code leaves the item's fields
                    // unchanged but still reaches ConnectedNotify.
                    if (res != null && res.code == "0")
                    {
                        // Invoke is synchronous, so these properties are set on the UI thread
                        // before UpdateDecoderItem runs.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            decoder.Channels = res.data.outputs;
                            decoder.deviceNumber = res.data.identify;
                            decoder.deviceType = res.data.computerName;
                            decoder.decoderClientAppVersion = res.data.windowAppVersion;
                            //取到过来的解码器版本号 
                            decoder.windowAppVersionID = res.data.windowAppVersionID;
                            decoder.is64BitOperatingSystem = res.data.is64BitOperatingSystem;
                        });
                        DecoderService.Instance.UpdateDecoderItem(decoder);

                        LogHelperExtends.SendDecoderLog("app_dailyActive", JsonConvert.SerializeObject(res.data));

                    }

                    if (decoder.IsUpdatedating )
                    {
                        // deviceNumber here is whatever the item already held if the registration
                        // reply above was rejected.
                        var updateStatusRequest = JsonConvert.SerializeObject(new { identify = decoder.deviceNumber });
                        data = conn.RequestWithResponse("Projector/Update/GetUpdateStatus", updateStatusRequest,6000);

                        if (data != null)
                        {
                            var updateStatus = JsonConvert.DeserializeObject<ClientUpdateStatusInfo>(data);

                            //当解码器发的值是没有更新时，更新提示也设置为没有更新。正常情况不会这样
                            if ("未更新".Equals(updateStatus?.msg))
                                    decoder.IsUpdatedating = false;
                           
                        }
                    }

                    decoder.ConnectedNotify();
                }
            });
        }
    }
}
