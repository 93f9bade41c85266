/*
 * Shows a list of decoders in a data grid inside a window that can be dragged by holding the left
 * mouse button. Releasing the left button over an element bound to a decoder refreshes just that
 * decoder, and the refresh-all handler refreshes every decoder in the list. Each refresh uses a
 * new DecoderController.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// ChannelViewForm.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelViewForm : Window
    {
        /// <summary>
        /// Same list instance as the grid's ItemsSource, so refresh-all covers exactly the rows the
        /// grid was given.
        /// </summary>
        private List<DecoderItem> _decoderItems;
        public ChannelViewForm(List<DecoderItem> decoderItems)
        {
            InitializeComponent();
            DecodersDataGrid.ItemsSource = decoderItems;
            _decoderItems = decoderItems;
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement elem)
            {
                // Elements whose DataContext is not a DecoderItem are ignored, so releasing the
                // button elsewhere does nothing.
                if (elem.DataContext is DecoderItem decoderItem)
                {
                    DecoderController decoderController = new DecoderController();
                    decoderController.RefleshDecoder(decoderItem);
                }
            }
        }

        private void RefleshAll(object sender, RoutedEventArgs e)
        {
            DecoderController decoderController = new DecoderController();
            decoderController.RefleshDecoders(_decoderItems);
        }
    }
}
