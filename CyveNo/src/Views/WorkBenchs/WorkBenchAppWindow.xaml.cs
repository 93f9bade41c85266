/*
 * A workbench window whose title and width are set by the caller. On load it switches its own
 * rendering to software. When the title is exactly "物联设备", it subscribes to a global close event
 * on load, unsubscribes on unload, and closes itself when that event fires.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Reflection.Emit;
using System.AddIn;
using System.AddIn.Pipeline;
using System.AddIn.Hosting;
using Newtonsoft.Json.Linq;
using DrareTra.Helpers;
using CefSharp;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using DrareTra.Event;
using IModelDataHandle;
using CyveNo.Event;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchAppWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchAppWindow : Window
    {
        public WorkBenchAppWindow(string titleName,double widthWin = 1230)
        {
            InitializeComponent();
            this.Title = titleName;
            // The opening width is also the minimum, so the window cannot be shrunk below it.
            this.MinWidth = widthWin;
            this.Width = widthWin;
            // Only a width of exactly 800 locks resizing; the default 1230 and every other width
            // stay resizable.
            if (widthWin == 800)
            {
                this.ResizeMode = ResizeMode.NoResize;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.CompositionTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
            // The title string is the only switch here, so it must match exactly in both handlers
            // for subscribe and unsubscribe to pair up.
            if (this.Title == "物联设备")
            {
                EventMgr.AddListener(EventId.NotifyCloseIotWebWindow, CloseWindow);
            }
        }

        private void Window_Unloader(object sender, RoutedEventArgs e)
        {
            if (this.Title == "物联设备")
            {
                EventMgr.RemoveListener(EventId.NotifyCloseIotWebWindow, CloseWindow);
            }
        }
        //关闭窗口
        void CloseWindow(object pArg)
        {
            // The close is handed to the UI helper instead of being called directly inside the
            // event callback.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭物联设备Web页面", () =>
            {
                this.Close();
            });
        }
    }
}
