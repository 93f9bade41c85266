/*
 * Adds to a Button the same image, text and icon margin, corner radius, stretch, orientation and
 * pressed-brush dependency properties found on the two icon buttons above, registered with
 * IconTextButton as the owner. Like IconRightButton, it defines no Foreground, so the one
 * inherited from Control is used. The wrappers hold no logic beyond GetValue and SetValue, and the
 * constructor only loads the companion markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconTextButton.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextButton : Button
    {
        /// <summary>
        /// Registration runs once, in the type's static initialisation. The name string must equal
        /// the wrapper name for XAML and bindings to resolve it. The default is null.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty =
            DependencyProperty.Register("ImageOut", typeof(ImageSource), typeof(IconTextButton), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to null, so no hover image exists unless a style or a caller provides one.
        /// </summary>
        public static readonly DependencyProperty ImageOverProperty =
            DependencyProperty.Register("ImageOver", typeof(ImageSource), typeof(IconTextButton), new PropertyMetadata(null));
        /// <summary>
        /// 圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(int), typeof(IconTextButton), new PropertyMetadata(0));
        /// <summary>
        /// 文字边距
        /// </summary>
        public static readonly DependencyProperty FontMarginProperty =
            DependencyProperty.Register("FontMargin", typeof(Thickness), typeof(IconTextButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 图标边距
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(IconTextButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 图标图片
        /// </summary>
        public static readonly DependencyProperty IconImageProperty =
            DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(IconTextButton), new PropertyMetadata(null));
        /// <summary>
        /// 选中焦点图片
        /// </summary>
        public static readonly DependencyProperty ImageFocusProperty =
            DependencyProperty.Register("ImageFocus", typeof(ImageSource), typeof(IconTextButton), new PropertyMetadata(null));
        /// <summary>
        /// 背景图片平铺样式
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty =
            DependencyProperty.Register("BackImageStretch", typeof(Stretch), typeof(IconTextButton), new PropertyMetadata(Stretch.Fill));
        /// <summary>
        /// 排列方向
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(IconTextButton), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// The default is the frozen, shared Brushes.White, and all instances start with that same
        /// brush until one is set.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(IconTextButton), new PropertyMetadata(Brushes.White));
        public ImageSource ImageOut
        {
            get { return (ImageSource)GetValue(ImageOutProperty); }
            set { SetValue(ImageOutProperty, value); }
        }
        public ImageSource ImageOver
        {
            get { return (ImageSource)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        /// <summary>
        /// Typed as int, so assigning a double or a CornerRadius value through SetValue throws a
        /// type error instead of converting.
        /// </summary>
        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// The default is new Thickness(), which is zero on all four sides.
        /// </summary>
        public Thickness FontMargin
        {
            get { return (Thickness)GetValue(FontMarginProperty); }
            set { SetValue(FontMarginProperty, value); }
        }

        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        public ImageSource IconImage
        {
            get { return (ImageSource)GetValue(IconImageProperty); }
            set { SetValue(IconImageProperty, value); }
        }
        public ImageSource ImageFocus
        {
            set { SetValue(ImageFocusProperty, value); }
            get { return (ImageSource)GetValue(ImageFocusProperty); }
        }
        public Stretch BackImageStretch
        {
            get { return (Stretch)GetValue(BackImageStretchProperty); }
            set { SetValue(BackImageStretchProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Bindings and styles bypass this wrapper and set PressedForegroundProperty directly, so
        /// any check added to the setter would not apply to them.
        /// </summary>
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
        /// <summary>
        /// InitializeComponent loads the markup half of the partial class and must run before any
        /// code that depends on it.
        /// </summary>
        public IconTextButton()
        {
            InitializeComponent();
        }
    }
}
