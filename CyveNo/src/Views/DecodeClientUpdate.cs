/*
 * Checks whether a decoder client has a newer version and records the answer on its DecoderItem.
 * The static constructor binds a call ID to the S_JudgeOnline reply type and registers a listener
 * that puts each reply into one cache slot. CheckAppUpdate empties that slot and posts the
 * request. It then polls the slot until a reply lands or the wait runs out, and pops it. The reply
 * code decides whether the item's update fields are set or cleared through the UI helper.
 */
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;

namespace CyveNo.Views
{
    /// <summary>
    /// 解码端客户端在线升级业务
    /// </summary>
    class DecodeClientUpdate
    {
        /// <summary>
        /// 唯一调用ID，用于区分不同的调用请求
        /// </summary>
        private static string _id;

        /// <summary>
        /// Runs once, before the class is first used, so the reply binding and listener exist
        /// before CheckAppUpdate sends anything.
        /// </summary>
        static DecodeClientUpdate()
        {
            //绑定检查应用版本更新的请求方法
            _id = S_JudgeOnline._ID + "_DecoderAppClient";
            HttpMgr.BindDataType(_id, typeof(S_JudgeOnline));
            EventMgr.AddListener(_id, CallBackJudgeOnline);
        }

        /// <summary>
        /// A null argument is ignored. A reply that is not an S_JudgeOnline becomes null through
        /// the as cast and is stored as null, so the polling loop keeps waiting.
        /// </summary>
        private static void CallBackJudgeOnline(object pArgs)
        {
            if (pArgs == null)
                return;
            S_JudgeOnline reply = pArgs as S_JudgeOnline;
            CodingHelper.SetCache(_cacheUrlKey, reply);
        }

        private static String _cacheUrlKey
        {
            get { return "DECODERAPPUPDATE"; }
        }

        //检查客户端新版本
        public static async Task CheckAppUpdate(DecoderItem decoderItem)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(decoderItem.decoderClientAppVersion))
                {
                    //低版本解码端版本号为空
                    return;
                }

                // Emptying the slot first stops a reply left over from an earlier check from
                // ending the wait at once.
                CodingHelper.SetCache(_cacheUrlKey, null);
                //请求参数设置
                var param = new Dictionary<string, string>();
                // Appending an empty string turns the ID into text, and a null ID becomes an empty
                // string.
                param.Add("code", decoderItem.windowAppVersionID + "");//指定编号转换版本
                if (decoderItem.is64BitOperatingSystem == 1)
                {
                    var val64 = ConfigurationManager.AppSettings["windowAppChannel64Decoder"];
                    // The fallback channel is used when the app setting is missing or blank; the
                    // 32-bit branch does the same.
                    param.Add("channel", string.IsNullOrWhiteSpace(val64) ? "defaultQD64" : val64);
                }
                else
                {
                    var val32 = ConfigurationManager.AppSettings["windowAppChannel32Decoder"];
                    param.Add("channel", string.IsNullOrWhiteSpace(val32) ? "defaultQD" : val32);
                }
                //渠道编号
                param.Add("type", "13");

                HttpMgr.SendPost(_id, S_JudgeOnline._URL, param);

                // 等待在线升级器事件，最多检测1000次，每5毫秒检测一次事件
                int seconds = 0;
                // Despite its name, seconds counts polling rounds. The loop breaks once it passes
                // 1000, which is after about 1002 delays of at least 5 ms each.
                while (CodingHelper.GetCache(_cacheUrlKey) == null)
                {
                    await Task.Delay(5);//时间间隔为5毫秒
                    if (seconds > 1000)
                    {
                        break;
                    }
                    seconds += 1;
                }
                // Result is null when no reply came in time, and then the item is left unchanged.
                var result = CodingHelper.PopCache(_cacheUrlKey) as S_JudgeOnline;

                if (result != null)
                {
                    switch (result.code)
                    {
                        // Codes 0 and 1 offer a new version, but it is only taken when an MD5 is
                        // supplied.
                        case 0:
                        case 1:
                            if (string.IsNullOrWhiteSpace(result.md5))
                            {
                                LogHelper.WriteLog("检查版本更新，返回MD5值为空", DrareTra.Helpers.LogType.WARN, "", "");
                                return;
                            }

                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查版本更新", new Action(() =>
                            {
                                decoderItem.NewVersion = result.version;
                                decoderItem.updateUrl = result.url;
                                decoderItem.md5 = result.md5;
                                decoderItem.IsNeedUpdate = true;
                            }));

                            break;
                        case 2:
                        case 3:
                            //已是最新版本
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("已是最新版本", new Action(() =>
                            {
                                decoderItem.IsNeedUpdate = false;
                                decoderItem.IsUpdatedating = false;
                                decoderItem.updateUrl = "";
                                decoderItem.md5 = "";
                            }));
                            break;
                        // Any other code leaves the item as it was.
                        default:
                            //接口返回错误
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the awaited task still completes
                // normally.
                LogHelper.WriteLog("检查版本更新发生异常：" + e.ToString(), DrareTra.Helpers.LogType.ERROR, "", "");
            }
        }

    }
}
