/*
 * A radio button that stores two image sources, one for the normal state and one for the checked
 * state, as dependency properties that are null by default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALVOTEC.Views.Guide.Controls
{
    /// <summary>
    /// GuideRadioButton.xaml 的交互逻辑
    /// </summary>
    public partial class GuideRadioButton : RadioButton
    {
        /// <summary>
        /// Which image appears for which state is not decided here; this class only stores both so
        /// styles and triggers can use them.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty =
            DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(GuideRadioButton), new PropertyMetadata(null));

        public static readonly DependencyProperty ImageCheckProperty =
            DependencyProperty.Register("ImageCheck", typeof(ImageSource), typeof(GuideRadioButton), new PropertyMetadata(null));

        public GuideRadioButton()
        {
            InitializeComponent();
        }

        public ImageSource ImageNormal 
        { 
            get { return (ImageSource)GetValue(ImageNormalProperty); }
            set { SetValue(ImageNormalProperty, value); }
        }

        public ImageSource ImageCheck
        {
            get { return (ImageSource)GetValue(ImageCheckProperty); }
            set { SetValue(ImageCheckProperty, value); }
        }
    }
}
