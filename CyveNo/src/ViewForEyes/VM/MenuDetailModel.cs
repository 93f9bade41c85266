/*
 * Holds one menu tile's display data plus the launch settings copied from a service's client info.
 * WebMenuVM's list holds these, and the control passes the clicked one to GrantMenuWindow. Only
 * menuIcon raises a change notification. The other members are plain auto-properties, so edits
 * made after binding do not reach the UI.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyveNo.ViewModels;

namespace CyveNo.ViewForEyes.VM
{
    public class MenuDetailModel : ViewModelBase
    {
        public String menuId { get; set; }
        public String menuName { get; set; }
        /// <summary>
        /// Every instance starts with the default title icon from the current skin directory, so a
        /// tile whose icon is never assigned still shows an image.
        /// </summary>
        ImageSource _menuIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_title.png", UriKind.RelativeOrAbsolute));
        public ImageSource menuIcon
        {
            get { return _menuIcon; }
            set { _menuIcon = value; this.OnPropertyChanged(() => this.menuIcon); }
        }

        /// <summary>
        /// 应用跳转地址
        /// </summary>
        public string appEnterUrl { get; set; }
        public string thirdAppId { get; set; }
        /// <summary>
        /// 接入方式  接入方式 ：1：web，3：JAVA Native客户端，4：GO Native客户端 5：内置程序打开
        /// </summary>
        public int accessMethod { get; set; }
        /// <summary>
        /// 打开方式：1:API，2:url，3:传递问题（待定），4:传递参数（待定）',
        /// </summary>
        public int openType { get; set; }
        /// <summary>
        /// 安装程序下载地址
        /// </summary>
        public string installUrl { get; set; }
        /// <summary>
        /// 本机安装路径
        /// </summary>
        public string installationPath { get; set; }
        /// <summary>
        /// installregeditPath
        /// </summary>
        public string installregeditPath { get; set; }
        /// <summary>
        /// 唤起地址
        /// </summary>
        public string urlSchema { get; set; }
        /// <summary>
        /// 隐私协议
        /// </summary>
        public string privacyPolicy { get; set; }
        /// <summary>
        /// 服务协议
        /// </summary>
        public string serviceAgreement { get; set; }

    }
}
