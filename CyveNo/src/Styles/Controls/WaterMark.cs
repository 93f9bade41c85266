using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// Lays the mark text over a player, repeated across the whole area and turned by -30 degrees,
    /// the same angle WaterMarkTagger uses for snapshots.
    /// </summary>
    public class WaterMark : FrameworkElement
    {
        public static readonly DependencyProperty MarkProperty =
            DependencyProperty.Register("Mark", typeof(string), typeof(WaterMark),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string Mark
        {
            get { return (string)GetValue(MarkProperty); }
            set { SetValue(MarkProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (string.IsNullOrEmpty(Mark) || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            var text = new FormattedText(Mark, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Microsoft YaHei"), 14, new SolidColorBrush(Color.FromArgb(0x66, 0xFF, 0xFF, 0xFF)));
            double stepX = text.Width + 80;
            double stepY = text.Height + 80;
            // The turned grid must still cover the corners, so it runs over the diagonal.
            double diagonal = Math.Sqrt(ActualWidth * ActualWidth + ActualHeight * ActualHeight);
            dc.PushClip(new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight)));
            dc.PushTransform(new RotateTransform(-30, ActualWidth / 2, ActualHeight / 2));
            for (double y = ActualHeight / 2 - diagonal / 2; y < ActualHeight / 2 + diagonal / 2; y += stepY)
            {
                for (double x = ActualWidth / 2 - diagonal / 2; x < ActualWidth / 2 + diagonal / 2; x += stepX)
                {
                    dc.DrawText(text, new Point(x, y));
                }
            }
            dc.Pop();
            dc.Pop();
        }
    }
}
