/*
 * Shows car alarm messages in a grid bound to the view model from MsgCarAlarmVM.GetInstance(),
 * which is also the control's DataContext. The grid starts on VM.MessageList and is rebound to
 * whatever collection arrives with the NotifyBindCarAlarmMessageMsg event. Page size buttons store
 * VM.PageSize and then call VM.PageChangeExcute so the view model reloads with that size.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Data;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.CarAI;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgCarAlarmDTCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgCarAlarmDTCtrl : UserControl
    {
        /// <summary>
        /// Backed by DataContext, so the getter returns null if DataContext is later set to
        /// anything other than a MsgCarAlarmVM.
        /// </summary>
        public MsgCarAlarmVM VM
        {
            set { DataContext = value; }
            get { return DataContext as MsgCarAlarmVM; }
        }
        public MsgCarAlarmDTCtrl()
        {
            // Must run first: it creates dgMessages, CountEveryPage_Popup and the other named
            // elements used below.
            InitializeComponent();

            VM = MsgCarAlarmVM.GetInstance();

            InitPageSizes();

            dgMessages.ItemsSource = VM.MessageList;

            EventMgr.AddListener(EventId.NotifyBindCarAlarmMessageMsg, CallBackBindCarAlarmMessageMsg);
        }

        private void InitPageSizes()
        {
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            // Keeps the toggle button in step with the popup, unchecking it however the popup
            // closes.
            this.CountEveryPageBtn.IsChecked = false;
        }

        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            // Each size handler keeps this order: uncheck the toggle, relabel it, store the size,
            // then request the page again.
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页20条";
            VM.PageSize = 20;
            VM.PageChangeExcute(null);
        }

        private void Select30PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页30条";
            VM.PageSize = 30;
            VM.PageChangeExcute(null);
        }

        private void Select50PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页50条";
            VM.PageSize = 50;
            VM.PageChangeExcute(null);
        }

        private void Select100PageSize(object obj, RoutedEventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页100条";
            VM.PageSize = 100;
            VM.PageChangeExcute(null);
        }

        void CallBackBindCarAlarmMessageMsg(object obj)
        {
            // Invoke runs synchronously on the UI thread, where ItemsSource must be set. If obj is
            // not an ObservableCollection<MsgCenterDataItemVM>, the cast gives null and the grid
            // shows no rows.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ObservableCollection<MsgCenterDataItemVM> messageList = obj as ObservableCollection<MsgCenterDataItemVM>;
                dgMessages.ItemsSource = messageList;
            }));
        }

        private void WarmDetail_Click(object sender, RoutedEventArgs e)
        {
            // This uses the row whose button was clicked, taken from the button's DataContext.
            // With no such row, a null msgId is passed to the window.
            var item = ((sender as FrameworkElement)?.DataContext as MsgCenterDataItemVM);
            var carAlarmDetailWin = new CarAlarmDetailWindow(item?.msgId);
            carAlarmDetailWin.ShowDialog();
        }

        private void ViewPath_Click(object sender, RoutedEventArgs e)
        {
           VM.ViewDevicePathExcute(dgMessages);
        }

        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the enclosing scroll viewer from jumping to a
            // clicked or focused row.
            e.Handled = true;
        }
    }
}
