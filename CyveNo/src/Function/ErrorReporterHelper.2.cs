/*
 * Gates error-reporting work on the IsOpenErrorReport app setting. RunErrorReport starts a
 * reporter executable from the application folder and passes it this process's id and name.
 * WriteLoginMsg saves the encrypted current login and the app version to an INI file. Both do
 * their work on background tasks and return at once when the setting is off.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo;

namespace CyveNo.Function
{
    /// <summary>
    /// 错误报告助手类
    /// [ErrorReport Section]
    /// IsOpenErrorReport=false //是否开启错误报告程序
    /// </summary>
    public class ErrorReporterHelper
    {
        /// <summary>
        /// 判断是否开启错误报告
        /// </summary>
        /// <returns></returns>
        private static bool JudgeErrorReporterOpen()
        {
            string IsOpenErrorReport = ConfigurationManager.AppSettings["IsOpenErrorReport"];
            // A missing or blank setting means off; a value that is not a boolean makes
            // Convert.ToBoolean throw FormatException.
            return !string.IsNullOrWhiteSpace(IsOpenErrorReport) && Convert.ToBoolean(IsOpenErrorReport);
        }

        /// <summary>
        /// 运行错误程序
        /// </summary>
        public static void RunErrorReport()
        {
            if (!JudgeErrorReporterOpen())
            {
                return;
            }

            AsyncExecuteHelper.CreateTask("启动异常报告程序", () =>
            {
                //获取信息
                Process proc = Process.GetCurrentProcess();
                int procId = proc.Id;
                string procName = proc.ProcessName;

                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\tyErrorReporter.exe";
                // The two values are joined by a space, e.g. "1234 App".
                info.Arguments = string.Join(" ", procId, procName);//参数两个一个进程名称和当前客户端的进程ID
                // The runas verb asks Windows to start the reporter elevated.
                info.Verb = "runas";
                Process.Start(info);//启动新的进程 

            });


        }

        /// <summary>
        /// 写入用户信息
        /// </summary>
        /// <returns></returns>
        public static void WriteLoginMsg()
        {
            if (!JudgeErrorReporterOpen())
            {
                return;
            }

            AsyncExecuteHelper.CreateTask("写入用户信息", () =>
            {
                IniHelper fileHelper = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "IniConfig/UserInfo.ini");

                // The login object is serialized to JSON, then XXTea-encrypted with the product id
                // before being written to the UserInfo section.
                string strLogin = JsonHelper.JsonSerializerByObj(IModelDataHandle.RunData.RunDataMgr.login,false);  // 保存登陆信息
                fileHelper.IniWriteValue("UserInfo", "login", XXTeaHelper.Encrypt(strLogin, NetConfig.productId));  // 保存登陆信息
                fileHelper.IniWriteValue("UserInfo", "windowAppVersion", System.Configuration.ConfigurationManager.AppSettings["windowAppVersion"]);  // 写入当前客户端的版本号
            });
        }
    }
}
