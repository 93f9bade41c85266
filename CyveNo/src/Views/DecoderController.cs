/*
 * Sends control commands to video decoders and reports some outcomes through an event. Most public
 * methods follow the same steps. They return early on null input, then get a connector for the
 * decoder from the TvWallDecoderAdapter singleton. Next they wait up to 6000 ms for the decoder's
 * DecoderConnencted task using IsTimeOut, build an anonymous or typed body, and hand it to
 * Request, which serializes it to JSON and sends it without waiting for a reply. RefleshDecoder
 * and GetUpdateStatus instead use RequestWithResponse and parse the decoder's JSON answer;
 * RefleshDecoder also writes the returned outputs and identify back onto the DecoderItem.
 */
using HandyControl.Data;
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.ViewModels;
using DrareTra.Rpc;

namespace CyveNo.Views
{
    public class DecoderController
    {
        /// <summary>
        /// Raised with (success, message, decoder item). PlayAsync and ZoomAsync raise it on their
        /// caller's context. RefleshDecoder, GetUpdateStatus, ChangeSquare and OnOffDebugInfo raise
        /// it inside Task.Run, so a handler that touches WPF controls must marshal to the
        /// dispatcher itself.
        /// </summary>
        public event Action<bool, string, DecoderItem> OnHandlerResult;

        /// <summary>
        /// Sends a play command for one window block of one decoder output. Null arguments return
        /// without raising the event. A missing connector or a connection that is still pending
        /// after 6000 ms raises a failure. Success is raised as soon as Request returns; no reply
        /// from the decoder is awaited.
        /// </summary>
        public async Task PlayAsync(UserInfor deviceUserInfo, string url, DeviceFormItem deviceFormItem,int blockId)
        {
            if (deviceFormItem == null || deviceUserInfo == null)
            {
                return;
            }
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(deviceFormItem.DecoderItem);

            if (connecter == null)
            {
                OnHandlerResult?.Invoke(false, "无法连接解码器", deviceFormItem.DecoderItem);
                return;
            }
            // A faulted or cancelled connection task counts as completed, so it is not treated as
            // a timeout and the command is still sent.
            if (await this.IsTimeOut(deviceFormItem.DecoderItem.DecoderConnencted, 6000))
            {
                OnHandlerResult?.Invoke(false, "无法连接解码器", deviceFormItem.DecoderItem);
                return;
            }
            // blockId becomes squareNum, the window number inside the output. The remaining fields
            // come from the decoder item and the current user info.
            var body = new PlayBody();
            body.identify = deviceFormItem.DecoderItem.deviceNumber;
            body.output = deviceFormItem.channel;
            body.squareNum = blockId;
            body.url = url;
            body.deviceCode = deviceUserInfo.uid;
            body.deviceName = deviceUserInfo.currentDevice;
            body.treeType = deviceUserInfo.treeType;
            body.resolution = deviceUserInfo.resolution;
            Request(connecter, PlayBody.Meothod, body);
            OnHandlerResult?.Invoke(true, "发送播放指令成功", deviceFormItem.DecoderItem);

        }

        

