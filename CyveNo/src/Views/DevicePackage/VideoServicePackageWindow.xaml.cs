/*
 * Code-behind for a dialog that builds a new VideoServicePackageVM from the selected camera item
 * and sets it as DataContext. Apart from that, it only lets the user drag the window with the left
 * button and close it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.DevicePackage.Vms;

namespace CyveNo.Views.DevicePackage
{
    /// <summary>
    /// VideoServicePackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoServicePackageWindow : Window
    {
        public VideoServicePackageVM VM { get => DataContext as VideoServicePackageVM; set => DataContext = value; }

        public VideoServicePackageWindow(ViewModels.CameraItemVM selectedValue)
        {
            InitializeComponent();
            VM = new VideoServicePackageVM(selectedValue);
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            //Single click
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //Drag window
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
