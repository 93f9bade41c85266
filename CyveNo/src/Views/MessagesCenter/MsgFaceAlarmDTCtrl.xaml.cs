/*
 * Shows face alarm messages in a grid bound to the view model from MsgFaceAlarmVM.GetInstance(),
 * which is also the control's DataContext. The grid starts on VM.MessageList and is rebound to the
 * collection sent with the NotifyBindFaceAlarmMessageMsg event. Page size buttons store
 * VM.PageSize and then call VM.PageChangeExcute to reload.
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

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgFaceAlarmDTCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgFaceAlarmDTCtrl : UserControl
    {
        /// <summary>
        /// Reads through DataContext, so it yields null if DataContext holds anything but a
        /// MsgFaceAlarmVM.
        /// </summary>
        public MsgFaceAlarmVM VM
        {
            set { DataContext = value; }
            get { return DataContext as MsgFaceAlarmVM; }
        }
        public MsgFaceAlarmDTCtrl()
        {
            // Creates dgMessages and the popup before the lines below use them.
            InitializeComponent();

            VM = MsgFaceAlarmVM.GetInstance();
            InitPageSizes();

            dgMessages.ItemsSource = VM.MessageList;

            EventMgr.AddListener(EventId.NotifyBindFaceAlarmMessageMsg, CallBackBindFaceAlarmMessageMsg);
        }

        private void InitPageSizes()
        {
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            // Unchecks the toggle however the popup closes, so the two never disagree.
            this.CountEveryPageBtn.IsChecked = false;
        }

        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            // Every size handler unchecks and relabels the toggle, stores the size, then asks the
            // view model for the page again.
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

        void CallBackBindFaceAlarmMessageMsg(object obj)
        {
            // The grid is rebound synchronously on the UI thread. A payload that is not an
            // ObservableCollection<MsgCenterDataItemVM> becomes null and empties the grid.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ObservableCollection<MsgCenterDataItemVM> messageList = obj as ObservableCollection<MsgCenterDataItemVM>;
                dgMessages.ItemsSource = messageList;
            }));
        }

        private void WarmDetail_Click(object sender, RoutedEventArgs e)
        {
            // The row of the clicked button is used, taken from the button's DataContext.
            MsgCenterDataItemVM item = (sender as FrameworkElement)?.DataContext as MsgCenterDataItemVM;
            // When no row is found, both msgId and id are passed as null.
            FaceAIarmDetailWindow faceCaptureWindow = new FaceAIarmDetailWindow(item?.msgId,item?.id);
            faceCaptureWindow.ShowDialog();
        }

        private void ViewPath_Click(object sender, RoutedEventArgs e)
        {
            VM.ViewDevicePathExcute(dgMessages);
        }

        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Handling this stops the scroll viewer from jumping to a clicked or focused row.
            e.Handled = true;
        }
    }
}
