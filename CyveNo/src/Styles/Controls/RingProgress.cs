/*
 * A range control adds a stroke thickness, which defaults to 10, and a stroke brush, which
 * defaults to red. It overrides its default style key, so its look comes from a style keyed by its
 * own type. Extension helpers convert an angle in degrees to a point on a circle for drawing the
 * ring.
 */
using System;
using System.Windows;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// 自定义进度条控件
    /// </summary>
    public class RingProgress : System.Windows.Controls.Primitives.RangeBase
    {
        public static readonly System.Windows.DependencyProperty StrokeThicknessProperty;
        public static readonly System.Windows.DependencyProperty StrokeProperty;

        static RingProgress()
        {
            RingProgress.StrokeThicknessProperty = System.Windows.DependencyProperty.Register("StrokeThickness", typeof(double), typeof(RingProgress), new System.Windows.PropertyMetadata(Convert.ToDouble(10)));
            RingProgress.StrokeProperty = System.Windows.DependencyProperty.Register("Stroke", typeof(System.Windows.Media.Brush), typeof(RingProgress), new System.Windows.PropertyMetadata(System.Windows.Media.Brushes.Red));
            // Without this override, WPF would apply RangeBase's style instead of one targeting
            // RingProgress.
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

    internal static class RingProgressExtension
    {
        public static double AngleToArc(this double a)
        {
            // Degrees to radians, for example 90 gives π/2.
            return Math.PI * a / 180.0;
        }

        public static Point AngleToPoint(this double a, double radius, double offset = 0)
        {
            // The point lies on a circle of the given radius centred at (radius + offset, radius +
            // offset). With radius 50 and offset 0, an angle of 0 gives (100, 50) and 90 gives
            // (50, 100). Because WPF's y axis points down, increasing angles move clockwise on
            // screen.
            return new Point(Math.Cos(a.AngleToArc()) * radius + radius + offset,
                Math.Sin(a.AngleToArc()) * radius + radius + offset);
        }
    }
}
