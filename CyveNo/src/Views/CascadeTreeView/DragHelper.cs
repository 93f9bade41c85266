using System;
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// Starts dragging an item of a list: the press is remembered, and once the mouse has moved
    /// past the system drag distance with the left button held, the element's TData DataContext is
    /// dragged (copy), so a player tile can take it as a drop.
    /// </summary>
    public class DragHelper<TElement, TData>
        where TElement : FrameworkElement
        where TData : class
    {
        private Point _startPoint;
        private TElement _pressedElement;

        public void OnCameraItemPreviewMouseLeftButtonDown(TElement element, MouseButtonEventArgs e)
        {
            _pressedElement = element;
            _startPoint = e.GetPosition(null);
        }

        public void OnCameraItemPreviewMouseMove(TElement element, MouseEventArgs e)
        {
            if (element == null || e.LeftButton != MouseButtonState.Pressed || !ReferenceEquals(element, _pressedElement))
            {
                return;
            }
            Point position = e.GetPosition(null);
            if (Math.Abs(position.X - _startPoint.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _startPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            var data = element.DataContext as TData;
            // One drag per press.
            _pressedElement = null;
            if (data == null)
            {
                return;
            }
            DragDrop.DoDragDrop(element, new DataObject(typeof(TData), data), DragDropEffects.Copy);
        }
    }
}
