/*
 * Hosts the regional-invasion view. The constructor loads the XAML and sets a new
 * RegionalInvasionVM as the DataContext, and the back button raises NotifyBackToMenu with the
 * "主菜单" argument.
 */
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.RegionalInvasion.VM;

namespace CyveNo.Views.RegionalInvasion
{
    /// <summary>
    /// RegionalInvasionCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RegionalInvasionCtrl : UserControl
    {
        /// <summary>
        /// The getter uses as, so it is null whenever the DataContext is not a RegionalInvasionVM.
        /// </summary>
        public RegionalInvasionVM VM
        {
            get { return this.DataContext as RegionalInvasionVM; }
            set { this.DataContext = value; }
        }
        public RegionalInvasionCtrl()
        {
            InitializeComponent();
            VM = new RegionalInvasionVM();
        }

        private void btnBackToMenu_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "主菜单");
        }
        private void PressedButtonEx_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
