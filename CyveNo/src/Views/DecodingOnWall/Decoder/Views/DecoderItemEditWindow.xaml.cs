/*
 * Edits a list of DecoderItem objects through a DecoderItemWindowViewModel built from that list.
 * When the view model raises its OnCompleted with the resulting NewDecoderItem collection, the
 * window passes that collection on through its own OnCompleted event and then closes. The Close
 * and Cancel buttons both close the window without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views.DecodingOnWall.Decoder.Views
{
    /// <summary>
    /// DecoderItemEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DecoderItemEditWindow : Window
    {

        public DecoderItemEditWindow(List<DecoderItem> toEdit)
        {
            InitializeComponent();
            DataContext = new DecoderItemWindowViewModel(toEdit);
            (DataContext as DecoderItemWindowViewModel).OnCompleted += (ObservableCollection<NewDecoderItem> list) =>
            {
                OnCompleted?.Invoke(list);
                // Close runs after the listeners have handled the list, so they receive it while
                // the window is still open.
                Close();
            };
        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



        public event Action<ObservableCollection<NewDecoderItem>> OnCompleted;
    }
}
