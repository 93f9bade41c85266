// Stand-in for HandyControl (HandyControl.dll): the behavior that lets the mouse drag an element by
// moving its RenderTransform, optionally along one axis only. CyveNo's TimeBar reads the offset
// from the element's RenderTransform while dragging and resets it when the drag finishes.
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace HandyControl.Interactivity
{
    public class MouseDragElementBehaviorEx : Behavior<FrameworkElement>
    {
        private Point _startPoint;
        private Vector _startOffset;
        private bool _isDragging;

        public bool LockX { get; set; }

        public bool LockY { get; set; }

        public event MouseEventHandler DragBegun;

        public event MouseEventHandler Dragging;

        public event MouseEventHandler DragFinished;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            EndDrag();
            base.OnDetaching();
        }

        private UIElement Reference
        {
            get { return VisualTreeHelper.GetParent(AssociatedObject) as UIElement ?? AssociatedObject; }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(Reference);
            var current = AssociatedObject.RenderTransform.Value;
            _startOffset = new Vector(current.OffsetX, current.OffsetY);
            if (!AssociatedObject.CaptureMouse()) return;
            _isDragging = true;
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.LostMouseCapture += OnLostMouseCapture;
            AssociatedObject.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            var handler = DragBegun;
            if (handler != null) handler(this, e);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isDragging) return;
            var delta = e.GetPosition(Reference) - _startPoint;
            var x = LockX ? _startOffset.X : _startOffset.X + delta.X;
            var y = LockY ? _startOffset.Y : _startOffset.Y + delta.Y;
            // Any scale or rotation already in RenderTransform is dropped here; HandyControl's
            // behavior keeps the existing transform and adds the translation to it.
            AssociatedObject.RenderTransform = new TranslateTransform(x, y);
            var handler = Dragging;
            if (handler != null) handler(this, e);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isDragging) return;
            EndDrag();
            var handler = DragFinished;
            if (handler != null) handler(this, e);
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            if (!_isDragging) return;
            EndDrag();
            var handler = DragFinished;
            if (handler != null) handler(this, e);
        }

        private void EndDrag()
        {
            if (!_isDragging || AssociatedObject == null) return;
            _isDragging = false;
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.LostMouseCapture -= OnLostMouseCapture;
            AssociatedObject.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp));
            AssociatedObject.ReleaseMouseCapture();
        }
    }
}
