/*
 * Supplies per-channel branding images and the login window title. Each lookup prefers a file
 * under ChannelImages in the application's base directory, in a subfolder named by
 * SaveSettingData.ChannelNumber, and otherwise falls back to the default in the skin directory.
 * The constructor loads the saved channel settings, and the static getters read the channel number
 * from them, so their results depend on that data being loaded first. Each getter checks the file
 * again on every call and replaces its static field with a new BitmapImage before returning it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using System.IO;
using System.Reflection;
using CyveNo.Function;

namespace CyveNo.Config
{
    public class ChannelConfig : CyveNo.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Skin-directory defaults are built when the class is first used; the matching getter
        /// overwrites each of them on every call.
        /// </summary>
        private static ImageSource IconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon.png", UriKind.RelativeOrAbsolute));

        private static ImageSource LoginBgSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_login_bg.png", UriKind.RelativeOrAbsolute));
        private static ImageSource TitleSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_title.png", UriKind.RelativeOrAbsolute));
        private static ImageSource TitleIconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_titleicon.png", UriKind.RelativeOrAbsolute));

        private static ImageSource LoginTitleSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_login_small.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// Stays empty unless GetLoginTitleString finds a non-empty assembly title or a
        /// login_title.txt file; the last value found is kept across calls.
        /// </summary>
        private static String LoginTitleString = "";

        /// <summary>
        /// Loads the saved channel settings that the static getters read through
        /// SaveSettingData.ChannelNumber.
        /// </summary>
        public ChannelConfig()
        {
            SaveSettingData.LoadChannelSettingData();
        }
        /// <summary>
        /// Icon
        /// </summary>
        /// <returns></returns>
        public static ImageSource GetIconSource()
        {
            // For channel number 5 the checked path is the base directory followed by
            // ChannelImages//5//icon.png.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon.png"))
            {
                IconSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                // Without a channel file the skin default is loaded again, so a removed channel
                // image falls back on the next call.
                IconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon.png", UriKind.RelativeOrAbsolute));
            }
            return IconSource;
        }

        /// <summary>
        /// LoginBG
        /// </summary>
        /// <returns></returns>
        public static ImageSource GetLoginBgSource()
        {
            // Same lookup as the icon for icon_login_bg.png: a channel-specific file wins,
            // otherwise the skin image is used.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon_login_bg.png"))
            {
                LoginBgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon_login_bg.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                LoginBgSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_login_bg.png", UriKind.RelativeOrAbsolute));
            }
            return LoginBgSource;
        }

        /// <summary>
        /// MainMenuTitle
        /// </summary>
        /// <returns></returns>
        public static ImageSource GetTitleSource()
        {
            // Same lookup for the main title image icon_main_title.png.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon_main_title.png"))
            {
                TitleSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon_main_title.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                TitleSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_title.png", UriKind.RelativeOrAbsolute));
            }
            return TitleSource;
        }

        /// <summary>
        /// MainMenuIcon
        /// </summary>
        /// <returns></returns>
        public static ImageSource GetTitleIconSource()
        {
            // Same lookup for the main title icon icon_main_titleicon.png.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon_main_titleicon.png"))
            {
                TitleIconSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//icon_main_titleicon.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                TitleIconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_titleicon.png", UriKind.RelativeOrAbsolute));
            }
            return TitleIconSource;
        }

        /// <summary>
        /// 登录页面标题
        /// </summary>
        /// <returns></returns>
        public static ImageSource GetLoginTitleSource()
        {
            // The mixed-case name iCON_login_small.png is spelled identically in the channel path
            // and the skin path.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//iCON_login_small.png"))
            {
                LoginTitleSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//iCON_login_small.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                LoginTitleSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_login_small.png", UriKind.RelativeOrAbsolute));
            }
            return LoginTitleSource;
        }

        /// <summary>
        /// 登录页面标题TitleBar
        /// </summary>
        /// <returns></returns>
        public static String GetLoginTitleString()
        {
            // Reads the AssemblyTitle attribute declared on the executing assembly, ignoring
            // inherited attributes; an empty array means no title was declared.
            object[] titleAttributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (titleAttributes.Length > 0)
            {
                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)titleAttributes[0];
                // An empty title leaves the previous value in place, which starts out empty.
                if (titleAttribute.Title != "")
                {
                    LoginTitleString = titleAttribute.Title;
                }
            }
            // A channel-specific login_title.txt overrides the assembly title, and its whole
            // contents, including any trailing newline, become the title.
            string logintitle = AppDomain.CurrentDomain.BaseDirectory + "ChannelImages//" + SaveSettingData.ChannelNumber + "//login_title.txt";
            if (File.Exists(logintitle))
            {
                LoginTitleString = File.ReadAllText(logintitle);
            }


            return LoginTitleString;
        }
    }
}
