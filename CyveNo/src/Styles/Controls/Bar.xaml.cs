/*
 * A tab control whose back-to-menu button raises a notification through the shared event manager,
 * with width and status exposed as dependency properties so XAML can bind them.
 */
using System.Windows;
using System.Windows.Controls;

using DrareTra.Event;
using CyveNo.Event;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// Bar.xaml 的交互逻辑
    /// </summary>
    public partial class Bar : TabControl
    {
        /// <summary>
        /// Both properties default to 0 and false until they are set or bound.
        /// </summary>
        public static readonly DependencyProperty BarWidthProperty = DependencyProperty.Register("BarWidth", typeof(int), typeof(TabControl), new PropertyMetadata(0));
        public static readonly DependencyProperty BarStatusProperty = DependencyProperty.Register("BarStatus", typeof(bool), typeof(TabControl), new PropertyMetadata(false));

        public Bar()
        {
            InitializeComponent();
        }

        public int BarWidth
        {
            get { return (int)GetValue(BarWidthProperty); }
            set { SetValue(BarWidthProperty, value); }
        }

        //栏状态
        public bool BarStatus
        {
            get { return (bool)GetValue(BarStatusProperty); }
            set { SetValue(BarStatusProperty, value); }
        }

        /// <summary>
        /// The arguments go to EventMgr.TriggerEvent as given, so anything listening for
        /// NotifyBackToMenu receives the menu label string and false.
        /// </summary>
        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单", false);
        }
    }
}
