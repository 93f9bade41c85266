/*
 * Shows regional alarm messages in a paged grid bound to the shared MsgRegionAlarmVM. The grid
 * starts on the view model's MessageList, and a global event can later swap in another collection
 * on the UI thread. Picking 20, 30, 50 or 100 rows per page stores the size and asks the view
 * model to reload.
 */
using HandyControl.Controls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Vms;
using static System.Net.Mime.MediaTypeNames;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgRegionAlarmDTCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgRegionAlarmDTCtrl : UserControl
    {
        public MsgRegionAlarmVM VM
        {
            get
            {
                return this.DataContext as MsgRegionAlarmVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public MsgRegionAlarmDTCtrl()
        {
            InitializeComponent();
            // The view model must be set first, because the ItemsSource assignment below reads
            // MessageList through VM.
            this.VM = MsgRegionAlarmVM.GetInstance();
            InitPageSizes();
            this.dgMessages.ItemsSource = this.VM.MessageList;
            // Once this event fires, the grid shows the event's collection instead of MessageList.
            EventMgr.AddListener(EventId.NotifyBindRegionalMessageMsg, CallBackBindRegionalMessageMsg);
        }
        private void InitPageSizes()
        {
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
        }

        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页20条";
            this.VM.PageSize = 20;
            // PageSize is stored before PageChangeExcute so the reload uses the new size; the
            // other three sizes follow the same steps.
            this.VM.PageChangeExcute(null);
        }
        private void Select30PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页30条";
            this.VM.PageSize = 30;
            this.VM.PageChangeExcute(null);
        }
        private void Select50PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页50条";
            this.VM.PageSize = 50;
            this.VM.PageChangeExcute(null);
        }
        private void Select100PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页100条";
            this.VM.PageSize = 100;
            this.VM.PageChangeExcute(null);
        }

        void CallBackBindRegionalMessageMsg(object obj)
        {
            // Invoke runs the swap on the control's dispatcher thread, the only thread where WPF
            // allows dgMessages to be touched, and waits for it to finish.
            this.Dispatcher.Invoke(() =>
            {
                // A payload of any other type gives null, which leaves the grid empty.
                ObservableCollection<MsgCenterDataItemVM> dataItems = obj as ObservableCollection<MsgCenterDataItemVM>;
                dgMessages.ItemsSource = dataItems;
            });
        }

        private void ViewPath_Click(object sender, RoutedEventArgs e)
        {
            this.VM.ViewDevicePathExcute(this.dgMessages);
        }

        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // The request bring selected document into view event handler.
            e.Handled = true;
        }
    }
}
