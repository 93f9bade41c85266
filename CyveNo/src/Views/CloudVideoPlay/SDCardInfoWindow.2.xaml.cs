/*
 * Shows SD card details for one device: the constructor binds an SDCarInfoVM built from the device
 * code, and the close button closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay
{
    /// <summary>
    /// SDCardInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SDCardInfoWindow : Window
    {
        public SDCardInfoWindow(string devicode)
        {
           SDCarInfoVM sDCarInfo = new SDCarInfoVM(devicode);           
            // The view model is assigned before InitializeComponent, so the XAML bindings resolve
            // against it as they are created.
            this.DataContext = sDCarInfo;
            InitializeComponent();
        }

        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
