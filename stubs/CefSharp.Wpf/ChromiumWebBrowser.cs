// Stand-in for CefSharp.Wpf (CefSharp.Wpf.dll), which NuGet does not serve here: the WPF browser
// control. It is a plain control with no Chromium behind it; it keeps the address it is given and
// the handlers set on it, and it draws nothing.
using System;
using System.Windows;
using System.Windows.Controls;
using CefSharp.Event;
using CefSharp.Wpf.Internals;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register("Address", typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null));

        private readonly BrowserStandIn _browser = new BrowserStandIn();
        private readonly ObjectRepository _javascriptObjectRepository = new ObjectRepository();

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>
        /// Always false in this stub, while CefSharp's value follows the browser's navigation
        /// history; the same holds for CanGoForward.
        /// </summary>
        public bool CanGoBack
        {
            get { return false; }
        }

        public bool CanGoForward
        {
            get { return false; }
        }

        public IJavascriptObjectRepository JavascriptObjectRepository
        {
            get { return _javascriptObjectRepository; }
        }

        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IDragHandler DragHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IWpfKeyboardHandler WpfKeyboardHandler { get; set; }

        /// <summary>Never raised: no frame ever loads.</summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Only stores the url in Address, while CefSharp's Load navigates the browser to it; here
        /// no page and no load events follow.
        /// </summary>
        public void Load(string url)
        {
            Address = url;
        }

        public IBrowser GetBrowser()
        {
            return _browser;
        }

        public void Dispose()
        {
            _javascriptObjectRepository.Dispose();
        }

        /// <summary>The browser, its host and its main frame: nothing loads, so nothing is ever loading.</summary>
        private sealed class BrowserStandIn : IBrowser, IBrowserHost, IFrame
        {
            public bool IsLoading
            {
                get { return false; }
            }

            public IFrame MainFrame
            {
                get { return this; }
            }

            public IBrowserHost GetHost()
            {
                return this;
            }

            /// <summary>
            /// Reload, GoBack and GoForward do nothing in this stub, while CefSharp's act on the
            /// loaded page.
            /// </summary>
            public void Reload(bool ignoreCache = false)
            {
            }

            public void GoBack()
            {
            }

            public void GoForward()
            {
            }

            /// <summary>No native window exists.</summary>
            public IntPtr GetWindowHandle()
            {
                return IntPtr.Zero;
            }

            public void ShowDevTools(IWindowInfo windowInfo = null, int inspectElementAtX = 0, int inspectElementAtY = 0)
            {
            }

            public void SetZoomLevel(double zoomLevel)
            {
            }

            /// <summary>
            /// The script is dropped, while CefSharp runs it in the frame.
            /// </summary>
            public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
            {
            }

            public void Dispose()
            {
            }
        }

        /// <summary>Keeps the objects registered for page script; no page ever asks for them.</summary>
        private sealed class ObjectRepository : IJavascriptObjectRepository
        {
            private readonly System.Collections.Generic.Dictionary<string, object> _objects = new System.Collections.Generic.Dictionary<string, object>();
            private readonly JavascriptBindingSettings _settings = new JavascriptBindingSettings();

            public JavascriptBindingSettings Settings
            {
                get { return _settings; }
            }

            public event EventHandler<JavascriptBindingEventArgs> ResolveObject;

            public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
            {
                if (name == null) throw new ArgumentNullException("name");
                if (objectToBind == null) throw new ArgumentNullException("objectToBind");
                if (_objects.ContainsKey(name))
                    throw new ArgumentException("Object already bound with name:" + name, "name");
                _objects.Add(name, objectToBind);
            }

            public void Dispose()
            {
                _objects.Clear();
            }
        }
    }
}

namespace CefSharp.Wpf.Internals
{
    public interface IWpfKeyboardHandler : IDisposable
    {
    }

    public class WpfKeyboardHandler : IWpfKeyboardHandler
    {
        public WpfKeyboardHandler(ChromiumWebBrowser owner)
        {
            if (owner == null) throw new ArgumentNullException("owner");
        }

        public virtual void Dispose()
        {
        }
    }
}

namespace CefSharp.Wpf.Experimental
{
    /// <summary>The input-method (IME) keyboard handler; with no browser there is no text to compose.</summary>
    public class WpfImeKeyboardHandler : Internals.WpfKeyboardHandler
    {
        public WpfImeKeyboardHandler(ChromiumWebBrowser owner) : base(owner)
        {
        }
    }
}
