/*
 * Initializes the PC SDK by passing unisdkInitialize a unisdk_config built from NetConfig's app
 * secret and app id, together with HttpMgr.accessToken, inside a delegate handed to
 * AsyncExecuteHelper.AsyncExecuteWaitForSeconds with 0 as its last argument.
 */
using System;
using DrareTra.Helpers;
using DrareTra.Net;
using static CyveNo.Sdk.KjPCSdk;

namespace CyveNo
{
    public class PCSDKInAudio
    {
        /// <summary>
        /// 初始化PCSDK
        /// </summary>
        public static void Init()
        {
            DateTime dt = DateTime.Now;
            try
            {

                AsyncExecuteHelper.AsyncExecuteWaitForSeconds("初始化PCSDK，延时执行", ()=>{

                    unisdk_config config = new unisdk_config();
                    config.appSecret = NetConfig.appsecret;   // 设置参数
                    config.version = "v2.0";
                    config.appkey = NetConfig.appId;
                    config.type = CLIENT_TYPE.CLIENT_TYPE_PC;

                    // A blank token is only logged; initialization still goes ahead with it.
                    if (string.IsNullOrWhiteSpace(HttpMgr.accessToken))
                    {
                        LogHelper.WriteLog("初始化PCSDK时，token为空",LogType.Ex);
                    }
                    unisdkInitialize(HttpMgr.accessToken, ref config);

                    // dt is read before the delegate is scheduled, so the reported seconds include
                    // any time that passed before the helper ran it.
                    LogHelper.WriteLog($"\r\nPCSDK初始化耗时：{DateTime.Now.Subtract(dt).TotalSeconds } s", LogType.Ex);

                }, 0);





            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("初始化PCSDK异常！" + ex.ToString(), LogType.Exception);
            }
        }
    }
}
