/*
 * Code-behind for a toggle button that carries two icons, one for the checked state and one for
 * the unchecked state, plus an icon height and width. All four values are WPF dependency
 * properties, so they can be set through bindings and styles as well as in code. The CLR
 * properties below only wrap GetValue and SetValue. No code here switches between the icons; the
 * constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CyveNo.Views.MultiLivePlay.Controls
{
    /// <summary>
    /// PressedButtonTwoIcon.xaml 的交互逻辑
    /// </summary>
    public partial class PressedButtonTwoIcon : ToggleButton
    {
        #region Dependency Properties

        /// <summary>
        /// Both icon properties default to null and register no change callback.
        /// </summary>
        public static readonly DependencyProperty IconCheckedProperty = DependencyProperty.Register(
            "IconChecked", typeof(ImageSource), typeof(PressedButtonTwoIcon), new PropertyMetadata(null));

        public static readonly DependencyProperty IconUnCheckedProperty = DependencyProperty.Register(
            "IconUnChecked", typeof(ImageSource), typeof(PressedButtonTwoIcon), new PropertyMetadata(null));

        /// <summary>
        /// Height and width default to 0.0. No validation callback is registered, so negative or
        /// NaN values are stored as given.
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register(
            "IconHeight", typeof(double), typeof(PressedButtonTwoIcon), new PropertyMetadata(0.0));

        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register(
            "IconWidth", typeof(double), typeof(PressedButtonTwoIcon), new PropertyMetadata(0.0));
        
        #endregion

        #region Properties

        public ImageSource IconChecked
        {
            get => (ImageSource)GetValue(IconCheckedProperty);
            set => SetValue(IconCheckedProperty, value);
        }

        public ImageSource IconUnChecked
        {
            get => (ImageSource)GetValue(IconUnCheckedProperty);
            set => SetValue(IconUnCheckedProperty, value);
        }

        public double IconHeight
        {
            get => (double)GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        public double IconWidth
        {
            get => (double)GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        #endregion

        /// <summary>
        /// InitializeComponent loads this partial class's XAML. It must run before any element
        /// named in that markup is used.
        /// </summary>
        public PressedButtonTwoIcon()
        {
            InitializeComponent();
        }
    }
}
