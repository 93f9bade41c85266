/*
 * Hosts the passenger statistics view and gives it a new PassengerStatisticsVM as its DataContext
 * on construction; the VM property reads and writes that DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using ViewModel = CyveNo.Views.PassengerStatistics.VM;

namespace CyveNo.Views.PassengerStatistics
{
    /// <summary>
    /// PassengerStatisticsCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PassengerStatisticsCtrl : UserControl
    {
        public PassengerStatisticsCtrl()
        {
            InitializeComponent();
            this.VM = new ViewModel.PassengerStatisticsVM();
        }

        /// <summary>
        /// Returns null when DataContext holds some other type.
        /// </summary>
        public ViewModel.PassengerStatisticsVM VM
        {
            get { return DataContext as ViewModel.PassengerStatisticsVM; }
            set { DataContext = value; }
        }
    }
}
