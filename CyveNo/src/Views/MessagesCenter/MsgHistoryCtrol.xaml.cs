/*
 * Message history view that uses the object returned by HistoryMsgVM.GetInstance as its
 * DataContext instead of constructing its own view model.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using CALVOTEC.Views.Controls;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.ViewModels;
using CyveNo.Views;
using Microsoft.Win32;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// Interaction logic for MsgHistoryCtrol.xaml
    /// </summary>
    public partial class MsgHistoryCtrol : UserControl
    {
        public MsgHistoryCtrol()
        {
            InitializeComponent();
            // Set after InitializeComponent so bindings in the loaded XAML resolve against this
            // view model.
            this.DataContext = HistoryMsgVM.GetInstance();
        }

        private void CboMsgType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
