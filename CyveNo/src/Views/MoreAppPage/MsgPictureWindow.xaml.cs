/*
 * Shows a message picture in a window that can be dragged, panned and zoomed, with a toggle
 * between detailed and simple views and a button that copies the device code text. Each
 * constructor builds a MsgPictureVM over this window and the image, and only the one that takes a
 * list also records the message id. There are two separate drag paths. The Button_* handlers pan
 * grdMap through the TranslateTransform in its RenderTransform group, limited to grdRelative. The
 * Imgbg_* handlers capture the mouse and pass moves and wheel zooms to UIHelper, which works on
 * the "Imageview" TransformGroup resource.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage.Vm;
using Point = System.Windows.Point;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// MsgPictureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MsgPictureWindow : Window
    {
        /// <summary>
        /// 拖动图片区域时使用
        /// </summary>
        private bool isMouseDown;

        private Point mousePos;

        private Thickness _mouseDownMargin;

        /// <summary>
        /// 开始拖拽的时候鼠标的位置
        /// </summary>
        private Point startPoint;

        /// <summary>
        /// Set by Imgbg_MouseLeftButtonDown and cleared on button up; Imgbg_MouseMove only drags
        /// the image while it is true.
        /// </summary>
        private bool mouseDown;

        /// <summary>
        /// Last pointer position inside the image container, overwritten on each drag step through
        /// UIHelper's out parameter and used by ZoomOut_Click as its zoom center.
        /// </summary>
        private Point mouseXY;

        public MsgPictureVM VM
        {
            set { DataContext = value; }
            get { return DataContext as MsgPictureVM; }
        }

        /// <summary>
        /// Set only by the constructor that takes the list; the other constructor leaves it null.
        /// </summary>
        public string MsgId { get; }

        public MsgPictureWindow(ImageSource img, MsgMoveModel model, ObservableCollection<MsgMoveModel> objList)
        {
            InitializeComponent();

            VM = new MsgPictureVM(this, img, model, objList);
            MsgId = model.msgId;
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)

                DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            var copyText = "";
            copyText = copyText.Insert(0, tbDeviceCode.Text);
            // Clipboard access can throw when another process holds the clipboard open, so on
            // failure the error is logged, the user is told, and the button is reset so the copy
            // can be retried.
            try
            {
                Clipboard.SetDataObject(copyText);
                // After a successful copy the button is disabled, so it keeps showing its copied
                // label and cannot be pressed again.
                btnCopy.Content = "已复制";
                btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("clipboardError:" + ex, LogType.Error);
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                btnCopy.Content = "复制";
                btnCopy.IsEnabled = true;
            }
        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the detailed message panel; btn_Click switches back.
            deTailMsg.Visibility = Visibility.Visible;
            simpleMsg.Visibility = Visibility.Collapsed;
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            deTailMsg.Visibility = Visibility.Collapsed;
            simpleMsg.Visibility = Visibility.Visible;
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
            // The position is taken relative to grdRelative so that it matches the corner points
            // computed in the move handler.
            startPoint = e.GetPosition(grdRelative);
        }

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored unless a press began on the button; releasing the button or
            // leaving grdMap ends the drag.
            if (!isMouseDown)
                return;
            var endPoint = e.GetPosition(grdRelative);

            //Grid 左上角点 相对 grdRelative 的位置
            var leftTopPoint = grdMap.TranslatePoint(new Point(0, 0), grdRelative);
            //Grid 右下角点 相对 grdRelative 的位置
            var rightBottomPoint = grdMap.TranslatePoint(new Point(grdMap.ActualWidth, grdMap.ActualHeight), grdRelative);

            //移动的距计算
            var moveX = endPoint.X - startPoint.X;
            var moveY = endPoint.Y - startPoint.Y;

            // Requires grdMap's RenderTransform to be a TransformGroup whose second child is a
            // TranslateTransform.
            var translateTransform = ((grdMap.RenderTransform as TransformGroup).Children[1] as TranslateTransform);

            // Vertical panning is applied only while the map still extends past the edge that the
            // move would expose, and the check runs before the move, so one step can overshoot.
            // For example, with the map's bottom at 420 in a 400-high grdRelative, an upward drag
            // of 30 is applied in full and leaves the bottom at 390, after which further upward
            // drags are dropped. startPoint is reset only when a move is applied, so a blocked
            // distance keeps adding up.
            if ((moveY < 0 && rightBottomPoint.Y > grdRelative.ActualHeight) || (moveY > 0 && leftTopPoint.Y < 0))
            {
                //设置移动
                translateTransform.Y += (endPoint.Y - startPoint.Y);
                //重设起始位置
                startPoint.Y = endPoint.Y;
            }

            // The same rule applies on the horizontal axis, checked against grdRelative's width
            // and the map's left edge.
            if ((moveX < 0 && rightBottomPoint.X > grdRelative.ActualWidth) || (moveX > 0 && leftTopPoint.X < 0))
            {
                //设置移动
                translateTransform.X += (endPoint.X - startPoint.X);
                //重设起始位置
                startPoint.X = endPoint.X;
            }
        }

        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
        }

        private void grdMap_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
        }

        private void img_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标左键被按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Imgbg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a ContentControl sender is handled, and capturing the mouse keeps move and up
            // events arriving while the pointer is outside the container.
            var container = sender as ContentControl;

            if (container == null)
                return;

            container.CaptureMouse();
            mouseDown = true;
            mouseXY = e.GetPosition(container);
        }

        /// <summary>
        /// 鼠标左键被放开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var container = sender as ContentControl;

            if (container == null)
                return;

            container.ReleaseMouseCapture();
            mouseDown = false;
        }

        /// <summary>
        /// 鼠标按下后拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Imgbg_MouseMove(object sender, MouseEventArgs e)
        {
            var container = sender as ContentControl;

            if (container == null)
                return;

            if (mouseDown)
            {
                // Passes the stored position and Imgbg to UIHelper.Domousemove and replaces
                // mouseXY with the position it returns.
                UIHelper.Domousemove(container, mouseXY,Imgbg,e, out mouseXY);

            }
        }

        /// <summary>
        /// 鼠标滚轮滚动对图片进行放大缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Imgbg_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var container = sender as ContentControl;

            if (container == null)
                return;
            //鼠标相对于ContentControl位置
            Point postion = e.GetPosition(container);

            // The wheel and both zoom buttons act on the same "Imageview" TransformGroup resource
            // found from Imgbg.
            TransformGroup transformGroup = Imgbg.FindResource("Imageview") as TransformGroup;

            // The wheel delta is scaled by 0.001, so one standard notch of 120 gives a step of
            // 0.12, and scrolling down gives a negative step.
            double zoom = e.Delta * 0.001;
            UIHelper.DowheelZoom(transformGroup, postion, zoom);

        }

        private void ZoomIn_Click(object sender, MouseButtonEventArgs e)
        {

            // Fixed step of 0.125, centered on the click point within cCtlImg.
            double zoom = 0.125;

            Point ZoomCenter = e.GetPosition(cCtlImg);
            
            TransformGroup transformGroup = Imgbg.FindResource("Imageview") as TransformGroup;
            UIHelper.DowheelZoom(transformGroup, ZoomCenter, zoom);


        }

        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {

            double zoom = -0.125; 
          
            TransformGroup transformGroup = Imgbg.FindResource("Imageview") as TransformGroup;
            // Zooms out by the same step around mouseXY, which is (0,0) until the image has been
            // pressed.
            UIHelper.DowheelZoom(transformGroup, mouseXY, zoom);
        }

        // members carried over from MsgPictureWindow.2.xaml.cs, a repeat of this class left out of the build

        public MsgPictureWindow(ImageSource img, MsgMoveModel model)
        {
            InitializeComponent();
            // Builds the view model without a list and leaves MsgId unset.
            VM = new MsgPictureVM(this, img, model);
        }
    }
}