        /// <summary>
        /// Returns true only when the timer wins the race. If the connection task is already
        /// complete, it returns false at once and starts no timer. Otherwise, for example, a
        /// connection that finishes at 2 s makes WhenAny return at 2 s with false. A connection
        /// still pending at 6 s returns true and writes a log line.
        /// </summary>
        private async Task<bool> IsTimeOut(Task task, int time = 6000)
        {
            if (task.IsCompleted)//任务完成了
            {
                return false;
            }
            //任务没有完成，就启动任务设置写上超时时间，拿最先执行完的那个
            Task timeOut = this.TimeOutTask(time);
            // WhenAny never throws for a faulted task, so a failed connection only ends the wait
            // early.
            await Task.WhenAny(task, timeOut);//意思是其中某一个任务完成了，则执行下面的
            // Both tasks may be complete when WhenAny returns, so the check requires the
            // connection to still be pending before it reports a timeout.
            if (timeOut.IsCompleted && !task.IsCompleted)//超时任务完成了，但是连接任务未完成
            {
                LogHelper.WriteLog("解码器超时未连接", LogType.INFO);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        public async Task Stop(DeviceFormItem deviceFormItem, int blockId,bool isPatrol = false)
        {
            // Unlike PlayAsync, every early exit here is silent; no event is raised.
            if (deviceFormItem == null)
            {
                return;
            }
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(deviceFormItem.DecoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(deviceFormItem.DecoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            var body = new StopBody();
            body.identify = deviceFormItem.DecoderItem.deviceNumber;
            body.output = deviceFormItem.channel;
            body.squareNum = blockId;
            // isPatrol is passed through so the decoder can tell a patrol-driven stop from a
            // manual one.
            body.isPatrol = isPatrol;
            Request(connecter, StopBody.Meothod, body);
        }

        /// <summary>
        /// A string argument is sent as-is, on the assumption that it is already JSON. Any other
        /// object goes through Newtonsoft, so the anonymous property names below (identify, output,
        /// squareNum…) become the JSON field names on the wire.
        /// </summary>
        private void Request(Connector connector,string method,object data)
        {
            var json = data is string ? (string)data : Newtonsoft.Json.JsonConvert.SerializeObject(data);
            // isAsync:true hands the message off without waiting for a decoder reply, so callers
            // learn nothing about whether the command succeeded.
            connector.Request(method, json,isAsync:true);
        }

        /// <summary>
        /// 关机
        /// </summary>
        public async Task ShutDown(DecoderItem decoderItem)
        {
            // Like the other device-management commands, this returns silently on every failure
            // path.
            if (decoderItem == null)
            {
                return;
            }
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(decoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            // The empty anonymous object serializes to {}, so the method name alone selects the
            // action.
            Request(connecter, "Projector/ManageProjector/CloseComputer", new { });
        }
        /// <summary>
        /// 重启
        /// </summary>
        public async Task Reboot(DecoderItem decoderItem)
        {
            if (decoderItem == null)
            {
                return;
            }
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(decoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            Request(connecter, "Projector/ManageProjector/RebootComputer", new { });
        }

        /// <summary>
        /// Asks the decoder to upload its logs, tagged with an encrypted phone value, then shows a
        /// popup.
        /// </summary>
        public async Task UploadLog(DecoderItem decoderItem,string phone)
        {
            if (decoderItem == null)
            {
                return;
            }
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(decoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            // The phone value is XXTea-encrypted with NetConfig.appsecret before it leaves the
            // application; the parameter variable is overwritten with the ciphertext.
            phone = XXTeaHelper.Encrypt(phone, NetConfig.appsecret);
            Request(connecter, "Projector/ManageProjector/UploadLog", new { identify= decoderItem.deviceNumber, phone = phone });
            // The popup is queued on the UI dispatcher at Background priority. It appears once the
            // request is handed off, whatever the decoder later does with it.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("日志打捞中", () =>
            {
                MessageBox_Ext.ShowPopup($" {decoderItem.DecoderName} 日志打捞中", 3000);
            }, DispatcherPriority.Background);
        }


        /// <summary>
        /// Sets a background image for one output; pic is forwarded unchanged in the image field.
        /// </summary>
        public async Task DeviceBackgroundImage(DeviceFormItem deviceFormItem,string pic,string deviceCode)
        {
            if (deviceFormItem == null)
            {
                return;
            }
            DecoderItem decoderItem = deviceFormItem.DecoderItem;
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(decoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            Request(connecter, "Projector/Background/DeviceBackgroundImage", new { identify = decoderItem.deviceNumber, deviceCode = deviceCode, image = pic, output = deviceFormItem.channel });
        }

        public async Task Snapshot(DeviceFormItem deviceFormItem, string deviceCode)
        {
            if (deviceFormItem == null)
            {
                return;
            }
            DecoderItem decoderItem = deviceFormItem.DecoderItem;
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(decoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            // The square number comes from deviceFormItem.WinNumber rather than from a parameter,
            // so the item must already hold the window being captured.
            Request(connecter, "Projector/Background/Snapshot", new { identify = decoderItem.deviceNumber, deviceCode = deviceCode, squareNum = deviceFormItem.WinNumber,output=deviceFormItem.channel });
        }

       /// <summary>
       /// Moves content between two squares of the same output; from and to are forwarded as given.
       /// </summary>
       public async Task SwitchSquare(DeviceFormItem deviceFormItem, int from,int to)
        {
            if (deviceFormItem == null)
            {
                return;
            }
            DecoderItem decoderItem = deviceFormItem.DecoderItem;
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(decoderItem);
            if (connecter == null)
            {
                return;
            }
            if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
            {
                return;
            }
            Request(connecter, "Projector/PlayerControl/SwitchSquare", new { identify = decoderItem.deviceNumber, from = from, to = to, output = deviceFormItem.channel });
        }

        /// <summary>
        /// 刷新解码器
        /// </summary>
        public Task RefleshDecoder(DecoderItem decoderItem)
        {
            // Runs on the thread pool. It sends the encrypted access token to the decoder and
            // waits up to 6000 for its registration reply. Any exception is caught and logged, so
            // the returned task always completes normally and raises no event in that case.
            return Task.Run(async () =>
            {
                try
                {
                    if (decoderItem == null)
                    {
                        return;
                    }
                    var decoderAdapter = TvWallDecoderAdapter.Instance;
                    var connecter = decoderAdapter.TryGetConnecter(decoderItem);
                    if (connecter == null)
                    {
                        OnHandlerResult?.Invoke(false, "找不到连接设备", decoderItem);
                        return;
                    }
                    if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                    {
                        OnHandlerResult?.Invoke(false, "设备连接超时", decoderItem);
                        return;
                    }

                    // The login access token is XXTea-encrypted with the app secret and wrapped as
                    // {"data": ...} before sending.
                    var json = XXTeaHelper.Encrypt(RunDataMgr.login.accessToken, NetConfig.appsecret);
                    var jsonData = JsonConvert.SerializeObject(new { data = json });

                    var resultJson = connecter.RequestWithResponse("Projector/ManageProjector/RequestRegisterOutput", jsonData, 6000);
                    LogHelper.WriteLog($" 解码器信息 {resultJson}", LogType.INFO);
                    // A null reply, for example after the wait expires, raises a failure. Any
                    // non-null reply raises success, even one whose code is not "0"; only a "0"
                    // reply updates the item.
                    if (resultJson != null)
                    {
                        var result = JsonConvert.DeserializeObject<DecoderReult<RegisterOutputInfo>>(resultJson);
                        // When code is "0" but data is null, reading result.data throws; the catch
                        // logs it and no event is raised.
                        if (result != null && result.code == "0")
                        {
                            // StopAll later splits this value on commas, so it holds the decoder's
                            // output list as text.
                            decoderItem.Channels = result.data.outputs;
                            // deviceNumber is the identify sent in every other command, so a
                            // refresh changes which id later requests target.
                            decoderItem.deviceNumber = result.data.identify;
                            // Persists the updated item through DecoderService, then reports the
                            // returned data to the activity log.
                            DecoderService.Instance.UpdateDecoderItem(decoderItem);
                            LogHelperExtends.SendDecoderLog("app_dailyActive", JsonConvert.SerializeObject(result.data));
                        }
                        OnHandlerResult?.Invoke(true, "操作成功", decoderItem);
                    }
                    else
                    {
                        OnHandlerResult?.Invoke(false, "操作失败", decoderItem);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
                return;
            });
        }

        /// <summary>
        /// 获取解码器升级状态
        /// </summary>
        public Task<ClientUpdateStatusInfo> GetUpdateStatus(DecoderItem decoderItem)
        {
            // Returns null on null input, a missing connector, a timeout, a null reply or any
            // exception. Only a parsed reply yields a status object.
            return Task.Run<ClientUpdateStatusInfo>(async () =>
            {
                try
                {
                    if (decoderItem == null)
                    {
                        return null;
                    }
                    var decoderAdapter = TvWallDecoderAdapter.Instance;
                    var connecter = decoderAdapter.TryGetConnecter(decoderItem);
                    if (connecter == null)
                    {
                        OnHandlerResult?.Invoke(false, "找不到连接设备", decoderItem);
                        return null;
                    }
                    if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                    {
                        OnHandlerResult?.Invoke(false, "设备连接超时", decoderItem);
                        return null;
                    }

                    var body = new { identify =decoderItem.deviceNumber };
                    var jsonData = JsonConvert.SerializeObject(body);

                    // The reply wait here is 2000000, in the same units as the 6000 used by
                    // RefleshDecoder, so this call can block its pool thread far longer.
                    var result = connecter.RequestWithResponse("Projector/Update/GetUpdateStatus", jsonData, 2000000);
                    if (result != null)
                    {
                        return JsonConvert.DeserializeObject<ClientUpdateStatusInfo>(result);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
                return null;
            });
        }

        /// <summary>
        /// Starts a refresh for every item at once, not one after another. A null or empty list
        /// returns an already completed task. A null element is harmless because RefleshDecoder
        /// returns early for it.
        /// </summary>
        public Task RefleshDecoders(List<DecoderItem> decoderItems)
        {
            if(decoderItems == null || !decoderItems.Any())
            {
                return Task.CompletedTask;
            }
            var tasks = new List<Task>();
            foreach (var decoderItem in decoderItems)
            {
                tasks.Add(this.RefleshDecoder(decoderItem));
            }
            // Each RefleshDecoder swallows its own exceptions, so the combined task completes when
            // the last refresh finishes and does not fault.
            return Task.WhenAll(tasks);
        }
        /// <summary>
        /// 切换分屏
        /// </summary>
        public Task ChangeSquare(DecoderItem decoderItem, string channel, int squareMode)
        {
            // Changes the split-screen mode of one output; squareMode is forwarded unchanged.
            return Task.Run(async () =>
            {
                try
                {
                    if (decoderItem == null)
                    {
                        return;
                    }
                    var decoderAdapter = TvWallDecoderAdapter.Instance;
                    var connecter = decoderAdapter.TryGetConnecter(decoderItem);
                    if (connecter == null)
                    {
                        OnHandlerResult?.Invoke(false, "找不到连接设备", decoderItem);
                        return;
                    }
                    if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                    {
                        OnHandlerResult?.Invoke(false, "设备连接超时", decoderItem);
                        return;
                    }
                    // A null deviceNumber is sent as an empty string instead of JSON null.
                    Request(connecter, "Projector/PlayerControl/ChangeSquare", new { identify = decoderItem.deviceNumber??"", output = channel, squareMode = squareMode });
                    OnHandlerResult?.Invoke(true, "操作成功", decoderItem);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
                return;
            });
        }


        /// <summary>
        /// 显示判别模型信息
        /// </summary>
        public Task OnOffDebugInfo(DecoderItem decoderItem,string channel, int squareNum, bool OnOffDebugInfo)
        {
            // The bool parameter shares the method's name and is sent as isShowInfo for one square
            // of one output.
            return Task.Run(async () =>
            {
                try
                {
                    if (decoderItem == null)
                    {
                        return;
                    }
                    var decoderAdapter = TvWallDecoderAdapter.Instance;
                    var connecter = decoderAdapter.TryGetConnecter(decoderItem);
                    if (connecter == null)
                    {
                        OnHandlerResult?.Invoke(false, "找不到连接设备", decoderItem);
                        return;
                    }
                    if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                    {
                        OnHandlerResult?.Invoke(false, "设备连接超时", decoderItem);
                        return;
                    }
                    Request(connecter, "Projector/PlayerControl/OnOffDebugInfo", new { identify = decoderItem.deviceNumber??"", output= channel,squareNum= squareNum,isShowInfo = OnOffDebugInfo });
                    OnHandlerResult?.Invoke(true, "操作成功", decoderItem);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
                return;
            });
        }





        /// <summary>
        /// 关闭所有分图块
        /// </summary>
        public Task StopAll(DecoderItem decoderItem)
        {
            return Task.Run(async () =>
            {
                try
                {
                    // The decoderItem is not null-checked here; any exception from the steps below
                    // is caught and logged.
                    var decoderAdapter = TvWallDecoderAdapter.Instance;
                    var connecter = decoderAdapter.TryGetConnecter(decoderItem);
                    if (connecter == null)
                    {
                        return;
                    }
                    if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                    {
                        return;
                    }
                    // Split never returns null. An empty Channels string gives one empty element,
                    // so one request with output "" is sent. A null Channels throws and is logged,
                    // and nothing is sent.
                    string[] outputs = decoderItem.Channels.Split(',');
                    if (outputs == null || outputs.Length == 0)
                        return;
                    // One StopAll request per output: Channels "1,2" sends two requests, with
                    // output "1" and then output "2".
                    foreach (var item in outputs)
                        Request(connecter, "Projector/PlayerControl/StopAll", new { identify = decoderItem.deviceNumber, output = item });
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
                return;
            });
        }

        /// <summary>
        /// 更新播放状态
        /// </summary>
        public async Task UpdateStatus(int squareNum, DeviceFormItem deviceFormItem,int code,string msg,string deviceCode,string deviceName)
        {
            // The inner work is awaited, so the End log line is written only after the request is
            // handed off or an early exit is taken. Exceptions inside are logged, not rethrown.
            await Task.Run( async () =>
            {
                try
                {
                    LogHelper.WriteLog($"[UpdateStatus  ] {deviceFormItem?.DecoderItem?.DecoderId} {squareNum} {DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")} Start", LogType.INFO);
                    if (deviceFormItem == null)
                    {
                        return;
                    }
                    var connecter = TvWallDecoderAdapter.Instance.TryGetConnecter(deviceFormItem.DecoderItem);
                    if (connecter == null)
                    {
                        return;
                    }
                    if (await this.IsTimeOut(deviceFormItem.DecoderItem.DecoderConnencted, 6000))
                    {
                        return;
                    }
                    // code and msg are sent as error and message, together with the device that
                    // was playing in that square.
                    var body = new { identify = deviceFormItem.DecoderItem.deviceNumber, output = deviceFormItem.channel, squareNum = squareNum, error = code, message = msg, deviceCode = deviceCode, deviceName = deviceName };
                    Request(connecter, "Projector/PlayerControl/UpdateStatus", body);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
            });
            LogHelper.WriteLog($"[UpdateStatus  ] {deviceFormItem?.DecoderItem?.DecoderId} {squareNum} {DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")} End", LogType.INFO);

        }


        /// <summary>
        /// 升级客户端
        /// </summary>
        public Task<bool> UpdateClient(DecoderItem decoderItem)
        {
            // True means only that the CheckUpdate request, with the item's updateUrl and md5, was
            // handed off. It does not mean the update succeeded. False covers a missing connector,
            // a timeout and exceptions.
            return Task.Run<bool>(async () =>
            {
                try
                {
                    var connecter = TvWallDecoderAdapter.Instance.TryGetConnecter(decoderItem);
                    if (connecter == null)
                    {
                        return false;
                    }
                    if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                    {
                        return false;
                    }
                    Request(connecter, "Projector/Update/CheckUpdate", new { identify = decoderItem.deviceNumber, url = decoderItem.updateUrl,md5=decoderItem.md5 });

                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.ERROR);
                }
                return false;
            });
        }


        /// <summary>
        /// 切换分辨率
        /// </summary>
        public Task ChangeResolution(DeviceFormItem deviceFormItem, int squareNum, int resolution)
        {
            // Unlike its neighbours, this has no try/catch and no null check. A null
            // deviceFormItem or any exception therefore faults the returned task instead of being
            // logged.
            return Task.Run(async () =>
            {
                DecoderItem decoderItem = deviceFormItem.DecoderItem;
                var connecter = TvWallDecoderAdapter.Instance.TryGetConnecter(decoderItem);
                if (connecter == null)
                {
                    return;
                }
                if (await this.IsTimeOut(decoderItem.DecoderConnencted, 6000))
                {
                    return;
                }
                Request(connecter, "Projector/Update/CheckUpdate", new { identify = decoderItem.deviceNumber, output = deviceFormItem.channel, squareNum = squareNum, resolution = resolution });


            });
        }

        /// <summary>
        /// Same flow and event messages as PlayAsync, but the typed body carries a zoom level for
        /// the given block.
        /// </summary>
        public async Task ZoomAsync(int zoom, DeviceFormItem deviceFormItem, int blockId)
        {
            if (deviceFormItem == null)
            {
                return;
            }
            var decoderAdapter = TvWallDecoderAdapter.Instance;
            var connecter = decoderAdapter.TryGetConnecter(deviceFormItem.DecoderItem);

            if (connecter == null)
            {
                OnHandlerResult?.Invoke(false, "无法连接解码器", deviceFormItem.DecoderItem);
                return;
            }
            if (await this.IsTimeOut(deviceFormItem.DecoderItem.DecoderConnencted, 6000))
            {
                OnHandlerResult?.Invoke(false, "无法连接解码器", deviceFormItem.DecoderItem);
                return;
            }
            var body = new ZoomBody();
            body.identify = deviceFormItem.DecoderItem.deviceNumber;
            body.output = deviceFormItem.channel;
            body.squareNum = blockId;
            body.zoom = zoom;
            Request(connecter, ZoomBody.Meothod, body);
            OnHandlerResult?.Invoke(true, "发送播放指令成功", deviceFormItem.DecoderItem);
        }
        #region 内部任务

        /// <summary>
        /// Completes after about time milliseconds. Thread.Sleep holds a thread-pool thread for the
        /// whole period, and nothing cancels it when the connection finishes first. IsTimeOut is
        /// its only caller.
        /// </summary>
        private Task TimeOutTask(int time = 6000)
        {
            return Task.Run(() =>
            {
                System.Threading.Thread.Sleep(time);
            });
        }
        #endregion
    }
}
