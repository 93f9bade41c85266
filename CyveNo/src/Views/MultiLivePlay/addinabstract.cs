/*
 * Base class for video add-ins: it stores the player block view model passed to its constructor in
 * PBlock, which only this class can set.
 */
using System.Windows;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// 视频插件抽象类
    /// 未实现插件模块
    /// </summary>
    public abstract class AddinAbstract
    {
        /// <summary>
        /// 对应的视频控件包
        /// </summary>
        public VlcPlayerBlockItemVM PBlock { get; private set; }

        public AddinAbstract(VlcPlayerBlockItemVM block)
        {
            this.PBlock = block;
        }
    }
}
