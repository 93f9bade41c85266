/*
 * Patrol report window whose PatrolReportVM is built from the total and current patrol counts. The
 * window is dragged by its label and closes with a false DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// PatrolControlDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class PatrolControlDetailPage : Window
    {
        /// <summary>
        /// Typed access to DataContext; returns null when the context is not a PatrolReportVM.
        /// </summary>
        public PatrolReportVM VM
        {
            get { return this.DataContext as PatrolReportVM; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// The device list arrives afterwards through NotifyMyGroupShowPatrolDetail, the current
        /// round through NotifyPatrolTimes.
        /// </summary>
        public PatrolControlDetailPage(int patrolTimes, int currentPatrolTimes)
        {
            InitializeComponent();
            this.VM = new PatrolReportVM(patrolTimes, currentPatrolTimes);
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult makes ShowDialog return false to the caller. WPF allows setting
            // it only on a window opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }
    }
}
