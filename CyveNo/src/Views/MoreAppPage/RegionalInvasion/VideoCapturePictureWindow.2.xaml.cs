/*
 * Code-behind for a snapshot detail window that builds a VideoCapturePictureVM from the message,
 * sort string, result code and snapshot response, and handles the purely visual interactions
 * itself. Dragging the title label moves the window, the copy button puts the shown device code on
 * the clipboard, and two buttons swap between the detailed and simple info panels. Mouse drags on
 * the image pan grdMap inside grdRelative. The down, move, up and leave handlers share isMouseDown
 * and startPoint as the drag state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;

using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;

using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage.RegionalInvasion.Vm;
using IModelDataHandle.ResponseModel;

namespace CyveNo.Views.MoreAppPage.RegionalInvasion
{
    /// <summary>
    /// VideoCapturePictureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoCapturePictureWindow : Window
    {
        private bool isMouseDown;
        private Point mousePos;
        private Thickness _mouseDownMargin;

        public VideoCapturePictureVM VM
        {
            get
            {
                return DataContext as VideoCapturePictureVM;
            }

            set
            {
                DataContext = value;
            }
        }

        public VideoCapturePictureWindow(MsgMoveModel m_detailModel, string m_sortArrStr, int m_code, S_GetSnapImgV3 m_dataModel)
        {
            InitializeComponent();

            VM = new VideoCapturePictureVM(this, m_detailModel, m_sortArrStr, m_code, m_dataModel);
        }

        #region 关闭、复制设备
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The window reports a false result to whoever opened it before it closes.
            DialogResult = false;
            Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove only works while the left button is held, which is why the button state
                // is checked first.
                DragMove();
            }
        }
        /// <summary>
        /// 复制设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            string m_deviceInfo = "";
            // Inserting at index 0 of an empty string yields just the device code text shown in
            // tbDeviceCode.
            m_deviceInfo = m_deviceInfo.Insert(0, this.tbDeviceCode.Text);

            try
            {
                // Clipboard access can throw. On success the button switches to a copied state and
                // is disabled. On failure the error is logged, a retry prompt is shown and the
                // button is restored.
                Clipboard.SetDataObject(m_deviceInfo);
                this.btnCopy.Content = "已复制";
                this.btnCopy.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("clipboardError:" + ex.ToString(), LogType.Info, "", "");
                CyveNo.ViewModels.MessageBox_Ext.Show("复制设备信息失败，请重试");
                this.btnCopy.Content = "复制";
                this.btnCopy.IsEnabled = true;
            }
        }
        #endregion

        #region 展开、隐藏详细信息
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            this.deTailMsg.Visibility = Visibility.Visible;
            this.simpleMsg.Visibility = Visibility.Collapsed;
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            this.deTailMsg.Visibility = Visibility.Collapsed;
            this.simpleMsg.Visibility = Visibility.Visible;
        }


        #endregion

        #region 鼠标移动


        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.isMouseDown = true;
            // The drag anchor is taken in grdRelative coordinates, the same space Button_MouseMove
            // measures in.
            startPoint = e.GetPosition(this.grdRelative);
        }

        /// <summary>
        /// Last mouse position used for panning. Each axis is advanced separately in
        /// Button_MouseMove, only when that axis actually moves.
        /// </summary>
        Point startPoint;

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.isMouseDown)
                return;

            Point p = e.GetPosition(this.grdRelative);  //当前鼠标位置

            // These are the top-left and bottom-right corners of the possibly scaled image grid,
            // given in grdRelative's coordinates. They show whether any image edge still lies
            // outside the visible frame.
            Point formerPoint = this.grdMap.TranslatePoint(new Point(0, 0), this.grdRelative);

            Point whiPoint = this.grdMap.TranslatePoint(new Point(this.grdMap.ActualWidth, this.grdMap.ActualHeight), this.grdRelative);

            var moveByX = p.X - startPoint.X;
            var moveByY = p.Y - startPoint.Y;
            // Expects grdMap's RenderTransform to be a TransformGroup whose second child is the
            // TranslateTransform. The view model's ZoomIn and ZoomOut rely on the same layout.
            var translateTransform = (((this.grdMap.RenderTransform as TransformGroup).Children[1]) as TranslateTransform);

            // Vertical pan is allowed only while the image can move that way without exposing
            // empty space. Upward drags need the bottom edge below the frame's bottom, and
            // downward drags need the top edge above the frame's top. Example: frame height 400,
            // image bottom at 520, dragging up 30 moves it to 490. When blocked, the anchor stays
            // put, so the offset keeps growing from the old point.
            if (moveByY < 0 && whiPoint.Y > this.grdRelative.ActualHeight || moveByY > 0 && formerPoint.Y < 0)
            {
                translateTransform.Y += p.Y - startPoint.Y;
                startPoint.Y = p.Y;
            }

            // The same rule applies on the horizontal axis, measured against grdRelative's width.
            if (moveByX < 0 && whiPoint.X > this.grdRelative.ActualWidth || moveByX > 0 && formerPoint.X < 0)
            {
                translateTransform.X += p.X - startPoint.X;
                startPoint.X = p.X;
            }
        }

        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends panning. Later moves return early until the next mouse
            // down.
            this.isMouseDown = false;
        }

        private void grdMap_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the image also ends the drag, so a release outside it does not leave panning
            // switched on.
            this.isMouseDown = false;
        }

        private void img_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        #endregion
    }
}
