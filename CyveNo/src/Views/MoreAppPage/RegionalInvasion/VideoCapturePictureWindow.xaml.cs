/*
 * Shows a captured alert picture and its video in a WPF window. Each constructor builds a
 * VideoCapturePictureVM from the window and the passed models and sets it as the DataContext. Tab
 * changes and video slider events are passed to that view model. The window itself handles
 * dragging, copying the device code, switching between the simple and detailed panels, panning
 * grdMap inside grdRelative, and panning and zooming the image through UIHelper. Two separate drag
 * states are kept: isMouseDown with startPoint for the map, and mouseDown with mouseXY for the
 * image.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage.RegionalInvasion.Vm;
using CyveNo.Event;
using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System.Windows.Threading;

namespace CyveNo.Views.MoreAppPage.RegionalInvasion
{
    /// <summary>
    /// VideoCapturePictureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoCapturePictureWindow : System.Windows.Window
    {
        /// <summary>
        /// Gates map panning; Button_MouseDown sets it, and Button_MouseUp and grdMap_MouseLeave
        /// clear it.
        /// </summary>
        bool isMouseDown = false;
        //出发鼠标事件前的距离
        System.Windows.Thickness _mouseDownMargin;
        /// <summary>
        /// Last mouse position in grdRelative coordinates that map offsets are measured from; each
        /// axis is updated only when that axis actually moves.
        /// </summary>
        System.Windows.Point startPoint;
        /// <summary>
        /// Image drag flag, kept apart from the map flag so the two drags do not affect each other.
        /// </summary>
        bool mouseDown = false;


        public VideoCapturePictureVM VM
        {
            // Yields null when DataContext is not a VideoCapturePictureVM, and the handlers that
            // call VM would then throw.
            get { return DataContext as VideoCapturePictureVM; }
            set { DataContext = value; }
        }


        /// <summary>
        /// 本构画函数
        /// 初始化组件
        /// 和实例化VideoCapturePictureVM
        /// </summary>
        /// <param name="m_detailModel"></param>
        /// <param name="m_sortArrStr"></param>
        /// <param name="m_code">0天，1周，2月</param>
        /// <param name="m_dataModel"></param>
        public VideoCapturePictureWindow(MsgMoveModel m_detailModel, string m_sortArrStr, int m_code, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetSnapImgV4 m_dataModel,ObservableCollection< MsgMoveModel> objList)
        {
            // Runs first so the named elements exist before the view model, which receives this
            // window, is created.
            this.InitializeComponent();
            VM = new VideoCapturePictureVM(this, m_detailModel, m_sortArrStr, m_code, m_dataModel, objList);
        }

        /// <summary>
        /// 关闭窗口点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 窗口移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// 复制设备ID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            //复制设备编码到剪贴板
            string copyText = "";
            // Inserting at index 0 of an empty string just yields the text box contents.
            copyText = copyText.Insert(0, this.tbDeviceCode.Text);
            try
            {
                // Clipboard access can throw; the catch logs the error, shows a message and
                // restores the button so the user can try again.
                System.Windows.Clipboard.SetDataObject(copyText);
                this.btnCopy.Content = "已复制";
                // Stays disabled after a successful copy; only the failure path in this handler
                // re-enables it.
                this.btnCopy.IsEnabled = false;
            }
            catch(Exception exception)
            {
                LogHelper.WriteLog("clipboardError:" + exception.ToString(), DrareTra.Helpers.LogType.DeBug);
                MessageBox_Ext.Show("复制设备信息失败，请重试");
                this.btnCopy.Content = "复制";
                this.btnCopy.IsEnabled = true;
            }
        }

        /// <summary>
        /// 窗口简洁版切换到详细版的按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            this.deTailMsg.Visibility = Visibility.Visible;
            this.simpleMsg.Visibility = Visibility.Collapsed;
            // Must stay symmetric with the -100 in btn_Click, otherwise repeated switching changes
            // the window size step by step.
            this.Height += 100;
        }

        /// <summary>
        /// 窗口详细版切换到简洁版的按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            this.deTailMsg.Visibility = Visibility.Collapsed;
            this.simpleMsg.Visibility = Visibility.Visible;
            this.Height -= 100;
        }
        //按钮按下的时候
        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
            // Recorded relative to grdRelative, the same frame the map corners are compared in.
            startPoint = e.GetPosition(grdRelative);
        }
        //鼠标移动
        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                //获取二十所指坐标
                System.Windows.Point endMousePoint = e.GetPosition(grdRelative);
                // The map corners are translated into grdRelative coordinates so they can be
                // compared with its visible range of 0 to ActualWidth/ActualHeight.
                System.Windows.Point mapTopLeftPont = grdMap.TranslatePoint(new System.Windows.Point(0, 0),grdRelative);
                System.Windows.Point mapBottomRightPoint = grdMap.TranslatePoint(new System.Windows.Point(grdMap.ActualWidth, grdMap.ActualHeight),grdRelative); 

                //系心理一个控件的起始点和坐标
                double offsetX = endMousePoint.X - startPoint.X;
                double offsetY = endMousePoint.Y - startPoint.Y;
                // Requires RenderTransform to be a TransformGroup with a TranslateTransform at
                // index 1; otherwise a cast gives null and the next access throws.
                System.Windows.Media.TranslateTransform translateTransform = ((grdMap.RenderTransform as TransformGroup).Children[1] as TranslateTransform);
                //上下移动地图
                if (offsetY < 0 && mapBottomRightPoint.Y > grdRelative.ActualHeight)
                {
                    translateTransform.Y += (endMousePoint.Y - startPoint.Y );
                    // Advanced only when the move is applied; while a move is blocked, the offset
                    // keeps being measured from the older point.
                    startPoint.Y = endMousePoint.Y;
                }
                else if (offsetY > 0 && mapTopLeftPont.Y < 0)
                {
                    translateTransform.Y += (endMousePoint.Y - startPoint.Y );
                    startPoint.Y = endMousePoint.Y;
                }

                //左右移动地图
                if (offsetX < 0 && mapBottomRightPoint.X > grdRelative.ActualWidth)
                {
                    translateTransform.X += (endMousePoint.X - startPoint.X );
                    startPoint.X = endMousePoint.X;
                }
                else if (offsetX > 0 && mapTopLeftPont.X < 0)
                {
                    translateTransform.X += (endMousePoint.X - startPoint.X );
                    startPoint.X = endMousePoint.X;
                }
            }
        }
        //释放鼠标
        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
        }
        //是指地图鼠标离开事件
        private void grdMap_MouseLeave(object sender, MouseEventArgs e)
        {
            // Ends panning when the cursor leaves the map, so a button release outside it cannot
            // leave the flag set.
            isMouseDown = false;
        }

        /// <summary>
        /// 暂时没啥用
        /// </summary>
        private void img_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void MyTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Falls back to the "视频" tab name when SelectedValue is not a TabItem, such as when
            // nothing is selected.
            TabItem selected = (sender as TabControl).SelectedValue as TabItem;
            if (selected is null)
            {
                this.VM.MyTabControl_SelectionChanged("视频");
                return;
            }
            // The header text is what the view model uses to tell which tab is active.
            VM.MyTabControl_SelectionChanged(selected.Header.ToString());
        }

        #region 播放视频滑块拉动
        private void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.VM.videoSilder_ValueChanged(sender, e);
        }
        private void videoSilder_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.VM.videoSilder_DragStarted(sender, e);
        }
        private void videoSilder_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.VM.videoSilder_DragCompleted(sender, e);
        }
        private void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.VM.videoSilder_MouseLeftButtonUp(sender, e);
        }
        #endregion

        /// <summary>
        /// 图片缩放
        /// </summary>
        private void Imgbg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContentControl image = sender as ContentControl;
            if (image == null)
            {
                return;
            }
            // Capturing the mouse keeps move and button-up events coming to this control even when
            // the cursor leaves it mid-drag.
            image.CaptureMouse();
            mouseDown = true;
            // Anchor for the image drag, stored in the control's own coordinates.
            this.mouseXY = e.GetPosition(image);
        }
        private void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContentControl image = sender as ContentControl;
            if (image == null)
            {
                return;
            }
            image.ReleaseMouseCapture();
            mouseDown = false;
        }

        private void Imgbg_MouseMove(object sender, MouseEventArgs e)
        {
            ContentControl image = sender as ContentControl;
            if (image == null)
            {
                return;
            }
            if (mouseDown)
            {
                // UIHelper.Domousemove receives the previous anchor and hands the new one back
                // through out, so each move is measured from the last one.
                UIHelper.Domousemove(image, this.mouseXY, this.Imgbg, e, out this.mouseXY);
            }
        }
        private System.Windows.Point mouseXY;
        /// <summary>
        /// 放大缩小事件
        /// </summary>
        private void Imgbg_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ContentControl image = sender as ContentControl;
            if (image == null)
            {
                return;
            }
            //图片操作
            Point position = e.GetPosition(image);
            // The zoom transform is the "Imageview" resource found from Imgbg; the wheel and both
            // zoom buttons change this same TransformGroup.
            TransformGroup transformGroup = this.Imgbg.FindResource("Imageview") as TransformGroup;
            // Example: one wheel notch with Delta 120 gives a zoom of 0.12, and scrolling the
            // other way with -120 gives -0.12.
            double zoom = e.Delta * 0.001;
            UIHelper.DowheelZoom(transformGroup, position, zoom);
        }
        private void ZoomIn_Click(object sender, MouseButtonEventArgs e)
        {
            // A fixed step of 0.125, about one wheel notch, centred on the click position in
            // cCtlImg.
            double zoom = 0.125;
            Point position = e.GetPosition(this.cCtlImg);
            TransformGroup transformGroup = this.Imgbg.FindResource("Imageview") as TransformGroup;
            UIHelper.DowheelZoom(transformGroup, position, zoom);
        }
        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            double zoom = -0.125;
            TransformGroup transformGroup = this.Imgbg.FindResource("Imageview") as TransformGroup;
            // Centred on mouseXY, the last image drag anchor, not the current cursor; that is
            // (0,0) if the image was never pressed.
            UIHelper.DowheelZoom(transformGroup, this.mouseXY, zoom);
        }

        // members carried over from VideoCapturePictureWindow.2.xaml.cs, a repeat of this class left out of the build
        private Point mousePos;

        /// <summary>
        /// Overload for S_GetSnapImgV3 data with no model list; which view model constructor runs
        /// depends on the argument types.
        /// </summary>
        public VideoCapturePictureWindow(MsgMoveModel m_detailModel, string m_sortArrStr, int m_code, S_GetSnapImgV3 m_dataModel)
        {
            InitializeComponent();

            VM = new VideoCapturePictureVM(this, m_detailModel, m_sortArrStr, m_code, m_dataModel);
        }
    }
}
