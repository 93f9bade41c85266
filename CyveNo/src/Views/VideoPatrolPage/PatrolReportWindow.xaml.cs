/*
 * Shows one patrol report in a modal window. Its data context is a PatrolReportVM built from the
 * given mode data and the current patrol count. Holding the left button on a label drags the
 * window. The close handler sets DialogResult to false and then closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;

namespace CyveNo.Views.VideoPatrolPage
{
    /// <summary>
    /// PatrolReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PatrolReportWindow : Window
    {
        /// <summary>
        /// 绑定ViewModels
        /// </summary>
        public PatrolReportVM VM
        {
            get { return this.DataContext as PatrolReportVM; }
            set { this.DataContext = value; }
        }

        public PatrolReportWindow(PatrolModeData patrolModeData, int currentPatrolTimes)
        {
            InitializeComponent();
            //实例化VM
            this.VM = new PatrolReportVM(patrolModeData, currentPatrolTimes);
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
            // Assigning DialogResult throws unless the window was opened with ShowDialog, which
            // both callers in this document use.
            this.DialogResult = false;
            this.Close();
        }
    }
}
