/*
 * Shows a passenger statistics chart in its own draggable window. It hands the window and the
 * search model to a ChartVM, which becomes its DataContext, and the close button ends the dialog
 * with a false result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using ViewModel = CyveNo.Views.PassengerStatistics.VM;
using DrareTra;

namespace CyveNo.Views.PassengerStatistics
{
    /// <summary>
    /// ChartCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ChartCtrl : Window
    {
        public ChartCtrl()
        {
            InitializeComponent();
        }
        public ViewModel.ChartVM VM
        {
            get { return DataContext as ViewModel.ChartVM; }
            set { DataContext = value; }
        }


        /// <summary>
        /// Chart setup runs before the view model exists. The VM setter writes DataContext, so
        /// bindings see the ChartVM only once it has been built with this window and the search
        /// model.
        /// </summary>
        public ChartCtrl(Models.DataModel.PassengerStatistics.PassengerStatisticsSearchModel msgItemVM)
        {
            InitializeComponent();

            CreateChart();

            this.VM = new ViewModel.ChartVM(this, msgItemVM);
        }

        /// <summary>
        /// 初始化图表方法
        /// </summary>
        private void CreateChart()
        {

        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult is only valid for a window opened with ShowDialog; the result
            // stays false whichever way the window closes here.
            this.DialogResult = false;
            this.Close();
        }

        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check before calling it.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
