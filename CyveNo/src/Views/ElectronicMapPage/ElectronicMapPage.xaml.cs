/*
 * Code-behind for the map page that shows or hides its GridTips element whenever the
 * "GridTipsShow" event is raised.
 */
using CefSharp;
using CefSharp.Wpf;
using CefSharp.Wpf.Experimental;
using System;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.VM;

namespace CyveNo.Views.ElectronicMapPage
{
    /// <summary>
    /// ElectronicMapPage.xaml 的交互逻辑
    /// </summary>
    public partial class ElectronicMapPage : UserControl
    {
        public ElectronicMapPage()
        {
            InitializeComponent();
            EventMgr.AddListener("GridTipsShow", new EventCallBack(GridTipsShow));
        }

        /// <summary>
        /// 显示选择地图
        /// </summary>
        public void GridTipsShow(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置默认背景", () =>
            {
                // pArg must be a boxed bool: true gives Visible and false gives Collapsed, and any
                // other type makes the cast throw.
                GridTips.Visibility = (Boolean)pArg ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            });
        }
    }
}
