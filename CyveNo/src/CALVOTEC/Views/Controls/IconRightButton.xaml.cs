/*
 * Gives a Button the same image, margin, corner radius, stretch, orientation and pressed-brush
 * dependency properties as IconButton, registered here with IconRightButton as the owner so each
 * type keeps its own registrations and defaults. Unlike IconButton, it declares no Foreground of
 * its own, so the Foreground inherited from Control applies. Every wrapper only forwards to
 * GetValue and SetValue, and the constructor loads the companion markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconRightButton.xaml 的交互逻辑
    /// </summary>
    public partial class IconRightButton : Button
    {
        /// <summary>
        /// The owner type passed to Register must be this class. Reusing IconButton's fields would
        /// attach the properties to IconButton instead, and registering a name twice for the same
        /// owner throws. The default is null until an image is supplied.
        /// </summary>
        public static readonly DependencyProperty ImageOutProperty =
            DependencyProperty.Register("ImageOut", typeof(ImageSource), typeof(IconRightButton), new PropertyMetadata(null));
        /// <summary>
        /// The default is null, like ImageOut, so a style or caller must set both images if both
        /// states are to show one.
        /// </summary>
        public static readonly DependencyProperty ImageOverProperty =
            DependencyProperty.Register("ImageOver", typeof(ImageSource), typeof(IconRightButton), new PropertyMetadata(null));
        /// <summary>
        /// 圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(int), typeof(IconRightButton), new PropertyMetadata(0));
        /// <summary>
        /// 文字边距
        /// </summary>
        public static readonly DependencyProperty FontMarginProperty =
            DependencyProperty.Register("FontMargin", typeof(Thickness), typeof(IconRightButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 图标边距
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(IconRightButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 图标图片
        /// </summary>
        public static readonly DependencyProperty IconImageProperty =
            DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(IconRightButton), new PropertyMetadata(null));
        /// <summary>
        /// 选中焦点图片
        /// </summary>
        public static readonly DependencyProperty ImageFocusProperty =
            DependencyProperty.Register("ImageFocus", typeof(ImageSource), typeof(IconRightButton), new PropertyMetadata(null));
        /// <summary>
        /// 背景图片平铺样式
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty =
            DependencyProperty.Register("BackImageStretch", typeof(Stretch), typeof(IconRightButton), new PropertyMetadata(Stretch.Fill));
        /// <summary>
        /// 排列方向
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(IconRightButton), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// The default is the shared, frozen Brushes.White, so callers must assign their own brush
        /// rather than change the default's colour.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(IconRightButton), new PropertyMetadata(Brushes.White));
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
        /// Declared as an int rather than a CornerRadius structure, so SetValue with a value of any
        /// other type throws, and only whole numbers can be stored.
        /// </summary>
        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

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
        /// XAML and bindings write to PressedForegroundProperty directly, not through this setter,
        /// so logic placed here would be skipped for them.
        /// </summary>
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
        /// <summary>
        /// InitializeComponent loads the markup for this partial class; anything that relies on the
        /// markup's settings belongs after this call.
        /// </summary>
        public IconRightButton()
        {
            InitializeComponent();
        }
    }
}
