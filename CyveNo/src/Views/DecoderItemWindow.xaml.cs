/*
 * Dialog for adding decoders: a DecoderItemWindowViewModel built from the toAdd list drives the
 * input. When the view model reports completion, the whole batch is rejected if any entry's IP
 * matches an existing decoder. Otherwise the window raises its own OnCompleted with the batch and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// DecoderItemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DecoderItemWindow : Window
    {
        public DecoderItemWindow(List<DecoderItem> existed, List<DecoderItem> toAdd)
        {
            InitializeComponent();

            this.DataContext = new DecoderItemWindowViewModel(toAdd);
            (this.DataContext as DecoderItemWindowViewModel).OnCompleted += (list) =>
            {
                foreach(var item in list)
                {
                    // Duplicates are checked only against existing decoders by IP. The first match
                    // shows a message and returns, so no item is passed on and the window stays
                    // open.
                    if(existed.Any(obj=>obj.IP == item.IP))
                    {
                        MessageBox_Ext.Show($@"添加解码器失败,解码器{item.Index}已经存在!");
                        return;
                    }
                }
                // Subscribers receive the view model's collection itself. Close and Cancel skip
                // this, so the event is not raised.
                OnCompleted?.Invoke(list);
                this.Close();
            };
        }

        public event Action<System.Collections.ObjectModel.ObservableCollection<NewDecoderItem>> OnCompleted;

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

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
