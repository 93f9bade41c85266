/*
 * Hosts the timed-broadcast detail as a window whose DataContext is a TimedbroadcastDetailVM. The
 * VM is given the window itself and, with the first constructor, an S_GetBcFixedDetail. Date
 * changes are forwarded to the VM, and the window is closed and dragged from here.
 */
using HandyControl.Controls;
using NAudio.Wave;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Views.CloudRadio.VM;
using Timer = System.Threading.Timer;
using static CyveNo.ViewModels.CommandBase;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// TimedbroadcastDetail.xaml 的交互逻辑
    /// </summary>
    public partial class TimedbroadcastDetail : System.Windows.Window
    {
       
        public TimedbroadcastDetail(S_GetBcFixedDetail s_GetBcFixedDetail)
        {
            InitializeComponent();
            // DataContext is set after InitializeComponent, so the bindings resolve once the VM is
            // assigned.
            TimedbroadcastDetailVM timedbroadcastDetailVM = new TimedbroadcastDetailVM(this, s_GetBcFixedDetail);
            DataContext= timedbroadcastDetailVM;
            
        }

        /// <summary>
        /// 正常构造
        /// </summary>
        public TimedbroadcastDetail()
        {
            InitializeComponent();
            TimedbroadcastDetailVM timedbroadcastDetailVM = new TimedbroadcastDetailVM(this);
            DataContext = timedbroadcastDetailVM;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only valid when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The cast assumes DataContext is still the TimedbroadcastDetailVM set in a constructor.
        /// </summary>
        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as TimedbroadcastDetailVM).DatePicker_SelectedDateChanged(sender, e);
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, hence this
            // check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
