using CyveNo.Device;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 设备logo
    /// </summary>
    public enum LogoEnum
    {
        //默认
        Default,
        /// <summary>
        /// Default is 0, ChinaNet 1 and None 2 by order.
        /// </summary>
        ChinaNet,
        //不显示
        None
    }

    /// <summary>
    /// 弹框样式
    /// </summary>
    public enum MessageBox_ExtButton
    {
        /// <summary>
        /// 确定
        /// </summary>
        OK,
        /// <summary>
        /// 确定 取消
        /// </summary>
        OKCancel,
        /// <summary>
        /// 是 否
        /// </summary>
        YesNo,
        /// <summary>
        /// 重试 取消
        /// </summary>
        ReTryCancel,
        JmmpToGuide,
        /// <summary>
        /// 去订购 取消
        /// </summary>
        ToBuyCancel,
        /// <summary>
        /// 去绑定 取消
        /// </summary>
        ToBindCancel,
        /// <summary>
        /// 我知道了
        /// </summary>
        IKnow
    }
    /// <summary>
    /// 弹框图案
    /// </summary>
    public enum MessageBox_ExtImage
    {
        /// <summary>
        /// None is 0 and the others are spaced by 0x10, except Right at 0x41, one above
        /// Information.
        /// </summary>
        None,
        Error = 0x10,
        Question = 0x20,
        Warning = 0x30,
        Information = 0x40,
        Right=0x41
    }

    public enum VideoType
    {
        /// <summary>
        /// Same order as PlayType: cloud 0, local 1, SD card 2.
        /// </summary>
        CloudVideo,
        LocalRecord,
        SDCard
    }
}
