/*
 * Builds a dialog window whose title and starting width come from the caller; callers fill it by
 * adding children to contentControl before showing it. A width of exactly 800 also locks the size.
 * Once the window is loaded, it switches its own rendering to software only.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DrareTra;
using CyveNo.VM;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;
using Newtonsoft.Json;
using System.Drawing;
using Microsoft.Maps.MapControl.WPF;
using static DrareTra.DataModel.DataModelHandleBase;
using HandyControl.Interactivity;
using System.Windows.Interop;
using System.Windows.Automation;
using DrareTra.Net;
using IModelDataHandle;
using static CyveNo.Views.WorkBenchs.WorkBenchCtr;
using IModelDataHandle.NetData;
using CyveNo.Utils;
using Point = System.Windows.Point;
using Point3D = System.Windows.Media.Media3D.Point3D;
using QRCoder;
using Application = System.Windows.Application;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Brush = System.Windows.Media.Brush;
using DrareTra.Event;
using CyveNo;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchAppWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchAppWindow : Window
    {
        /// <summary>
        /// widthWin is used both as the starting width and as the minimum width, so the user can
        /// enlarge the window but never shrink it below its opening size.
        /// </summary>
        public WorkBenchAppWindow(string titleName, int widthWin = 1230)
        {
            InitializeComponent();
            this.Title = titleName;
            this.MinWidth = widthWin;
            this.Width = widthWin;
            // Only the exact value 800 disables resizing. Any other width, such as the default
            // 1230, leaves the window resizable.
            if (widthWin == 800)
            {
                ResizeMode = ResizeMode.NoResize;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // FromVisual relies on the window's HWND, which exists by the time Loaded fires. A
            // visual with no presentation source yields null, and the render mode is then left
            // unchanged.
            HwndSource hwndSource = HwndSource.FromVisual(this) as HwndSource;
            //禁用硬件加速，改用软件渲染
            if (hwndSource != null)
            {
                hwndSource.CompositionTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
        }
    }
}
