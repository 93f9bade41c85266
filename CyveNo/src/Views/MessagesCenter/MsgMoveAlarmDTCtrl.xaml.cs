/*
 * Shows move alarm messages in a grid bound to the view model from MsgMoveAlarmVM.GetInstance(),
 * which is also the control's DataContext. The grid starts on VM.MessageList and is rebound when
 * NotifyBindMoveAlarmMessageMsg delivers a collection. Size buttons set VM.PageSize and call
 * VM.PageChangeExcute; the playback and preview buttons pass the grid to the view model.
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
    /// MsgMoveAlarmDTCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgMoveAlarmDTCtrl : UserControl
    {
        /// <summary>
        /// Reads through DataContext, so it is null if DataContext holds another type.
        /// </summary>
        public MsgMoveAlarmVM VM
        {
            set { DataContext = value; }
            get { return DataContext as MsgMoveAlarmVM; }
        }
        public MsgMoveAlarmDTCtrl()
        {
            // Creates dgMessages and the popup used by the following lines.
            InitializeComponent();

            VM = MsgMoveAlarmVM.GetInstance();

            InitPageSizes();

            dgMessages.ItemsSource = VM.MessageList;


            EventMgr.AddListener(EventId.NotifyBindMoveAlarmMessageMsg, CallBackBindMoveAlarmMessageMsg);
        }

        private void InitPageSizes()
        {
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
        }

        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            // Unchecks and relabels the toggle, stores the size, then requests the page again so
            // the grid uses it.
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

        void CallBackBindMoveAlarmMessageMsg(object obj)
        {
            // Unlike the other alarm lists, this one expects an ObservableCollection<MsgItemVM>;
            // any other payload casts to null and empties the grid. The work runs synchronously on
            // the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ObservableCollection<MsgItemVM> messageList = obj as ObservableCollection<MsgItemVM>;
                dgMessages.ItemsSource = messageList;
            }));
        }

        private void btnPlayBack_Click(object sender, RoutedEventArgs e)
        {
            // The whole grid goes to the view model, which picks the rows to act on.
            VM.PlayBackExcute(dgMessages);
        }

        private void btnPreView_Click(object sender, RoutedEventArgs e)
        {
            VM.PreViewExcute(dgMessages);
        }
    }
}
