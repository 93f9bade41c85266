/*
 * Shows the shared playback control VLCPlayerCtl.playbackCtlSquared in its own window by taking it
 * from its UniformGrid on load and handing it back on unload. Loading also opens and positions the
 * popupEsc popup and gives TimeOver to MessageBox_Ext.MessageTips; TimeOver closes the popup after
 * a short wait. Escape or the close button closes the window.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;


namespace CyveNo.Views
{
    /// <summary>
    /// PlayBackFullScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlayBackFullScreenWindow : Window, INotifyPropertyChanged
    {
        public ViewModels.CommonBase MyBase;
        public UniformGrid m_PreViewCtlGrid = null;
        public VLCPlayerCtl vlcplayer = null;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _isPopUp = false;

        public bool IsPopUp
        {
            get { return _isPopUp; }
            set
            {
                _isPopUp = value;
                OnPropertyChanged("IsPopUp");
            }
        }

        private string _url;
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                OnPropertyChanged("Url");
            }
        }

        private long _progress;
        public long Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        private uc_Esc _Esc = new uc_Esc();

        private System.Drawing.Point m_ptStart = new System.Drawing.Point(0, 0);
        private System.Drawing.Point m_ptEnd = new System.Drawing.Point(0, 0);
        public PlayBackFullScreenWindow()
        {
            InitializeComponent();
            this.KeyDown += HandleKeyDown;

            // Throws if the main window is not a RalleRel. MyBase is null when its
            // DataContext is not a MainWindowVM.
            MyBase = ((RalleRel)System.Windows.Application.Current.MainWindow).DataContext is VM.MainWindowVM mainVM ? mainVM.CommonBase : null;
            // XAML bindings resolve against this window, which is why IsPopUp, Url and Progress
            // raise PropertyChanged. Each setter raises it even when the value does not change.
            DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine(itemsVLCCtl.Children.Count);
            // The shared playback control is moved here, not copied. An element can have only one
            // parent, so it is removed from its grid first, wherever it sits among that grid's
            // children.
            m_PreViewCtlGrid = (VLCPlayerCtl.playbackCtlSquared.Parent as UniformGrid);
            // lockNoChange is set before the move and is paired with prepareUnLockNoChange in
            // Window_Unloaded.
            VLCPlayerCtl.playbackCtlSquared.lockNoChange = true;
            m_PreViewCtlGrid.Children.Remove(VLCPlayerCtl.playbackCtlSquared);
            itemsVLCCtl.Children.Add(VLCPlayerCtl.playbackCtlSquared);

            IsPopUp = true;
            // With a 1920×1080 screen and a 400×60 popup, the horizontal offset is 960 − 200 = 760
            // and the vertical one is −540 − 30 = −570.
            popupEsc.HorizontalOffset = SystemParameters.PrimaryScreenWidth / 2 - popupEsc.Width / 2;
            popupEsc.VerticalOffset = -SystemParameters.PrimaryScreenHeight / 2 - popupEsc.Height / 2;
            ViewModels.MessageBox_Ext.MessageTips(new System.Action(TimeOver));
        }

        private void TimeOver()
        {
            System.Threading.Thread.Sleep(100);
            // With i starting at 1 the loop body runs once, so the popup stays open about 100 +
            // 2000 = 2100 ms. Each extra count adds 2000 ms.
            int i = 1;
            while (i > 0)
            {
                --i;
                System.Threading.Thread.Sleep(2000);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云回看全屏弹窗提示", () => { popupEsc.IsOpen = false; });
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Reverses Window_Loaded: the control must leave itemsVLCCtl before it can join the
            // grid saved in m_PreViewCtlGrid. It is appended, so it ends up last among that grid's
            // children rather than at its old index.
            itemsVLCCtl.Children.Remove(VLCPlayerCtl.playbackCtlSquared);
            m_PreViewCtlGrid.Children.Add(VLCPlayerCtl.playbackCtlSquared);
            VLCPlayerCtl.playbackCtlSquared.prepareUnLockNoChange = true;
        }

        //处理键盘事件
        public void HandleKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Only the Escape path calls SetFullScreen(0) before closing. Closing then raises
                // Window_Unloaded, which returns the playback control.
                TELNERIO.VLC.VLCActions.SetFullScreen(0);
                this.Close();
            }
        }

        //关闭窗口
        private void btnCloseFullWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
        }
    }
}
