/*
 * Drives the EpitomeTime search panel. The constructor takes a view model from
 * EpitomeTimeSearchVM.GetInstance for the login role and binds the grid to its MessageList. It
 * also subscribes to NotifyBindEpitomeTimeSearchMessageMsg, so each later query result replaces
 * the grid's items. The page-size handlers set PageSize and then call PageChangeExcute. The
 * device-code box removes characters that fail NetDataCommon.ValidateTxtNumBerOrEnglish whenever
 * its text changes.
 */
using CALVOTEC.Views.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.EpitomeTime
{
    /// <summary>
    /// 时空伴随分析
    /// </summary>
    public partial class EpitomeTimeSearchCtrl : UserControl
    {
        public EpitomeTimeSearchVM VM
        {
            get { return this.DataContext as EpitomeTimeSearchVM; }
            set { this.DataContext = value; }
        }

        public EpitomeTimeSearchCtrl()
        {
            InitializeComponent();
            VM = EpitomeTimeSearchVM.GetInstance(LoginUserModel.roleType.Value);
            // The device button is visible only when the role value equals enUserLogin.IntoDevice.
            // Every other role collapses it, so it takes no layout space.
            deviceBtn.Visibility = LoginUserModel.roleType.Value == (int)enUserLogin.IntoDevice ? Visibility.Visible : Visibility.Collapsed;
            // Unchecking the toggle whenever the popup closes keeps the button state in step with
            // the popup, however it was dismissed.
            CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
            // The grid starts on the VM's MessageList until the search callback below swaps in the
            // collection carried by the event.
            dgMessages.ItemsSource = VM.MessageList;
            EventMgr.AddListener(EventId.NotifyBindEpitomeTimeSearchMessageMsg, CallBackBindTimeSearchMessageMsg);
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
        }

        /// <summary>
        /// PageSize is set before PageChangeExcute so the page change runs with the new size. The
        /// next four handlers repeat these steps with 20, 30, 50 and 100 rows.
        /// </summary>
        private void Select10PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页10条";
            VM.PageSize = (int)e_countPerPage.ten;
            VM.PageChangeExcute(null);
        }
        private void Select20PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页20条";
            VM.PageSize = (int)e_countPerPage.twenty;
            VM.PageChangeExcute(null);
        }
        private void Select30PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页30条";
            VM.PageSize = (int)e_countPerPage.thirty;
            VM.PageChangeExcute(null);
        }
        private void Select50PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页50条";
            VM.PageSize = (int)e_countPerPage.Fifty;
            VM.PageChangeExcute(null);

        }
        private void Select100PageSize(object obj, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页100条";
            VM.PageSize = (int)e_countPerPage.OneHundred;
            VM.PageChangeExcute(null);

        }


        /// <summary>
        /// 查询数据回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackBindTimeSearchMessageMsg(object obj)
        {
            // Dispatcher.Invoke runs the rebinding on the control's UI thread, where ItemsSource
            // must be set. It blocks the raising thread until the rebinding is done.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // If obj is not an ObservableCollection of EpitomeTimeItem, as yields null and the
                // grid is left empty.
                System.Collections.ObjectModel.ObservableCollection<EpitomeTimeItem> epitomeTimeItems = obj as System.Collections.ObjectModel.ObservableCollection<EpitomeTimeItem>;
                dgMessages.ItemsSource = epitomeTimeItems;
            }));

        }
        /// <summary>
        /// 限制不能输入英文和数字之外的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDeviceCode_KeyDown(object sender, KeyEventArgs e)
        {
            //数字0-9,键盘上的数字；
            if (!CyveNo.ViewModels.NetDataCommon.ValidateTxtNumBerOrEnglish(txtDeviceCode.Text))
            {
                e.Handled = false;
            }
        }

        private void txtDeviceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            var deviceCodeText = txtDeviceCode.Text;

            if (!string.IsNullOrWhiteSpace(deviceCodeText))
            {
                if (CyveNo.ViewModels.NetDataCommon.ValidateTxtNumBerOrEnglish(deviceCodeText))
                {

                }
                else
                {
                    // Each character is tested on its own and only passing ones are kept, in
                    // order. For 5 characters where the third fails, the box is set to the other
                    // 4. Setting Text raises TextChanged again, and that pass tests the filtered
                    // text.
                    string filteredText = "";
                    for (int i = 0; i < deviceCodeText.Length; i++)
                    {
                        if (CyveNo.ViewModels.NetDataCommon.ValidateTxtNumBerOrEnglish(deviceCodeText[i].ToString()))
                        {
                            filteredText += deviceCodeText[i].ToString();
                        }
                    }
                    txtDeviceCode.Text = filteredText;
                }
            }
        }
    }
}
