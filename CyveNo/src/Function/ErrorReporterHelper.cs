/*
 * Runs two background actions, both controlled by the IsOpenErrorReport app setting. One launches
 * a reporter executable from the application folder, passing this process's id and name. The other
 * writes the encrypted login data and the app version to an INI file under the same folder.
 */
using IModelDataHandle.RunData;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using DrareTra.Helpers;
using DrareTra.Net;

namespace CyveNo.Function
{
    public class ErrorReporterHelper
    {
        /// <summary>
        /// 判断是否打开上报异常功能
        /// </summary>
        private static bool JudgeErrorReporterOpen()
        {
            // A missing or blank setting means off. A non-boolean value such as "yes" makes
            // Convert.ToBoolean throw FormatException.
            var config = ConfigurationManager.AppSettings["IsOpenErrorReport"];
            if (!string.IsNullOrWhiteSpace(config) && Convert.ToBoolean(config))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 运行异常报告
        /// </summary>
        public static void RunErrorReport()
        {
            if (!JudgeErrorReporterOpen())
            {
                return;
            }
            AsyncExecuteHelper.CreateTask("启动异常报告程序", () =>
            {
                Process process = Process.GetCurrentProcess();
                int currentProcessId = process.Id;
                string processName = process.ProcessName;
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = AppDomain.CurrentDomain.BaseDirectory + @"\dorteRo.exe";
                // Arguments take the form "<id> <name>", for example "4120 CyveNo".
                psi.Arguments = string.Join(" ", currentProcessId, processName);
                // The "runas" verb asks Windows to start the program elevated, which can show a
                // UAC prompt.
                psi.Verb = "runas";
                Process.Start(psi);
            });
        }

        /// <summary>
        /// 写入登入信息
        /// </summary>
        public static void WriteLoginMsg()
        {
            if (!JudgeErrorReporterOpen())
            {
                return;
            }
            AsyncExecuteHelper.CreateTask("写入用户信息", () =>
            {
                IniHelper helper = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + @"IniConfig/UserInfo.ini");
                var userInfoStr = JsonHelper.JsonSerializerByObj(RunDataMgr.login, false);
                // The login object is serialized to JSON and passed through XXTeaHelper.Encrypt
                // with NetConfig.productId before it is stored.
                helper.IniWriteValue("UserInfo", "login", XXTeaHelper.Encrypt(userInfoStr, NetConfig.productId));
                helper.IniWriteValue("UserInfo", "windowAppVersion", ConfigurationManager.AppSettings["windowAppVersion"]);
            });
        }
    }
}
