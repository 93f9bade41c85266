/*
 * Extends a RadioButton, not a CheckBox, with dependency properties for checked and unchecked
 * images, checked and unchecked text brushes, a hover border brush, corner radius, icon margin,
 * background stretch and orientation. Selection comes from RadioButton: checking one clears the
 * others in its group, and clicking a checked one leaves it checked. Wrappers only forward to
 * GetValue and SetValue, and the constructor loads the companion markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// IconTextTristateCheckBox.xaml 的交互逻辑
    /// </summary>
    public partial class IconTextTristateCheckBox : RadioButton
    {
        /// <summary>
        /// Typed as int, so only int values are accepted by SetValue; the default is 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(int), typeof(IconTextTristateCheckBox), new PropertyMetadata(0));
        /// <summary>
        /// 图标边距
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(IconTextTristateCheckBox), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 选中图片
        /// </summary>
        public static readonly DependencyProperty ImageCheckedProperty =
            DependencyProperty.Register("ImageChecked", typeof(ImageSource), typeof(IconTextTristateCheckBox), new PropertyMetadata(null));
        /// <summary>
        /// 未选中图片
        /// </summary>
        public static readonly DependencyProperty ImageUncheckedProperty =
            DependencyProperty.Register("ImageUnchecked", typeof(ImageSource), typeof(IconTextTristateCheckBox), new PropertyMetadata(null));
        /// <summary>
        /// 背景图片平铺样式
        /// </summary>
        public static readonly DependencyProperty BackImageStretchProperty =
            DependencyProperty.Register("BackImageStretch", typeof(Stretch), typeof(IconTextTristateCheckBox), new PropertyMetadata(Stretch.Fill));
        /// <summary>
        /// 排列方向
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(IconTextTristateCheckBox), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Checked and unchecked brushes both default to the same frozen Brushes.White, so the two
        /// states look alike until at least one is set.
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundProperty =
            DependencyProperty.Register("CheckedForeground", typeof(Brush), typeof(IconTextTristateCheckBox), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty UncheckedForegroundProperty =
           DependencyProperty.Register("UncheckedForeground", typeof(Brush), typeof(IconTextTristateCheckBox), new PropertyMetadata(Brushes.White));
        /// <summary>
        /// Despite its name, the property holds a Brush, not a Color, so values bound to it must be
        /// brushes. The default is Brushes.White.
        /// </summary>
        public static readonly DependencyProperty HoverBorderColorProperty =
          DependencyProperty.Register("HoverBorderColor", typeof(Brush), typeof(IconTextTristateCheckBox), new PropertyMetadata(Brushes.White));
       

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        /// <summary>
        /// Defaults to null, as does ImageUnchecked, so each state has an image only when one is
        /// supplied.
        /// </summary>
        public ImageSource ImageChecked
        {
            get { return (ImageSource)GetValue(ImageCheckedProperty); }
            set { SetValue(ImageCheckedProperty, value); }
        }
        public ImageSource ImageUnchecked
        {
            set { SetValue(ImageUncheckedProperty, value); }
            get { return (ImageSource)GetValue(ImageUncheckedProperty); }
        }
        public Stretch BackImageStretch
        {
            get { return (Stretch)GetValue(BackImageStretchProperty); }
            set { SetValue(BackImageStretchProperty, value); }
        }

        /// <summary>
        /// The default is Orientation.Horizontal.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public Brush CheckedForeground
        {
            get { return (Brush)GetValue(CheckedForegroundProperty); }
            set { SetValue(CheckedForegroundProperty, value); }
        } 
        public Brush UncheckedForeground
        {
            get { return (Brush)GetValue(UncheckedForegroundProperty); }
            set { SetValue(UncheckedForegroundProperty, value); }
        }
        public Brush HoverBorderColor
        {
            get { return (Brush)GetValue(HoverBorderColorProperty); }
            set { SetValue(HoverBorderColorProperty, value); }
        }
        /// <summary>
        /// InitializeComponent loads this partial class's markup; code that depends on it must
        /// follow this call.
        /// </summary>
        public IconTextTristateCheckBox()
        {
            InitializeComponent();
        }
    }
}
