/*
 * Drives the first step of the patrol mode window: the tab control picks a patrol type and swaps
 * the preview animation. The next-page command then shows the embedded group page, sets the window
 * title and passes the chosen type to that page's PatrolGroupPageVM. The loaded command must run
 * first, because it stores the window the next-page command uses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyveNo.Event;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    public class PatrolModeWindowVM
    : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// 0, 1 or 2 taken from the selected tab; an unknown tab index keeps the previous value.
        /// </summary>
        private int m_PatrolType = 0;
        public PatrolModeWindow m_PatrolModeWindow;
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase TabSelectChangedCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }

        public ImageSource GifSource
        {
            get { return _gifSource; }
            set
            {
                _gifSource = value;
                this.OnPropertyChanged("GifSource");
            }
        }

        /// <summary>
        /// Starts with the single-group animation to match tab 0; the path is built from the skin
        /// directory prefix.
        /// </summary>
        public ImageSource _gifSource = new BitmapImage(
                                        new Uri(SkinHelper.getDirecotryPrefix()
                                        + "/PatrolSingle.gif", UriKind.RelativeOrAbsolute));
        #endregion

        #region 构造函数

        public PatrolModeWindowVM()
        {
            this.Window_LoadedCommand = new CommandBase(Window_Loaded, null);
            this.Window_ClosingCommand = new CommandBase(Window_Closing, null);
            this.TabSelectChangedCmd = new CommandBase(TabSelectChangedExcute, null);
            this.NextPageCmd = new CommandBase(NextPageExcute, null);

        }
        #endregion


        #region Command事件
        private void Window_Loaded(object obj)
        {
            m_PatrolModeWindow = obj as PatrolModeWindow;


            // The group page starts hidden unless IsShowPatrolGroupPage was already true.
            if (!IsShowPatrolGroupPage)
            {
                IsShowPatrolGroupPage = false;
                m_PatrolModeWindow.uc_PatrolGroupPage.Visibility = Visibility.Hidden;
            }
        }

        private void Window_Closing(object obj)
        {
        }

        /// <summary>
        /// 巡查方式-Tab选择
        /// </summary>
        /// <param name="obj"></param>
        private void TabSelectChangedExcute(object obj)
        {
            if (obj == null)
            {
                return;
            }

            // The tab index is used directly as the patrol type: 0 single, 1 parallel and 2
            // serial, each with its own gif.
            int tabIndex = (obj as TabControl).SelectedIndex;
            switch (tabIndex)
            {
                case 0:
                    GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()
                        + "/PatrolSingle.gif", UriKind.RelativeOrAbsolute));
                    m_PatrolType = 0;
                    break;
                case 1:
                    GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()
                        + "/PatrolMoreParallel.gif", UriKind.RelativeOrAbsolute));
                    m_PatrolType = 1;
                    break;
                case 2:
                    GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()
                            + "/PatrolMoreSerial.gif", UriKind.RelativeOrAbsolute));
                    m_PatrolType = 2;
                    break;
                default:
                    GifSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()
                            + "/PatrolSingle.gif", UriKind.RelativeOrAbsolute));
                    break;
            }
        }

        /// <summary>
        /// 轮巡模式-下一页
        /// </summary>
        /// <param name="obj"></param>
        public void NextPageExcute(Object obj)
        {
            // Shows the group page over the tab view and sets its patrol type before the user can
            // start, since the validation reads that type; PatrolGroupPageVM.PrePageExcute
            // reverses the title and visibility.
            m_PatrolModeWindow.txtTitle.Content = "选择分组及设备";
            IsShowPatrolGroupPage = true;
            m_PatrolModeWindow.uc_PatrolGroupPage.Visibility = Visibility.Visible;
            (m_PatrolModeWindow.uc_PatrolGroupPage.DataContext as PatrolGroupPageVM).m_PatrolType = m_PatrolType;

        }
        #endregion

        #region 属性
        private bool _IsShowPatrolGroupPage;
        public bool IsShowPatrolGroupPage
        {
            get
            {
                return _IsShowPatrolGroupPage;
            }
            set
            {
                _IsShowPatrolGroupPage = value;
                OnPropertyChanged("IsShowPatrolGroupPage");
            }
        }
        /// <summary>
        /// Raised by the string-based OnPropertyChanged below, which GifSource and
        /// IsShowPatrolGroupPage call.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a call on null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
