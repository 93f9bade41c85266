/*
 * Toggle button with two image dependency properties, IconChecked and IconUnChecked, each
 * defaulting to null. Their CLR wrappers only forward to GetValue and SetValue, so bindings,
 * styles and XAML attributes can set them. No code in this class picks between the two images.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyveNo.Views.MultiLivePlay.Controls
{
    /// <summary>
    /// 两种图标切换的ToggleButton
    /// </summary>
    public partial class PressedButtonTwoIcon : System.Windows.Controls.Primitives.ToggleButton
    {
        /// <summary>
        /// 含构造函数
        /// </summary>
        public PressedButtonTwoIcon()
        {
            // Loads the control's XAML part; the class adds no other setup.
            InitializeComponent();
        }
        /// <summary>
        /// 选中依赖属性
        /// </summary>
        public static readonly DependencyProperty IconCheckedProperty =
            DependencyProperty.Register("IconChecked", typeof(ImageSource), typeof(PressedButtonTwoIcon), new PropertyMetadata(null));
        /// <summary>
        /// 选中图片资源
        /// </summary>
        public ImageSource IconChecked
        {
            get
            {
                // WPF bindings and styles set the value directly, without going through this
                // wrapper, so any extra logic here would be skipped.
                return (ImageSource)GetValue(IconCheckedProperty);
            }
            set
            {
                 // Kept to a bare SetValue so that setting the property in code and in markup
                 // behaves the same.
                 SetValue(IconCheckedProperty, value);
            }
        }

        /// <summary>
        /// 未选中依赖属性
        /// </summary>
        public static readonly DependencyProperty IconUnCheckedProperty =
            DependencyProperty.Register("IconUnChecked", typeof(ImageSource), typeof(PressedButtonTwoIcon), new PropertyMetadata(null));
        /// <summary>
        /// 未选中图片资源
        /// </summary>
        public ImageSource IconUnChecked
        {
            get
            {
                // Returns null unless an image has been assigned, because of the registered
                // default.
                return (ImageSource)GetValue(IconUnCheckedProperty);
            }
            set
            {
                SetValue(IconUnCheckedProperty, value);
            }
        }


    }
}
