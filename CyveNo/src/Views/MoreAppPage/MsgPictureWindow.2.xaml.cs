/*
 * Code-behind for a message picture window: the constructor wraps the image and MsgMoveModel in a
 * MsgPictureVM set as DataContext. Handlers drag the window, copy the device code text to the
 * clipboard, swap between the simple and detailed message panels, and pan grdMap inside
 * grdRelative. Panning shares isMouseDown and startPoint across the mouse handlers: a down records
 * the start, each move shifts the translate transform, and an up or a leave ends the pan.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage.Vm;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// MsgPictureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MsgPictureWindow : Window
    {

        /// <summary>
        /// vm
        /// </summary>
        public MsgPictureVM VM
        {
            get => DataContext as MsgPictureVM;
            set => DataContext = value;
        }

        /// <summary>
        /// Set by Button_MouseDown and cleared by Button_MouseUp or grdMap_MouseLeave;
        /// Button_MouseMove pans only while it is true.
        /// </summary>
        private bool isMouseDown = false;

        private Point mousePos;
        private Thickness _mouseDownMargin;
        /// <summary>
        /// Pointer position in grdRelative coordinates at the last applied pan step; each axis is
        /// advanced on its own, only when that axis actually moves.
        /// </summary>
        private Point startPoint;

        public MsgPictureWindow(ImageSource img, MsgMoveModel model)
        {
            InitializeComponent();
            VM = new MsgPictureVM(this, img, model);
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            string strDevice = "";

            // Inserting at index 0 of an empty string yields the text of tbDeviceCode unchanged.
            strDevice = strDevice.Insert(0, tbDeviceCode.Text);
            try
            {
                // Clipboard.SetDataObject can throw when another process holds the clipboard; the
                // catch logs it, tells the user and leaves the button usable.
                Clipboard.SetDataObject(strDevice);
                //　简单的提示以下复制成功
                btnCopy.Content = "已复制";
                // Nothing shown re-enables the button after a successful copy.
                btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("clipboardError:" + ex.ToString());
                MessageBox_Ext.Show("复制设备信息失败，请重试");

                btnCopy.Content = "复制";
                btnCopy.IsEnabled = true;

            }

        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Visible;
            simpleMsg.Visibility = Visibility.Hidden;
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Hidden;
            simpleMsg.Visibility = Visibility.Visible;
        }


        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.isMouseDown = true;
            this.startPoint = e.GetPosition(this.grdRelative);
        }

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.isMouseDown)
            {
                return;
            }

            var movePoint = e.GetPosition(this.grdRelative);
            // Both corners are mapped into grdRelative coordinates, and TranslatePoint includes
            // grdMap's render transform, so they reflect the current pan.
            var imgLeftTop = this.grdMap.TranslatePoint(new Point(0, 0), this.grdRelative);
            var imgRightBottom = this.grdMap.TranslatePoint(new Point(this.grdMap.ActualWidth, this.grdMap.ActualHeight), this.grdRelative);

            //获取移动距离
            var moveLenX = movePoint.X - this.startPoint.X;
            var moveLenY = movePoint.Y - this.startPoint.Y;
            //获取要移动的控件
            var translateTransform = ((this.grdMap.RenderTransform as TransformGroup).Children[1] as TranslateTransform);
            //往上移动，需满足下方向位置是大于窗体高度。往下移动，需满足上边坐标值小于0
            if (moveLenY < 0 && imgRightBottom.Y > this.grdRelative.ActualHeight || moveLenY > 0 && imgLeftTop.Y < 0)
            {
                translateTransform.Y += movePoint.Y - this.startPoint.Y;
                this.startPoint.Y = movePoint.Y;
            }

            //往左边移动，需满足右方向位置是大于窗体宽度。往右边移动，需满足左边坐标值小于0
            if (moveLenX < 0 && imgRightBottom.X > this.grdRelative.ActualWidth || moveLenX > 0 && imgLeftTop.X < 0)
            {
                translateTransform.X += movePoint.X - this.startPoint.X;
                this.startPoint.X = movePoint.X;
            }
        }

        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.isMouseDown = false;
        }

        private void grdMap_MouseLeave(object sender, MouseEventArgs e)
        {
            this.isMouseDown = false;
        }

        private void img_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
    }
}
