/*
 * Search panel for passenger statistics, with a PassengerStatisticsSearchVM as its DataContext.
 * The grid's action buttons forward the dgMessages grid to the matching VM method. The device code
 * box is kept to characters the shared NetDataCommon validator accepts. Each page size choice
 * updates the VM and reloads through RefreshOpenNode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CALVOTEC.Views.Controls;
using DrareTra;
using DrareTra.Helpers;
using System.Windows.Media.Animation;
using ViewModel = CyveNo.Views.PassengerStatistics.VM;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using CyveNo.ViewModels;
using CyveNo.Function;

namespace CyveNo.Views.PassengerStatistics
{
    /// <summary>
    /// PassengerStatisticsSearchCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PassengerStatisticsSearchCtrl : UserControl
    {
        public PassengerStatisticsSearchCtrl()
        {
            InitializeComponent();
            this.VM = new ViewModel.PassengerStatisticsSearchVM();
        }

        public ViewModel.PassengerStatisticsSearchVM VM
        {
            get { return DataContext as ViewModel.PassengerStatisticsSearchVM; }
            set { DataContext = value; }
        }

        private void operateBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewDailyExcute(this.dgMessages);
        }

        private void txtDeviceCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (!CyveNo.ViewModels.NetDataCommon.ValidateTxtNumBerOrEnglish(deviceCode.Text))
            {
                e.Handled = false;
            }
        }

        private void txtDeviceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The whole text is checked first and only rebuilt when it fails; then each character
            // that passes on its own is kept in order, e.g. if '-' fails, "ab-12" becomes "ab12".
            string inputText = deviceCode.Text;
            if (!string.IsNullOrWhiteSpace(inputText) && !CyveNo.ViewModels.NetDataCommon.ValidateTxtNumBerOrEnglish(inputText))
            {
                string filteredText = "";
                for (int i = 0; i < inputText.Length; i++)
                {
                    if (CyveNo.ViewModels.NetDataCommon.ValidateTxtNumBerOrEnglish(inputText[i].ToString()))
                    {
                        filteredText += inputText[i].ToString();
                    }
                }

                // Assigning Text raises TextChanged again; that pass stops once the text is blank
                // or passes the check as a whole.
                deviceCode.Text = filteredText;
            }
        }

        /// <summary>
        /// Every page size handler unchecks the toggle, sets the label and then PageSize before
        /// calling RefreshOpenNode, so the reload uses the new size.
        /// </summary>
        private void Select10PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页10条";
            VM.PageSize = 10;
            VM.RefreshOpenNode(null);
        }

        private void Select20PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页20条";
            VM.PageSize = 20;
            VM.RefreshOpenNode(null);
        }

        private void Select30PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页30条";
            VM.PageSize = 30;
            VM.RefreshOpenNode(null);
        }

        private void Select50PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页50条";
            VM.PageSize = 50;
            VM.RefreshOpenNode(null);
        }


        private void Select100PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页100条";
            VM.PageSize = 100;
            VM.RefreshOpenNode(null);
        }

        private void deviceDetailBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewDeviceDetailExcute(this.dgMessages);
        }

        private void StatusBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewStatusExcute(this.dgMessages);
        }
    }
}
