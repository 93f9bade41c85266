/*
 * Holds process-wide radio settings as static fields with built-in defaults, and Init overwrites
 * them from CloudRadioConfig.config in the application's startup folder. Init reads the value
 * attribute of each add element under the cloudRadioSettings root through GetXMLNodeIntValue,
 * which builds on GetXMLNodeStringValue. It then range-checks each number and restores that
 * field's default when the check fails. Any exception, such as a missing file or non-numeric text,
 * is logged and ends the read, so fields not yet reached keep whatever value they held before.
 */
using System;
using System.Xml;
using DrareTra.Helpers;
using IModelDataHandle.RunData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData;

using DrareTra.Net;

using DrareTra.Event;
using CyveNo.Event;
using IModelDataHandle.ResponseModel;
using CyveNo.ViewModels;
using System.Drawing.Imaging;

namespace CyveNo.SaveData
{
    public static class CloudRadioSetting
    {
        /// <summary>
        /// After Init the speeds stay within -500..500 with SlowSpeed no greater than FastSpeed and
        /// NormalSpeed between the two; these defaults already satisfy that.
        /// </summary>
        public static int FastSpeed = 250;
        public static int NormalSpeed = 0;
        public static int SlowSpeed = -250;
        /// <summary>
        /// Stays null until Init reaches this key; an absent element or attribute yields an empty
        /// string instead.
        /// </summary>
        public static string AuthorizedLink;
        /// <summary>
        /// Init accepts 0..3 for ManIndex and 0..1 for WomanIndex, falling back to 1 otherwise.
        /// </summary>
        public static int ManIndex  = 1;
        public static int WomanIndex = 1;

        public static int PageLarge = 10;

        /// <summary>
        /// 图片/视频单个文件可上传最大值
        /// </summary>
        public static int LocalFileMaxSize = 30;
        /// <summary>
        /// 在线录音的最长时长(分钟)
        /// </summary>
        public static int AudioFileMaxLength = 5;
        /// <summary>
        /// A second call re-reads the file and reapplies every check, overwriting values changed in
        /// memory since the last call.
        /// </summary>
        public static void Init()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                string configPath = System.Windows.Forms.Application.StartupPath + "\\CloudRadioConfig.config";
                doc.Load(configPath);

                // An absent key reads as -1, which lies inside the speed range and is kept as is,
                // whereas the index, page and size checks reject -1 and restore their defaults.
                FastSpeed = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='FastSpeed']");
                if (FastSpeed > 500 || FastSpeed < -500)
                {
                    FastSpeed = 250;
                }
                // SlowSpeed is compared with the FastSpeed already loaded, so FastSpeed must be
                // read first; e.g. FastSpeed 300 with SlowSpeed 400 resets SlowSpeed to -250.
                SlowSpeed = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='SlowSpeed']");
                if (SlowSpeed > 500 || SlowSpeed < -500 || SlowSpeed > FastSpeed)
                {
                    SlowSpeed = -250;
                }
                // Read last because it must lie between both bounds; with FastSpeed 300 and
                // SlowSpeed -100, a NormalSpeed of 350 or -200 becomes 0.
                NormalSpeed = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='NormalSpeed']");
                if (NormalSpeed > 500 || NormalSpeed < -500 || NormalSpeed > FastSpeed || NormalSpeed < SlowSpeed)
                {
                    NormalSpeed = 0;
                }
                ManIndex = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='ManIndex']");
                if (ManIndex > 3 || ManIndex < 0)
                {
                    ManIndex = 1;
                }
                WomanIndex = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='WomanIndex']");
                if (WomanIndex > 1 || WomanIndex < 0)
                {
                    WomanIndex = 1;
                }

                PageLarge = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='PageLarge']");
                if (PageLarge <= 0)
                {
                    PageLarge = 10;
                }

                // AudioFileMaxLength has no matching read in Init, so it keeps its initial value
                // of 5.
                LocalFileMaxSize = GetXMLNodeIntValue(doc, "/cloudRadioSettings/add[@key='LocalFileMaxSize']");
                if (LocalFileMaxSize <= 0)
                {
                    LocalFileMaxSize = 30;
                }

                AuthorizedLink = GetXMLNodeStringValue(doc, "/cloudRadioSettings/add[@key='AuthorizedLink']");
                LogHelper.WriteLog("信息安全责任地址：" + AuthorizedLink);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"读取CloudRadioConfig配置异常：{ex.ToString()}", LogType.Error);
            }

        }

        private static string GetXMLNodeStringValue(XmlDocument doc, string path)
        {
            XmlElement element = doc.SelectSingleNode(path) as XmlElement;
            if (element == null)
            {
                
                return "";
            }
            return element.GetAttribute("value");
        }
        /// <summary>
        /// Returns -1 for an absent element or attribute; other non-numeric or too-large text makes
        /// Convert.ToInt32 throw FormatException or OverflowException, which lands in Init's catch.
        /// </summary>
        private static int GetXMLNodeIntValue(XmlDocument doc, string path)
        {
            string val = GetXMLNodeStringValue(doc,path);
            if (string.IsNullOrEmpty(val))
            {
                return -1;
            }

            return Convert.ToInt32(val);
        }
    }
}
