using System;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// 自定义进度条控件
    /// </summary>
    public class RingProgress : System.Windows.Controls.Primitives.RangeBase
    {
        /// <summary>
        /// Ring line width and brush, both registered in the static constructor with defaults of 10
        /// and red.
        /// </summary>
        public static readonly System.Windows.DependencyProperty StrokeThicknessProperty;
        public static readonly System.Windows.DependencyProperty StrokeProperty;

        static RingProgress()
        {
            // The default must be a double because the property type is double; a boxed int 10
            // would fail the type check at registration.
            RingProgress.StrokeThicknessProperty = System.Windows.DependencyProperty.Register("StrokeThickness", typeof(double), typeof(RingProgress), new System.Windows.PropertyMetadata(Convert.ToDouble(10)));
            RingProgress.StrokeProperty = System.Windows.DependencyProperty.Register("Stroke", typeof(System.Windows.Media.Brush), typeof(RingProgress), new System.Windows.PropertyMetadata(System.Windows.Media.Brushes.Red));
            // Makes WPF look up the default template keyed by RingProgress instead of the
            // RangeBase one.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RingProgress), new System.Windows.FrameworkPropertyMetadata(typeof(RingProgress)));
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public System.Windows.Media.Brush Stroke
        {
            get { return (System.Windows.Media.Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
    }
}
