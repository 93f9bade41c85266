/*
 * Holds the single visibility flag that message-box controls bind to. GetInstance creates the
 * shared instance on first use, and hide collapses every box bound to it at once.
 */
using System.Windows;
using CyveNo.ViewModels;

namespace CyveNo.Views.MessageSend.VM
{
    /// <summary>
    /// 消息提示框VM: 所有提示框控件共用一个实例
    /// </summary>
    public class MSMessageBoxVM : ViewModelBase
    {
        private static readonly object Obj = new object();
        private static MSMessageBoxVM _instance;

        public static MSMessageBoxVM GetInstance()
        {
            // The instance is checked outside the lock to skip locking once it exists, and again
            // inside it. So two threads racing on the first call still create only one instance.
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                    {
                        _instance = new MSMessageBoxVM();
                    }
                }
            }
            return _instance;
        }

        private MSMessageBoxVM()
        {
        }

        /// <summary>
        /// The flag starts as Visible, so a box bound to a fresh instance is shown until hide is
        /// called.
        /// </summary>
        private Visibility _msgBoxVisibility = Visibility.Visible;
        /// <summary>
        /// 提示框是否显示
        /// </summary>
        public Visibility MsgBoxVisibility
        {
            get { return _msgBoxVisibility; }
            set
            {
                _msgBoxVisibility = value;
                OnPropertyChanged(() => MsgBoxVisibility);
            }
        }

        /// <summary>
        /// 隐藏提示框
        /// </summary>
        public void hide()
        {
            MsgBoxVisibility = Visibility.Collapsed;
        }
    }
}
