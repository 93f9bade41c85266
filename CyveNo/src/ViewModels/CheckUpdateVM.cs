/*
 * Holds the state of an update-check window for data binding: one integer for the kind of check
 * and three flags that choose which page is visible, with only the checking-in-progress page on at
 * start. Each setter stores the new value and then raises PropertyChanged with the property's
 * name, even when the value is unchanged, so bound views re-read it. The window's load command is
 * routed to CheckUpdateWindow_Load through a CommandBase.
 */
using System.ComponentModel;

namespace CyveNo.ViewModels
{
    public class CheckUpdateVM : ViewModelBase, INotifyPropertyChanged
    {
        private int _checkUpdateType;
        private bool _isShownAppUpdatePage;
        /// <summary>
        /// Starts true so the window opens on the checking page before any result is known.
        /// </summary>
        private bool _isShownCheckUpdatingPage = true;
        private bool _isShownCheckUpdateSuccessPage;

        public CommandBase CheckUpdateWindow_LoadCmd { get; set; }

        public CheckUpdateVM()
        {
            CheckUpdateWindow_LoadCmd = new CommandBase(CheckUpdateWindow_Load);
        }

        private void CheckUpdateWindow_Load(object obj)
        {
        }

        /// <summary>
        /// 检查升级类型
        /// </summary>
        public int CheckUpdateType
        {
            get { return _checkUpdateType; }
            set
            {
                _checkUpdateType = value;
                OnPropertyChanged("CheckUpdateType");
            }
        }

        /// <summary>
        /// 是否显示新版本升级页面
        /// </summary>
        public bool IsShownAppUpdatePage
        {
            get { return _isShownAppUpdatePage; }
            set
            {
                _isShownAppUpdatePage = value;
                OnPropertyChanged("IsShownAppUpdatePage");
            }
        }

        /// <summary>
        /// 是否显示正在检测升级页面
        /// </summary>
        public bool IsShownCheckUpdatingPage
        {
            get { return _isShownCheckUpdatingPage; }
            set
            {
                _isShownCheckUpdatingPage = value;
                OnPropertyChanged("IsShownCheckUpdatingPage");
            }
        }

        /// <summary>
        /// 是否显示已是最新版本无需升级页面
        /// </summary>
        public bool IsShownCheckUpdateSuccessPage
        {
            get { return _isShownCheckUpdateSuccessPage; }
            set
            {
                _isShownCheckUpdateSuccessPage = value;
                OnPropertyChanged("IsShownCheckUpdateSuccessPage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing has subscribed yet.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
