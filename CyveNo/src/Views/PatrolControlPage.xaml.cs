/*
 * Page that makes a PatrolControlPageVM, passing itself in, as its data context. Its end-patrol
 * click runs the view model's end command and then also runs the stop command, unless the stop
 * button's caption is exactly 暂停轮巡.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// PatrolControlPage.xaml 的交互逻辑
    /// </summary>
    public partial class PatrolControlPage : UserControl
    {
        /// <summary>
        /// Returns null whenever DataContext holds something other than a PatrolControlPageVM.
        /// </summary>
        public PatrolControlPageVM VM
        {
            get { return DataContext as PatrolControlPageVM; }
            set { DataContext = value; }
        }

        public PatrolControlPage()
        {
            InitializeComponent();
            VM = new PatrolControlPageVM(this);
            btnEndPatrol.Click += BtnEndPatrol_Click;
        }

        private void BtnEndPatrol_Click(object sender, RoutedEventArgs e)
        {
            VM.EndPatrolCmd.Execute(sender);
            if (btnStopPatrol.Content as string != "暂停轮巡")
            {
                VM.StopPatrolCmd.Execute(btnStopPatrol);
            }


        }
    }
}
