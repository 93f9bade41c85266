/*
 * Handles a plugin-change notice by encrypting the logged-in access token with the app secret and
 * asking the decoder, over the same connector, to register its outputs again. On a reply with code
 * "0", the reply is copied into the DecoderItem on the UI thread and then saved through
 * DecoderService. All of this runs on a thread-pool task, and any exception is caught and logged.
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
    class PluginChangedHandler : IReceiveHandler
    {

        public string Method
        {
            get
            {
                // Must equal the string ReceiveHandlerFactory.Create maps to this handler, or the
                // notice never reaches it.
                return "Controller/ManageProjector/PluginNotify";
            }
        }

        /// <summary>
        /// Re-requests output registration after a plugin change, so the decoder's channels and
        /// version are refreshed.
        /// </summary>
        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {

            return Task.Run(() =>
            {
                try
                {
                    var accessToke = XXTeaHelper.Encrypt(RunDataMgr.login.accessToken, NetConfig.appsecret);
                    // Only the token is sent here; no roleId goes with it.
                    var param = new { accessToken = accessToke };
                    var content = JsonConvert.SerializeObject(param);
                    // Same 6000 ms wait as on connect. A null reply or a non-zero code leaves the
                    // decoder unchanged.
                    var data = connector.RequestWithResponse("Projector/ManageProjector/RequestRegisterOutput", content, 6000);
                    // Logged before the null check, so a timed-out request is logged with an empty
                    // value.
                    LogHelper.WriteLog(" 解码器信息 " + data, LogType.Debug);
                    if (data != null)
                    {
                        var res = JsonConvert.DeserializeObject<DecoderReult<RegisterOutputInfo>>(data);
                        // res.data is not null-checked; a code "0" reply with no data throws
                        // inside Invoke, which rethrows to the catch below.
                        if (res != null && res.code == "0")
                        {
                            // Fields are set on the UI thread and finished before
                            // UpdateDecoderItem runs.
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

                            // Sent only after a successful update, with the registration data as
                            // JSON.
                            LogHelperExtends.SendDecoderLog("app_dailyActive", JsonConvert.SerializeObject(res.data));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Malformed JSON and update errors end here, so the returned task does not
                    // fault.
                    LogHelperExtends.Error(ex);
                }
            });

        }



    }

}
