/*
 * Defines the attached string property EmptyTipMsg, defaulting to null, that any element can
 * carry; the static Get and Set pair lets XAML read and assign it.
 */
using System.Windows;

namespace CyveNo.Styles
{
    public class ExtendElement : DependencyObject
    {
        public static readonly DependencyProperty EmptyTipMsgProperty = DependencyProperty.RegisterAttached("EmptyTipMsg", typeof(string), typeof(ExtendElement), new UIPropertyMetadata(null));
        public static string GetEmptyTipMsg(DependencyObject obj) => (string)obj.GetValue(EmptyTipMsgProperty);

        public static void SetEmptyTipMsg(DependencyObject obj, string value) => obj.SetValue(EmptyTipMsgProperty, value);
    }
}
