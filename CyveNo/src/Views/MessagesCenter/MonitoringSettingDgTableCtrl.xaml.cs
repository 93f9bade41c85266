/*
 * Shows the monitoring-setting table with a page-size picker. Each control instance creates its
 * own MonitoringSettingVM as its DataContext. Choosing 20, 30, 50 or 100 rows per page unchecks
 * the picker button, relabels it, stores the size on the view model and reloads the open node.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Vms;
using static System.Net.Mime.MediaTypeNames;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MonitoringSettingDgTableCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MonitoringSettingDgTableCtrl : UserControl
    {
        /// <summary>
        /// Wraps DataContext; the getter gives null if the DataContext has been replaced with an
        /// object of another type.
        /// </summary>
        public MonitoringSettingVM VM
        {
            get
            {
                return this.DataContext as MonitoringSettingVM;
            }
            set
            {
                this.DataContext = value;
            }

        }
        public MonitoringSettingDgTableCtrl()
        {
            InitializeComponent();
            InitPageSizes();
            // Each instance gets a fresh view model, and MonitoringSettingCtrl reaches it through
            // dgSettingTable.VM.
            this.VM = new MonitoringSettingVM();
        }
        private void InitPageSizes()
        {
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            // Keeps the button unchecked however the popup closes, for example after a click
            // outside it.
            CountEveryPageBtn.IsChecked = false;
        }

        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页20条";
            // PageSize is set before RefreshOpenNode so the reload uses the new size; the other
            // three handlers follow the same order.
            this.VM.PageSize = 20;
            this.VM.RefreshOpenNode(null);
        }
        private void Select30PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页30条";
            this.VM.PageSize = 30;
            this.VM.RefreshOpenNode(null);
        }
        private void Select50PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页50条";
            this.VM.PageSize = 50;
            this.VM.RefreshOpenNode(null);
        }
        private void Select100PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页100条";
            this.VM.PageSize = 100;
            this.VM.RefreshOpenNode(null);
        }
    }
}
