/*
 * Manages the application's skin, which is one of three style ResourceDictionaries held in slot 0
 * of Application.Current.Resources.MergedDictionaries. The choice is stored under section
 * SkinInfo, key skinStyle, of IniConfig\SkinInfo.ini beside the executable. GetCurrentSkinStyle
 * reads it into the shared m_currentSkin field, ReadSkinResource swaps the matching dictionary in
 * at startup, and WriteSkinResource saves a new choice and swaps it in at once. getDirecotryPrefix
 * turns m_currentSkin into the image folder for the current skin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DrareTra.Helpers;

namespace CyveNo
{
    public class SkinHelper
    {
        /// <summary>
        /// Name of the current skin, compared against SkinThemeStyle names; getDirecotryPrefix
        /// reads it and GetCurrentSkinStyle overwrites it with any non-blank ini value.
        /// </summary>
        public static string m_currentSkin = "TelecomBlueStyle";

        static List<ResourceDictionary> skins;
        /// <summary>
        /// 系统默认的皮肤资源
        /// </summary>
        public static List<ResourceDictionary> Skins
        {
            // Built on first access; ReadSkinResource relies on the order 0 ChineseRedStyle, 1
            // StarryGreyStyle, 2 TelecomBlueStyle, so reordering these Adds changes which skin
            // each name loads.
            get
            {
                if (skins == null)
                {
                    skins = new List<ResourceDictionary>();

                    skins.Add(new ResourceDictionary() { Source = new Uri(@"pack://application:,,,/Skins/ChineseRedStyle.xaml", UriKind.RelativeOrAbsolute) });
                    skins.Add(new ResourceDictionary() { Source = new Uri(@"pack://application:,,,/Skins/StarryGreyStyle.xaml", UriKind.RelativeOrAbsolute) });
                    skins.Add(new ResourceDictionary() { Source = new Uri(@"pack://application:,,,/Skins/TelecomBlueStyle.xaml", UriKind.RelativeOrAbsolute) });
                }

                return skins;
            }
        }



        /// <summary>
        /// 修改应用程序的皮肤资源
        /// </summary>
        /// <param name="skin"></param>
        private static void ChangeSkinResource(ResourceDictionary skin)
        {
            //绝对路径创建的资源字典
            if (Application.Current.Resources.MergedDictionaries[0].Source.IsAbsoluteUri)
            {
                //如果公共资源的路径不同就切换新的皮肤样式
                if (Application.Current.Resources.MergedDictionaries[0].Source.OriginalString != skin.Source.OriginalString)
                {                    
                    // Slot 0 is taken to hold the skin, and the swap is skipped when the paths
                    // match, so the active skin is not loaded again.
                    Application.Current.Resources.MergedDictionaries[0] = skin;
                }
            }
            else
            {
                //相对路径创建的资源字典
                string currentFileName = Application.Current.Resources.MergedDictionaries[0].Source.OriginalString.Split('\\').Last().Split('/').Last();
                string newFileName = skin.Source.OriginalString.Split('/').Last();

                //如果公共资源的路径不同就切换新的皮肤样式
                if (currentFileName != newFileName)
                {                    
                    Application.Current.Resources.MergedDictionaries[0] = skin;
                }
            }
        }
 
        /// <summary>
        /// 启动应用程序的时候，读取配置文件的皮肤信息重新赋值给Skin
        /// </summary>
        public static void ReadSkinResource()
        {             
            // GetCurrentSkinStyle also sets m_currentSkin as a side effect, so getDirecotryPrefix
            // follows the ini value even when it names no known skin and no dictionary is swapped.
            string strSkinStyle = GetCurrentSkinStyle();
            if (!string.IsNullOrWhiteSpace(strSkinStyle))
            {
                if (strSkinStyle == SkinThemeStyle.ChineseRedStyle.ToString())
                {
                    //【1】ChineseRedStyle样式资源的载入
                    SkinHelper.ChangeSkinResource(SkinHelper.Skins[0]);
                }
                else if (strSkinStyle == SkinThemeStyle.StarryGreyStyle.ToString())
                {
                    //StarryGreyStyle样式资源的载入
                    SkinHelper.ChangeSkinResource(SkinHelper.Skins[1]);
                }
                else if (strSkinStyle == SkinThemeStyle.TelecomBlueStyle.ToString())
                {
                    //【2】TelecomBlueStyle样式资源的载入
                    SkinHelper.ChangeSkinResource(SkinHelper.Skins[2]);
                }
            }
            else {
                // Reached only when m_currentSkin itself is blank, because GetCurrentSkinStyle
                // falls back to it.
                m_currentSkin = "TelecomBlueStyle";
            }
        }

        public static string getDirecotryPrefix()
        {
            // TelecomBlueStyle is also the result for any skin name that none of the branches
            // below recognizes.
            string prefix = "pack://application:,,,/Images/TelecomBlueStyle/CommonView";
            if (SkinHelper.m_currentSkin == SkinThemeStyle.ChineseRedStyle.ToString())
            {
                prefix = "pack://application:,,,/Images/ChineseRedStyle/CommonView";               
            }
            else if (SkinHelper.m_currentSkin == SkinThemeStyle.TelecomBlueStyle.ToString())
            {
                prefix = "pack://application:,,,/Images/TelecomBlueStyle/CommonView";                
            }
            else if (SkinHelper.m_currentSkin == SkinThemeStyle.StarryGreyStyle.ToString())
            {
                prefix = "pack://application:,,,/Images/StarryGreyStyle/CommonView";                
            }

            return prefix;
        }

        /// <summary>
        /// 启动应用程序的时候，读取配置文件的皮肤样式
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentSkinStyle()
        {
            if (!Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "IniConfig"))
            {
                Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "IniConfig");
            }

            string iniPath = System.AppDomain.CurrentDomain.BaseDirectory + "IniConfig\\SkinInfo.ini";
            IniHelper m_IniHelper = new IniHelper(iniPath);
            // IniReadValue's result decides the path: a non-blank value becomes the new
            // m_currentSkin, a blank one keeps the last value.
            string strSkinStyle = m_IniHelper.IniReadValue("SkinInfo", "skinStyle");
            if (!string.IsNullOrWhiteSpace(strSkinStyle))
            {
                SkinHelper.m_currentSkin = strSkinStyle;
              
                return strSkinStyle;
            }
            else {
                return SkinHelper.m_currentSkin;//必须要返回上一次的已经保存的皮肤类型，否则的话UserView他们的菜单Icon就会为空
            }
        }


        /// <summary>
        /// 将用户设置的皮肤记录到配置文件中
        /// </summary>
        /// <param name="skinThemeStyle"></param>
        public static void WriteSkinResource(SkinThemeStyle skinThemeStyle)
        {
            if (!Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "IniConfig"))
            {
                Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "IniConfig");
            }

            string iniPath = System.AppDomain.CurrentDomain.BaseDirectory + "IniConfig\\SkinInfo.ini";
            IniHelper m_IniHelper = new IniHelper(iniPath);
            m_IniHelper.IniWriteValue("SkinInfo", "skinStyle", skinThemeStyle.ToString());


            //切换资源的样式
            ResourceDictionary skinRes = new ResourceDictionary() { Source = new Uri($"/Skins/{skinThemeStyle.ToString()}.xaml", UriKind.RelativeOrAbsolute) };

            // Unlike ChangeSkinResource, slot 0 is replaced even when this skin is already active,
            // and m_currentSkin keeps its old value until GetCurrentSkinStyle next runs.
            Application.Current.Resources.MergedDictionaries[0] = skinRes;
        }

    }
     
}
