/*
 * Shows or hides the GridTips background panel whenever the "GridTipsShow" event fires. The page
 * subscribes in its constructor, after InitializeComponent has created GridTips.
 */
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.VM;
using System.Windows.Threading;
using CyveNo.Styles.Controls;

namespace CyveNo.Views.ElectronicMapPage
{
    /// <summary>
    /// ElectronicMapPage.xaml 的交互逻辑
    /// </summary>
    public partial class ElectronicMapPage : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ElectronicMapPage()
        {
			InitializeComponent();

            EventMgr.AddListener("GridTipsShow", GridTipsShow);
        }

        /// <summary>
        /// 默认背景
        /// </summary>
        /// <param name="pArg"></param>
        public void GridTipsShow(object pArg)
        {
            // The event can be raised from any thread, so the change is queued onto the UI thread.
            // pArg must be a boxed bool: true shows the panel, and false collapses it so it takes
            // no layout space.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置默认背景", () =>
            {
                if ((bool)pArg)
                {
                    this.GridTips.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridTips.Visibility = Visibility.Collapsed;
                }
            });
        }
    }
}
