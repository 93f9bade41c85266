// Stand-in for CefSharp.Core (CefSharp.Core.dll), which NuGet does not serve here: the global
// initialisation and settings CyveNo's App uses. There is no Chromium behind it.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public class CefSettings
    {
        private readonly CommandLineArgDictionary _cefCommandLineArgs = new CommandLineArgDictionary();

        public string BrowserSubprocessPath { get; set; }
        public string Locale { get; set; }
        public string UserAgent { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public string CachePath { get; set; }

        public CommandLineArgDictionary CefCommandLineArgs
        {
            get { return _cefCommandLineArgs; }
        }
    }

    /// <summary>Chromium command-line switches; a later value for the same switch replaces the earlier.</summary>
    public class CommandLineArgDictionary : Dictionary<string, string>
    {
        public new void Add(string key, string value)
        {
            this[key] = value;
        }
    }

    public static class Cef
    {
        private static readonly object _lock = new object();
        private static CefSettings _settings;
        private static CookieManager _cookieManager;

        public static bool IsInitialized
        {
            get { lock (_lock) return _settings != null; }
        }

        /// <summary>Keeps the settings; a second call returns false as CefSharp's does.</summary>
        public static bool Initialize(CefSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            lock (_lock)
            {
                if (_settings != null) return false;
                _settings = settings;
                return true;
            }
        }

        public static ICookieManager GetGlobalCookieManager()
        {
            lock (_lock)
            {
                if (_cookieManager == null) _cookieManager = new CookieManager();
                return _cookieManager;
            }
        }

        public static void Shutdown()
        {
            lock (_lock) _settings = null;
        }

        /// <summary>No pages are ever loaded, so no cookie is ever stored to delete.</summary>
        private sealed class CookieManager : ICookieManager
        {
            public bool DeleteCookies(string url = null, string name = null, IDeleteCookiesCallback callback = null)
            {
                if (callback != null) callback.OnComplete(0);
                return true;
            }

            public void Dispose()
            {
            }
        }
    }
}
