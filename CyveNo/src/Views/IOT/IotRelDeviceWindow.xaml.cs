/*
 * Code-behind for a dialog that shows and edits the devices linked to one IoT device. The view
 * model can be built empty, from an alarm detail view model or from a device detail view model,
 * and is stored as the window's DataContext. Clicks are forwarded to view-model commands. Row
 * controls pass their own DataContext, the bound item, as the command argument.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyveNo.Views.IOT.VM;
using CyveNo.ViewModels;

namespace CyveNo.Views.IOT
{
    /// <summary>
    /// IOT关联设备设置窗体
    /// </summary>
    public partial class IotRelDeviceWindow : Window
    {
        /// <summary>
        /// VM obj.
        /// </summary>
        public IoTRelDeviceWindowVM VM
        {
            // `as` yields null if DataContext holds any other type, so callers of VM must expect
            // null after an outside reassignment.
            get { return this.DataContext as IoTRelDeviceWindowVM; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public IotRelDeviceWindow()
        {
            InitializeComponent();

            this.VM = new IoTRelDeviceWindowVM();
        }

        /// <summary>
        /// 通过报警窗体显示
        /// </summary>
        /// <param name="origin"></param>
        public IotRelDeviceWindow(IoTAlarmDetailVM origin)
        {
            InitializeComponent();

            this.VM = new IoTRelDeviceWindowVM(origin);
        }

        /// <summary>
        /// 通过设备窗体结果
        /// </summary>
        /// <param name="origin"></param>
        public IotRelDeviceWindow(IoTDeviceDetailVM origin)
        {
            InitializeComponent();

            this.VM = new IoTRelDeviceWindowVM(origin);
        }

        // 窗体移动
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, hence the check.
                DragMove();
            }
        }

        // 关闭按钮
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 取消关联
        private void Button_Click( object sender, RoutedEventArgs e )
        {
            var result = MessageBox_Ext.Show( "确认要取消关联关系吗？" ,"提示" , "关闭" , "确认取消" );
            // Show returns a nullable bool; only an explicit true proceeds, while null or false
            // leave the link unchanged.
            if( result.HasValue && result.Value )
            {
                var control = sender as Button;
                // The button's DataContext is the item of its own row, so that item is what gets
                // unlinked.
                this.VM.UnSetRelCmd.Execute( control.DataContext );
            }
        }

        /// <summary>
        /// 打开添加关联设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_rel_Click(object sender, RoutedEventArgs e)
        {
            AddIoTRelDeviceWindow RelWin = new AddIoTRelDeviceWindow(this.VM.DeviceCode, this.VM.TreeType, "");
            // ShowDialog blocks until the add window closes, so the refresh below runs only
            // afterwards.
            RelWin.ShowDialog();
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("刷新关联摄像头窗口", () => this.VM.RefleshCmd.Execute(null) , 400);
        }

        // 点击视频切换
        private void btn_VideoSwitch_Click(object sender, RoutedEventArgs e)
        {
            var control = sender as CheckBox;
            // The checkbox's DataContext is the bound row item handed to the check command.
            this.VM.DoCheckCommand.Execute(control.DataContext);
        }
    }
}
