using System.Windows;

namespace TELNERIO.AutoUpdate
{
    /// <summary>
    /// Start of the updater: the arguments are the update URL, its MD5 and the edition whose
    /// window opens ("Pro", "Eye" or "CloudEyes"; "Pro" when missing). The window is the first one
    /// made, so it is the MainWindow its view model reads.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            string edition = e.Args.Length > 2 ? e.Args[2] : "Pro";
            Window window;
            switch (edition)
            {
                case "Eye":
                    window = new MainWindowEye(e.Args);
                    break;
                case "CloudEyes":
                    window = new MainWindowCloudEyes(e.Args);
                    break;
                default:
                    window = new MainWindowPro(e.Args);
                    break;
            }
            window.Show();
        }
    }
}
