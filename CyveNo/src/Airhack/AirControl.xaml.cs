/*
 * Holds a background element in its own content grid and passes a foreground element to a separate
 * Alpha instance, so the foreground is layered over the background. The constructor builds the
 * Alpha with a reference to this control, hooks size changes and publishes the instance through
 * the static Current. Show and Hide switch this control's visibility and the Alpha's together.
 */
using System.Windows;
using System.Windows.Controls;

namespace Airhack
{
    /// <summary>
    /// AirControl.xaml 的交互逻辑
    /// </summary>
    public partial class AirControl : UserControl
    {
        /// <summary>
        /// Set by every constructor call, so it refers to the most recently created control.
        /// </summary>
        public static AirControl Current { get; private set; }

        private Alpha alpha;

        private UIElement back;

        /// <summary>
        /// 添加背景UI
        /// </summary>
        public UIElement Back
        {
            get { return back; }
            set 
            {
                back = value;
                // Clearing first keeps at most one background child; assigning null leaves the
                // grid empty.
                contentGrid.Children.Clear();
                if (back != null)
                {
                    contentGrid.Children.Add(back);
                }
            }
        }

        private UIElement front;
        /// <summary>
        /// 添加弹幕内容
        /// </summary>
        public UIElement Front
        {
            get { return front; }
            set 
            {
                front = value;
                // The foreground never enters this control's own tree; only the Alpha holds it.
                alpha.Content = front;
            }
        }

        public Alpha AlphaWindow
        {
            get { return alpha; }
        }

        public AirControl()
        {
            this.InitializeComponent();
            this.alpha = new Alpha(this);
            SizeChanged += AirControl_SizeChanged; 
            Current = this;
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
            alpha.Show();
            
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            Visibility = Visibility.Hidden;
            alpha.Hide();
        }

        private void AirControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every resize is forwarded to the Alpha's size handler with a null sender and null
            // event arguments.
            alpha.Wndhost_SizeChanged(null, null);
        }
    }
}
