using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Airhack
{
    /// <summary>
    /// Transparent borderless window kept exactly over an AirControl, so WPF content (Front) can be
    /// drawn above the native player windows hosted in the control (Back), which WPF itself cannot
    /// paint over.
    /// </summary>
    public class Alpha : Window
    {
        /// <summary>
        /// The control this window covers.
        /// </summary>
        public UserControl bckgnd;

        private Window _owner;

        public Alpha(UserControl background)
        {
            bckgnd = background;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            ResizeMode = ResizeMode.NoResize;

            bckgnd.Loaded += Bckgnd_Loaded;
            bckgnd.Unloaded += (s, e) => Hide();
            bckgnd.LayoutUpdated += (s, e) => Wndhost_SizeChanged(null, null);
        }

        private void Bckgnd_Loaded(object sender, RoutedEventArgs e)
        {
            var owner = Window.GetWindow(bckgnd);
            if (owner != null && owner != _owner)
            {
                if (_owner != null)
                {
                    _owner.LocationChanged -= Owner_LocationChanged;
                }
                _owner = owner;
                Owner = owner;
                owner.LocationChanged += Owner_LocationChanged;
            }
            if (bckgnd.Visibility == Visibility.Visible)
            {
                Show();
            }
            Wndhost_SizeChanged(null, null);
        }

        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            Wndhost_SizeChanged(null, null);
        }

        /// <summary>
        /// Moves and sizes this window to cover the control. The arguments are not read.
        /// </summary>
        public void Wndhost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!bckgnd.IsLoaded || PresentationSource.FromVisual(bckgnd) == null)
                return;
            var source = PresentationSource.FromVisual(bckgnd);
            var topLeft = bckgnd.PointToScreen(new Point(0, 0));
            var bottomRight = bckgnd.PointToScreen(new Point(bckgnd.ActualWidth, bckgnd.ActualHeight));
            // PointToScreen gives device pixels; the window is placed in device-independent units.
            var toDip = source.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
            topLeft = toDip.Transform(topLeft);
            bottomRight = toDip.Transform(bottomRight);
            Left = topLeft.X;
            Top = topLeft.Y;
            Width = Math.Max(0, bottomRight.X - topLeft.X);
            Height = Math.Max(0, bottomRight.Y - topLeft.Y);
        }
    }
}
