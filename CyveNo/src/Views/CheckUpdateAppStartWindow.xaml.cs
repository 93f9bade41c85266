/*
 * Start-up window for the update check. It exposes a bindable TitleSource image and raises
 * PropertyChanged when that image changes. Property names are taken from lambda expressions such
 * as () => TitleSource, so renaming a property keeps its notification name in step. The window can
 * be dragged with the left button, minimized or closed.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace CyveNo.Views
{
    /// <summary>
    /// CheckUpdateAppStartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateAppStartWindow : Window, INotifyPropertyChanged
    {
        public CheckUpdateAppStartWindow()
        {
            InitializeComponent();
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            OnPropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The lambda body must be a plain member access; anything else makes this cast throw
            // InvalidCastException.
            var expression = (MemberExpression)action.Body;
            return expression.Member.Name;
        }

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Built when the window is constructed, from the skin directory prefix plus the file name;
        /// the Uri kind accepts either a relative or an absolute prefix.
        /// </summary>
        public ImageSource _titleSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_title.png", UriKind.RelativeOrAbsolute));
        public ImageSource TitleSource
        {
            get { return _titleSource; }
            set
            {
                _titleSource = value;
                OnPropertyChanged(() => TitleSource);
            }
        }



        private void CheckUpdateAppStartWindow_Load(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as Button).Close();
        }

        /// <summary>
        /// 移动鼠标
        /// </summary>
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    }
}
