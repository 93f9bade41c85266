/*
 * Shows the details of one car capture passed in as a CarSearchDetailModel and looks up the
 * capturing device's name from the server. The constructor fills the text and image fields, then
 * posts the device code to the name lookup. CallBackGetAlarmMsgDetail receives the reply through
 * EventMgr and either shows the name or reports the error and closes the window. The callback is
 * registered on Load and removed on Closing, so it is attached only while the window is open.
 */
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.Generic;
using CyveNo.ViewModels;
using CyveNo.Views.CarSearch.VM;

namespace CyveNo.Views.CarSearch
{
    /// <summary>
    /// Interaction logic for CarCaptureDetailWindow.xaml
    /// </summary>
    public partial class CarCaptureDetailWindow : Window
    {
        public CarCaptureDetailWindow(CarSearchDetailModel carSearchDetailModel)
        {
            InitializeComponent();
            this.txtCarNumber.Text = carSearchDetailModel.CarNumber;
            this.txtDeviceCode.Text = carSearchDetailModel.DeviceCode;
            this.txtAlarmTime.Text = carSearchDetailModel.SearchTime;
            this.ImgbgAICar.Source = carSearchDetailModel.BgImageUrl;
            this.ImgcatchPatImage.Source = carSearchDetailModel.CarImageUrl;
            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            // The request reads the code back from the text box, which at this point holds the
            // value just copied from the model.
            dicPara.Add("deviceCode", this.txtDeviceCode.Text);
            HttpMgr.SendPost(S_GetDeviceNameByCode._ID, S_GetDeviceNameByCode._URL, dicPara);
        }

        private void CarCaptureDetailWindow_Load(object sender, RoutedEventArgs e)
        {
            EventMgr.AddListener(S_GetDeviceNameByCode._ID, CallBackGetAlarmMsgDetail);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CarCaptureDetailWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            EventMgr.RemoveListener(S_GetDeviceNameByCode._ID, CallBackGetAlarmMsgDetail);
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // Moving over the grid with the left button held drags the whole window.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CallBackGetAlarmMsgDetail(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var reModel = pArg as S_GetDeviceNameByCode;
            // Only code 0 fills in the name; any other code shows the network message and then
            // closes the window.
            if (reModel.code == 0)
            {
                // Dispatcher.Invoke runs the text update on the window's own thread, where WPF
                // controls must be changed.
                this.Dispatcher.Invoke(() =>
                {
                    this.txtDeviceName.Text = reModel.deviceName;
                });
            }
            else
            {
                NetDataCommon.ShowNetMsg(pArg);
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only the plate number is prefilled, and ShowDialog blocks here until the add-car
            // dialog closes.
            CarAI.AddCarInfo addCarInfo = new CarAI.AddCarInfo(new Models.DataModel.CarAI.CarDBManageModel() { CarNumber=this.txtCarNumber.Text},1);
            addCarInfo.ShowDialog();
        }
    }
}
