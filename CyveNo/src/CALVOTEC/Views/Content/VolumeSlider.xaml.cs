/*
 * Edits an integer volume through an inner Slider plus decrease and increase buttons, and reports
 * each change through OnValueChanged. Pressing a button sets _isMouseDown and starts a background
 * task that, while the flag stays set, queues a one-step change onto the UI thread every 150 ms.
 * Releasing the button, or the pointer leaving it, clears the flag and ends the loop. Moving the
 * slider copies its value into Value and raises the same event.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CALVOTEC.Views.Content
{
    /// <summary>
    /// VolumeSlider.xaml 的交互逻辑
    /// </summary>
    public partial class VolumeSlider : UserControl
    {
        /// <summary>
        /// The coercion callback returns the base value unchanged, so no clamping happens at the
        /// property level; with no default given, Value starts at 0.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(VolumeSlider), new FrameworkPropertyMetadata() { CoerceValueCallback = OnValueChange });

        /// <summary>
        /// The step loops below compare against the inner Slider's Minimum and Maximum rather than
        /// reading these properties.
        /// </summary>
        public static readonly DependencyProperty MaxnumProperty =
            DependencyProperty.Register("Maxnum", typeof(int), typeof(VolumeSlider), new PropertyMetadata(100));

        public static readonly DependencyProperty MinnumProperty =
            DependencyProperty.Register("Minnum", typeof(int), typeof(VolumeSlider), new PropertyMetadata(1));

        public static readonly DependencyProperty MiniTickProperty =
            DependencyProperty.Register("MiniTick", typeof(int), typeof(VolumeSlider), new PropertyMetadata(1));

        public VolumeSlider()
        {
            InitializeComponent();
            this.InitializeEvents();
        }

        public delegate void ValueChangeHandler(int value);

        /// <summary>
        /// Raised with the new Value after each button step and after each slider move.
        /// </summary>
        public event ValueChangeHandler OnValueChanged = null;

        private void InitializeEvents()
        {

        }

        /// <summary>
        /// Written on the UI thread by the button handlers and read by the background loops;
        /// clearing it is the only way those loops stop.
        /// </summary>
        private bool _isMouseDown = false;

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static object OnValueChange(DependencyObject d, Object baseValue)
        {
            return baseValue;
        }

        public int Maxnum
        {
            get { return (int)GetValue(MaxnumProperty); }
            set { SetValue(MaxnumProperty, value); }
        }

        public int Minnum
        {
            get { return (int)GetValue(MinnumProperty); }
            set { SetValue(MinnumProperty, value); }
        }

        public int MiniTick
        {
            get { return (int)GetValue(MiniTickProperty); }
            set { SetValue(MiniTickProperty, value); }
        }

        private void Decrease_MouseDown(object sender, EventArgs e)
        {
            _isMouseDown = true;
            // The first step is queued at once, then one every 150 ms; holding for about 500 ms
            // queues steps at 0, 150, 300 and 450 ms.
            DecreaseCount();
        }

        private void Increase_MouseDown(object sender, EventArgs e)
        {
            _isMouseDown = true;
            IncreaseCount();
        }

        private void Decrease_MouseUp(object sender, EventArgs e)
        {
            _isMouseDown = false;
        }

        private void Increase_MouseUp(object sender, EventArgs e)
        {
            _isMouseDown = false;
        }

        private void DecreaseCount()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                while (_isMouseDown)
                {
                    // Value is a dependency property, so the change is queued to the Dispatcher.
                    // The bounds check runs when the change is dispatched, so with Value 2 and
                    // Minimum 1 the first step gives 1 and later queued steps do nothing.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Value > Slider.Minimum)
                        {
                            Value = Value - 1;
                            OnValueChanged?.Invoke(Value);
                        }
                    }));
                    // The flag is checked again only after this pause, so the task ends up to 150
                    // ms after release.
                    System.Threading.Thread.Sleep(150);
                }
            });
        }

        private void IncreaseCount()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                while (_isMouseDown)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Same pattern as the decrease loop, capped at the Slider's Maximum
                        // instead.
                        if (Value < Slider.Maximum)
                        {
                            Value = Value + 1;
                            OnValueChanged?.Invoke(Value);
                        }
                    }));
                    System.Threading.Thread.Sleep(150);
                }
            });
        }

        private void Slider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's double is truncated to int, so 42.9 becomes 42 before the event reports
            // it.
            Value = (int)Slider.Value;
            OnValueChanged?.Invoke(Value);
        }

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the button counts as a release, so the loop stops even if the mouse-up
            // happens elsewhere.
            _isMouseDown = false;
        }
    }
}
