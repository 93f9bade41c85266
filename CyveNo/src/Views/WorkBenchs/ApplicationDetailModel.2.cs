using System.Windows;
using System.Windows.Media;
using DrareTra;
using CyveNo.VM;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;


namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// 详情数据
    /// </summary>
    public class ApplicationDetailModel : ViewModelBase
    {
        /// <summary>
        /// Data for one installable application shown on the workbench. Only Icon raises change
        /// notification, so bound views refresh when the icon is replaced; the other properties are
        /// read once as set.
        /// </summary>
        public int sortNum { get; set; }
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }
        /// <summary>
        /// 应用名称
        /// </summary>
        public string appName { get; set; }
        /// <summary>
        /// 应用类型
        /// </summary>
        public string appType { get; set; }
        /// <summary>
        /// 应用描述
        /// </summary>
        public string appDesc { get; set; }
        /// <summary>
        /// 应用图标
        /// </summary>
        private ImageSource icon;
        /// <summary>
        /// Setting Icon notifies the UI even when the same image is assigned again.
        /// </summary>
        public ImageSource Icon { get { return icon; } set { icon = value; OnPropertyChanged(() => this.Icon); } }
        /// <summary>
        /// 应用入口地址
        /// </summary>
        public string appEnterUrl { get; set; }
        /// <summary>
        /// 三方应用Id
        /// </summary>
        public string thirdAppId { get; set; }
        /// <summary>
        /// 接入方式
        /// </summary>
        public int accessMethod { get; set; }
        /// <summary>
        /// 打开方式
        /// </summary>
        public int openType { get; set; }
        /// <summary>
        /// 安装入口
        /// </summary>
        public string installUrl { get; set; }
        /// <summary>
        /// 安装路径
        /// </summary>
        public string installationPath { get; set; }
        /// <summary>
        /// 注册表路径
        /// </summary>
        public string installregeditPath { get; set; }
        /// <summary>
        /// 唤起协议
        /// </summary>
        public string urlSchema { get; set; }

    }
}
