/*
 * This modal window shows one capture alarm record and can send its captured face to the face
 * library. The constructor fills the view model from the alarm model through
 * SetFaceCaptureDetailCmd. The constructor also puts the capture image on screen. AddBtn_Click
 * opens the add dialog with that image and refreshes the details afterward. Dragging, minimizing
 * and closing are handled here too.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.FaceCaptureViews.VM;

namespace CyveNo.Views.FaceCaptureViews
{
    /// <summary>
    /// FaceCaptureDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FaceCaptureDetailWindow : Window
    {
        public FaceCaptureDetailVM VM
        {
            get { return DataContext as FaceCaptureDetailVM; }
            set { DataContext = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FaceCaptureDetailWindow(FaceCaptureAlarmDetailModel faceModel)
        {
            InitializeComponent();
            this.VM = new FaceCaptureDetailVM();
            this.VM.SetFaceCaptureDetailCmd.Execute(faceModel);
            // The captured face shown here is the picture that AddBtn_Click hands to the face library.
            ImgCatchPatImage.Source = faceModel?.CatchPatImageUrl;
        }
        //关闭窗口
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the check stops it from being
            // called at other times.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        //最小化
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        //点击完成关闭窗口
        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //添加到人脸库
        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            FaceCaptureAddToFaceDBWindow addToFaceDBWindow = new FaceCaptureAddToFaceDBWindow(ImgCatchPatImage.Source);
            // ShowDialog returns true only after a successful add reply; a false or null result
            // leaves the button enabled for another try.
            if (addToFaceDBWindow.ShowDialog() == true)
            {
                this.AddBtn.Content = "已添加到人脸库中";
                this.AddBtn.IsEnabled = false;
            }
            // The refresh runs for every dialog result, including a cancel.
            VM.RefleshDetailsCmd.Execute(null);
        }
    }
}
