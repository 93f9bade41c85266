/*
 * Dialog window for one patrol management record, with a DailyVM built from the record as its
 * DataContext. The Close button sets DialogResult to false, so a ShowDialog caller sees a cancel.
 * The header label drags the window. The device detail button passes the dgMessages grid to the
 * view model, which works out which device to show.
 */
using IModelDataHandle.ResponseModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Views.Patrol.VM;
using CyveNo.Models.DataModel.Patrol;
using DrareTra.Net;
using IModelDataHandle.NetData;

namespace CyveNo.Views.Patrol
{
    /// <summary>
    /// DailyCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DailyCtrl : Window
    {
        public DailyVM VM
        {
            get
            {
                // Yields null unless DataContext holds a DailyVM.
                return DataContext as DailyVM;
            }
            set
            {
                DataContext = value;
            }
        }
        public DailyCtrl(PatrolDBManagementModel msgItemVM)
        {
            InitializeComponent();

            VM = new DailyVM(this, msgItemVM);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return false to whoever opened
            // this dialog.
            this.DialogResult = false;
            this.Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void deviceDetailBtn_Click(object sender, RoutedEventArgs e)
        {
            // The grid itself is passed in, so the view model can read its current selection.
            VM.ViewDeviceDetailExcute(dgMessages);
        }
    }
}
