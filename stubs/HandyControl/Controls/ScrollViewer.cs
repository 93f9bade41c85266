// Stand-in for HandyControl (HandyControl.dll): its ScrollViewer, a WPF ScrollViewer with an
// inertia switch. The stand-in keeps the switch; scrolling is WPF's own, without the easing.
using System.Windows;

namespace HandyControl.Controls
{
    public class ScrollViewer : System.Windows.Controls.ScrollViewer
    {
        public static readonly DependencyProperty IsInertiaEnabledProperty = DependencyProperty.RegisterAttached(
            "IsInertiaEnabled", typeof(bool), typeof(ScrollViewer), new PropertyMetadata(false));

        public static void SetIsInertiaEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsInertiaEnabledProperty, value);
        }

        public static bool GetIsInertiaEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsInertiaEnabledProperty);
        }

        public bool IsInertiaEnabled
        {
            get { return (bool)GetValue(IsInertiaEnabledProperty); }
            set { SetValue(IsInertiaEnabledProperty, value); }
        }
    }
}
