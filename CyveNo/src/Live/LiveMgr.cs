/*
 * Initializes the RayNetSdk device SDK through AsyncExecuteHelper.AsyncExecuteWaitForSeconds,
 * calling the 64-bit or 32-bit binding to match the process, and prints the seconds it took;
 * exceptions raised by the helper call itself are logged as errors.
 */
using System;

namespace CyveNo.Live
{
    /// <summary>
    /// 直播监控
    /// </summary>
    public class LiveMgr
    {
        public static void Init()
        {
            DateTime time = DateTime.Now;
            try
            {
                AsyncExecuteHelper.AsyncExecuteWaitForSeconds("RayNetSdk SDK初始化", () =>
                {
                    // The binding must match the process bitness, so Environment.Is64BitProcess
                    // picks it at run time.
                    if (Environment.Is64BitProcess)//64位环境
                        Sdk.RayNetSdk64.COM_AVD_DEV_Init();
                    else//32位环境
                    Sdk.RayNetSdk.COM_AVD_DEV_Init();

                    Console.WriteLine($"\r\nRayNetSdk初始化耗时：{DateTime.Now.Subtract(time).TotalSeconds} s");
                }, 0);
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog($"RayNetSdk SDK初始化异常：{ex.ToString()}", DrareTra.Helpers.LogType.Error);
            }
        }
    }
}
