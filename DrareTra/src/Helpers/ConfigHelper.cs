using System.Configuration;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 读取程序配置(appSettings)
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// 读取appSettings中的值，没有时返回null
        /// </summary>
        public static string GetAppSetting(string pKey)
        {
            // ConfigurationSettings(System.dll)与ConfigurationManager读的是同一个appSettings
            return ConfigurationSettings.AppSettings[pKey];
        }
    }
}
