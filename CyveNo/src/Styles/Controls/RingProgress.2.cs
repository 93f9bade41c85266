/*
 * Ring-shaped progress control built on RangeBase, which supplies Minimum, Maximum and Value. It
 * adds stroke width and brush properties and takes its look from a default style keyed to its
 * type. A helper class turns angles in degrees into points on a circle for drawing the arc.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CyveNo.Styles.Controls
{
    public class RingProgress : RangeBase
    {
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(RingProgress), new PropertyMetadata(10.0));
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(RingProgress), new PropertyMetadata(Brushes.Red));
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
        static RingProgress()
        {
            // Makes WPF look up the theme style keyed to this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RingProgress),
                new FrameworkPropertyMetadata(typeof(RingProgress)));
        }
    }

    internal static class RingProgressExtension
    {
        public static double AngleToArc(this double a)
        {
            return Math.PI * a / 180.0;
        }

        /// <summary>
        /// The centre is (radius+offset, radius+offset), and angles run clockwise from the right
        /// because y grows downward. For example, with radius 50, 0° gives (100, 50) and 90° gives
        /// about (50, 100).
        /// </summary>
        public static Point AngleToPoint(this double a, double radius, double offset = 0)
        {
            return new Point(Math.Cos(a.AngleToArc()) * radius + radius + offset,
                Math.Sin(a.AngleToArc()) * radius + radius + offset);
        }
    }
}
