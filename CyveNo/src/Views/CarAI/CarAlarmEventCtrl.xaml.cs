/*
 * Lists car alarm events through a CarAlarmEventVM that is set as the DataContext. Clicking a row
 * opens that row's detail window modally, and the page-size handlers change the VM's page size and
 * refresh.
 */
using CALVOTEC.Views.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.CarAI.VM;

namespace CyveNo.Views.CarAI
{
    public partial class CarAlarmEventCtrl : UserControl
    {
        public CarAlarmEventCtrl()
        {
            InitializeComponent();
            VM = new CarAlarmEventVM();
        }
        public CarAlarmEventVM VM { get => this.DataContext as CarAlarmEventVM; set => this.DataContext = value; }

        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reads the row's bound model; if it is not a CarAlarmDetailModel, a null id is passed
            // and the detail window sends no request.
            CarAlarmDetailModel carAlarmDetailModel = (sender as Border).DataContext as CarAlarmDetailModel;
            CarAlarmDetailWindow carAlarmDetailWindow = new CarAlarmDetailWindow(carAlarmDetailModel?.msgId);
            // ShowDialog blocks here until the detail window closes.
            carAlarmDetailWindow.ShowDialog();
        }

        private void Select10PageSize(object sender, RoutedEventArgs e)
        {
            // Each page-size handler unchecks CountEveryPageBtn, sets the label text and the
            // number together so they stay in step, and then calls RefreshOpenNode with null.
            CountEveryPageBtn.IsChecked= false;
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
            CountEveryPageBtn.IsChecked= false;
            VM.PageSizeText = "每页30条";
            VM.PageSize = 30;
            VM.RefreshOpenNode(null);
        }
        private void Select50PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked= false;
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
    }
}
