/*
 * Plays or browses the media of one EpitomeTimeItem in its own window. The constructor builds an
 * EpitomeTimeVideoWindowVM from the window and the item and makes it the DataContext. Border
 * clicks and every slider event are handed to matching methods on that view model. The slider
 * handlers pass an event on only while the view model has a current item. Close and Done both just
 * close the window, and a left-button drag on the grid moves it.
 */
using CALVOTEC.Views.Controls;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Utils;
using CyveNo.ViewModels;
using ListBox = System.Windows.Controls.ListBox;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.AlroRen;
using Microsoft.DwayneNeed.Interop;
using Image = System.Windows.Controls.Image;
using Size = System.Windows.Size;
using System.Windows.Documents.DocumentStructures;
using DrareTra.Helpers;
using static CyveNo.ViewModels.EpitomeTimeVideoWindowVM;
using System.Windows.Threading;

namespace CyveNo.Views
{
    /// <summary>
    /// EpitomeTimeVideoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EpitomeTimeVideoWindow : Window
    {
        /// <summary>
        /// VM is a view of DataContext: assigning it replaces the binding source, and it reads null
        /// if DataContext holds another type.
        /// </summary>
        public EpitomeTimeVideoWindowVM VM { get => DataContext as EpitomeTimeVideoWindowVM; set => DataContext = value; }
        public EpitomeTimeVideoWindow(EpitomeTimeItem item)
        {
            InitializeComponent();
            // Created after InitializeComponent so the view model receives a window whose named
            // elements already exist.
            VM = new EpitomeTimeVideoWindowVM(this, item);
        }
        private void VideoPhotoListWin_Load(object sender, RoutedEventArgs e)
        {
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void VideoPhotoListWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Although wired as a move handler, it receives MouseButtonEventArgs; dragging starts only
        /// while the left button is pressed.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            // Done and the close button behave the same; neither sets a dialog result.
            Close();
        }

        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.VM.MyBorder_MouseLeftButtonUp(sender, e);
        }
        private void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each slider handler forwards only when CurrentVideoPhotoItem is set, so value
            // changes, drags and clicks with nothing loaded are dropped.
            if (VM.CurrentVideoPhotoItem != null) this.VM.videoSilder_ValueChanged(sender, e); }

        private void videoSilder_DragStarted(object sender, DragStartedEventArgs e) { if (VM.CurrentVideoPhotoItem != null) this.VM.videoSilder_DragStarted(sender, e); }
        private void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e) { if (VM.CurrentVideoPhotoItem != null) this.VM.videoSilder_DragCompleted(sender, e); }
        private void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        { if (VM.CurrentVideoPhotoItem != null) this.VM.videoSilder_MouseLeftButtonUp(sender, e); }
    }
}
