/*
 * Extends TextBox with one string dependency property, WateMark, which markup and bindings can
 * set.
 */
using System.Windows;
using System.Windows.Controls;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// WateMarkBox.xaml 的交互逻辑
    /// </summary>
    public partial class WateMarkBox : TextBox
    {
        /// <summary>
        /// The default is null, so the property holds no text until assigned.
        /// </summary>
        public static readonly DependencyProperty WateMarkProperty =
           DependencyProperty.Register("WateMark", typeof(string), typeof(WateMarkBox), new PropertyMetadata(null));
        public string WateMark
        {
            get { return (string)GetValue(WateMarkProperty); }
            set { SetValue(WateMarkProperty, value); }
        }
        public WateMarkBox()
        {
            InitializeComponent();
        }
    }
}
