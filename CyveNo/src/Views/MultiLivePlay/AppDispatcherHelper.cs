using System;
using System.Windows;
using System.Windows.Threading;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Runs work on the application's UI thread without waiting for it: DoWork queues the action on
    /// the dispatcher of Application.Current and returns at once.
    /// </summary>
    public class AppDispatcherHelper
    {
        private static AppDispatcherHelper _current;

        private readonly Dispatcher _dispatcher;

        private AppDispatcherHelper(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// The helper of the running application, made on first use.
        /// </summary>
        public static AppDispatcherHelper Current
        {
            get { return _current ?? (_current = new AppDispatcherHelper(Application.Current.Dispatcher)); }
        }

        public void DoWork(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }
    }
}
