/*
 * Declares the tunable look of a device information control as WPF dependency properties: three
 * checked flags, margins for the child, text and icon, sizes for a no-person state, a normal state
 * and the icon, and an icon border brush. Each CLR property only wraps GetValue and SetValue on
 * its registered field. Values can therefore come from bindings, styles or XAML, and fall back to
 * the metadata defaults. The constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyveNo.Views.IOT.Controls
{
    /// <summary>
    /// MsDeviceInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class MsDeviceInfoControl : UserControl
    {
        /// <summary>
        /// Bindings and XAML write through SetValue directly and skip this setter, so any logic
        /// placed in the wrapper would not run for them.
        /// </summary>
        public bool NoPersonChecked
        {
            get { return (bool)GetValue(NoPersonCheckedProperty); }
            set { SetValue(NoPersonCheckedProperty, value); }
        }

        /// <summary>
        /// Defaults to true, as do MoveChecked and DropChecked. The registered name must equal the
        /// wrapper's name for XAML to resolve it.
        /// </summary>
        public static readonly DependencyProperty NoPersonCheckedProperty =
            DependencyProperty.Register("NoPersonChecked", typeof(bool), typeof(MsDeviceInfoControl), new PropertyMetadata(true));

        public bool MoveChecked
        {
            get { return (bool)GetValue(MoveCheckedProperty); }
            set { SetValue(MoveCheckedProperty, value); }
        }

        public static readonly DependencyProperty MoveCheckedProperty =
            DependencyProperty.Register("MoveChecked", typeof(bool), typeof(MsDeviceInfoControl), new PropertyMetadata(true));

        public bool DropChecked
        {
            get { return (bool)GetValue(DropCheckedProperty); }
            set { SetValue(DropCheckedProperty, value); }
        }

        public static readonly DependencyProperty DropCheckedProperty =
            DependencyProperty.Register("DropChecked", typeof(bool), typeof(MsDeviceInfoControl), new PropertyMetadata(true));

        public Thickness ChildMargin
        {
            get { return (Thickness)GetValue(ChildMarginProperty); }
            set { SetValue(ChildMarginProperty, value); }
        }

        /// <summary>
        /// Thickness arguments run left, top, right, bottom, so the default is a 4-unit left margin
        /// only.
        /// </summary>
        public static readonly DependencyProperty ChildMarginProperty =
            DependencyProperty.Register("ChildMargin", typeof(Thickness), typeof(MsDeviceInfoControl), new PropertyMetadata(new Thickness(4, 0, 0, 0)));


        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        /// <summary>
        /// The default places the text 28 units from the left and 9 from the top.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(MsDeviceInfoControl), new PropertyMetadata(new Thickness(28, 9, 0, 0)));


        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        /// <summary>
        /// The default offsets the icon 6 units from both the left and the top.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(MsDeviceInfoControl), new PropertyMetadata(new Thickness(6, 6, 0, 0)));


        public double NoPersonWidth
        {
            get { return (double)GetValue(NoPersonWidthProperty); }
            set { SetValue(NoPersonWidthProperty, value); }
        }

        /// <summary>
        /// The default is written as 48.0 because WPF requires the metadata default to match the
        /// registered type exactly; an int literal would throw when the property is registered.
        /// </summary>
        public static readonly DependencyProperty NoPersonWidthProperty =
            DependencyProperty.Register("NoPersonWidth", typeof(double), typeof(MsDeviceInfoControl), new PropertyMetadata(48.0));


        public double NoPersonHeight
        {
            get { return (double)GetValue(NoPersonHeightProperty); }
            set { SetValue(NoPersonHeightProperty, value); }
        }

        /// <summary>
        /// With the defaults, the no-person size is 48 by 30.
        /// </summary>
        public static readonly DependencyProperty NoPersonHeightProperty =
            DependencyProperty.Register("NoPersonHeight", typeof(double), typeof(MsDeviceInfoControl), new PropertyMetadata(30.0));


        public double NormalWidth
        {
            get { return (double)GetValue(NormalWidthProperty); }
            set { SetValue(NormalWidthProperty, value); }
        }

        /// <summary>
        /// The default normal size is 74 by 30, wider than the no-person size at the same height.
        /// </summary>
        public static readonly DependencyProperty NormalWidthProperty =
            DependencyProperty.Register("NormalWidth", typeof(double), typeof(MsDeviceInfoControl), new PropertyMetadata(74.0));


        public double NormalHeight
        {
            get { return (double)GetValue(NormalHeightProperty); }
            set { SetValue(NormalHeightProperty, value); }
        }

        public static readonly DependencyProperty NormalHeightProperty =
            DependencyProperty.Register("NormalHeight", typeof(double), typeof(MsDeviceInfoControl), new PropertyMetadata(30.0));

        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        /// <summary>
        /// The icon defaults to an 18 by 18 square.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(MsDeviceInfoControl), new PropertyMetadata(18.0));


        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(MsDeviceInfoControl), new PropertyMetadata(18.0));


        public Brush IconBorderBrush
        {
            get { return (Brush)GetValue(IconBorderBrushProperty); }
            set { SetValue(IconBorderBrushProperty, value); }
        }

        /// <summary>
        /// A single SolidColorBrush instance, created at registration, is the shared default for
        /// every control that does not set its own brush.
        /// </summary>
        public static readonly DependencyProperty IconBorderBrushProperty =
            DependencyProperty.Register("IconBorderBrush", typeof(Brush), typeof(MsDeviceInfoControl), new PropertyMetadata(new SolidColorBrush(Colors.Red)));



        /// <summary>
        /// No property values are set here, so all defaults come from the metadata.
        /// </summary>
        public MsDeviceInfoControl()
        {
            InitializeComponent();
        }
    }
}
