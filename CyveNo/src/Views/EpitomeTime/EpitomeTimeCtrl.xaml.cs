/*
 * Hosts the EpitomeTime view. The constructor loads the XAML and gives the control a new
 * EpitomeTimeVM as its DataContext. The back button raises NotifyBackToMenu with the "主菜单"
 * argument.
 */
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.EpitomeTime.VM;

namespace CyveNo.Views.EpitomeTime
{
    /// <summary>
    /// EpitomeTimeCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class EpitomeTimeCtrl : UserControl
    {
        /// <summary>
        /// VM reads DataContext with as, so it returns null if the DataContext holds some other
        /// type.
        /// </summary>
        public EpitomeTimeVM VM
        {
            get { return this.DataContext as EpitomeTimeVM; }
            set { this.DataContext = value; }
        }
        public EpitomeTimeCtrl()
        {
            InitializeComponent();
            VM = new EpitomeTimeVM();
        }

        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
        }
    }
}
