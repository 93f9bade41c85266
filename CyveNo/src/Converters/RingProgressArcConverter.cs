/*
 * Turns an element's width, height and stroke thickness, plus an optional progress fraction, into
 * an arc Geometry for a ring progress indicator, and returns an empty string whenever the inputs
 * are unusable or the progress is zero.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CyveNo.Styles.Controls;

namespace CyveNo.Converters
{
    internal class RingProgressArcConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width, height, progress;
            if (values[0] is double)
            {
                width = (double)values[0];
                if (values[1] is double)
                {
                    height = (double)values[1];
                    // Non-double or non-positive sizes fall through to the empty string, so
                    // nothing is drawn until layout supplies real sizes.
                    if (width > 0 && height > 0 && values[2] is double)
                    {
                        double thickness = (double)values[2];
                        // Shrinking by the thickness keeps the stroke, which WPF centres on the
                        // path, inside the element's bounds.
                        width = width - thickness;
                        height = height - thickness;
                        //计算progress,如果过values.length等于4 就取值为values3,否则默认值为1
                        progress = values.Length == 4 ? System.Convert.ToDouble(values[3]) : 1;
                        if (progress == 0)
                        {
                            return "";
                        }
                        double startAngle = -90.0;
                        // The arc starts at the top (-90°) and its end is capped at 269°, because
                        // an arc whose end point equals its start draws nothing; progress 0.5
                        // gives 90°, while progress 1 gives 270° and is capped to 269°.
                        double endAngle = Math.Min((progress * 360.0) - 90.0, 269.0);

                        // The radius comes from the smaller side, so the ring stays circular in a
                        // non-square element.
                        double radius = Math.Min(width, height) * 0.5;
                        Point startPoint = RingProgressExtension.AngleToPoint(startAngle, radius, thickness * .5);
                        Point endPoint = RingProgressExtension.AngleToPoint(endAngle, radius, thickness * .5);
                        // The large-arc flag becomes 1 once the sweep reaches 180°; progress 0.25
                        // sweeps 90° and uses 0, and the sweep flag 1 draws the arc clockwise.
                        string pathData = string.Format("M {0},{1} A {2},{3} 0 {4} 1 {5},{6}", new object[] { startPoint.X, startPoint.Y, radius, radius, (endAngle - startAngle) < 180.0 ? 0 : 1, endPoint.X, endPoint.Y });
                        return (Geometry)TypeDescriptor.GetConverter(typeof(Geometry)).ConvertFrom(pathData);
                    }
                }
            }
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }


      
    }
}
