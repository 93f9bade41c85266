/*
 * Hosts a title text and a popup, and creates its own DateTimePickerVm as the DataContext. The
 * Title dependency property pushes each new value straight into the tTitle text block. A left
 * click on the grid opens endTime_Popup. Leaving the popup always closes it, while leaving the
 * grid closes it depending on where the pointer exits relative to grEndTime.
 */
using System;


using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// DateTimePickerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DateTimePickerCtrl : UserControl
    {

        /// <summary>
        /// The change callback copies each new value into tTitle rather than relying on a binding.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(@"Title",
                                        typeof(string),
                                        typeof(DateTimePickerCtrl),
                                        new PropertyMetadata(DevicePropertyChangedCallback));
        [Description(@"获取或设置设备名称")]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void DevicePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value is shown as an empty string; any other value is shown through its
            // ToString.
            if (d != null && d is DateTimePickerCtrl)
                (d as DateTimePickerCtrl).tTitle.Text = e.NewValue?.ToString() ?? "";
        }
        /// <summary>
        /// ViewModel
        /// </summary>
        public DateTimePickerVm Vm
        {
            // Backed by DataContext, so it reads null whenever DataContext holds something other
            // than a DateTimePickerVm.
            get => DataContext as DateTimePickerVm;
            set => DataContext = value;
        }
        public DateTimePickerCtrl()
        {
            InitializeComponent();
            Vm = new DateTimePickerVm();
        }
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing first makes every click re-open the popup, even when it is already open,
            // instead of leaving it untouched.
            endTime_Popup.IsOpen = false;
            endTime_Popup.IsOpen = true;
        }

        private void endTime_Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            endTime_Popup.IsOpen = false;
        }



        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // The position is relative to grEndTime: leaving left of 0 or right of x = 85 closes
            // the popup, and so does any exit with y above 0, e.g. (40, 5) closes while (40, -3)
            // keeps it open.
            Point position = e.GetPosition(grEndTime);
            Console.WriteLine(position.X.ToString() + "+" + position.Y.ToString());
            
            if (position.X < 0|| position.X > 85 )
            {
                endTime_Popup.IsOpen = false;
            }
            if (position.Y > 0)
            {
                endTime_Popup.IsOpen = false;
            }

        }

    }
}
