/*
 * This user control drives the face-capture alarm page. A device tree on the left is built only
 * from devices with face-capture ability. When a device node of type 3 is selected, its id and
 * display name go to the view model through two commands. Clicking an alarm item opens a modal
 * detail window. Scrolling the list to its bottom shows a "search more" button unless the view
 * model reports that no more data exists.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using CyveNo.Views.FaceCaptureViews.VM;
using CALVOTEC.Views.Controls;

namespace CyveNo.Views.FaceCaptureViews
{
    /// <summary>
    /// FaceCaptureAlarmCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceCaptureAlarmCtrl : UserControl
    {
      
        /// <summary>
        /// 显示虚拟机
        /// </summary>
        public FaceCaptureAlarmEventVM VM
        {
            // The getter returns null when DataContext holds another type, so it is only usable
            // after the constructor assigns it.
            get { return DataContext as FaceCaptureAlarmEventVM; }
            set { DataContext = value; }
        }

        /// <summary>
        /// 获取 AI智能 树控件的 ViewModel
        /// </summary>
        private AIDeviceListVM m_AIDeviceListVM
        {
            // This reads the tree's DataContext on each access, so it is null until the
            // constructor assigns the AIDeviceListVM.
            get { return MyDeviceTree.DataContext as AIDeviceListVM; }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public FaceCaptureAlarmCtrl()
        {
            InitializeComponent();
            VM = new FaceCaptureAlarmEventVM();
            // 左侧AI设备树: 树的VM按设备AI能力类型创建, 选中节点交给 MyDeviceTree_SelectedNodeChanged
            MyDeviceTree.DataContext = new AIDeviceListVM(CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_CAPTURE);
            // NewValue is cast with as, so a selection that is not a CameraItemVM arrives as null
            // and the handler ignores it.
            MyDeviceTree.SelectedItemChanged += (sender, e) => MyDeviceTree_SelectedNodeChanged(e.NewValue as CameraItemVM);
            // This call must come after the tree's DataContext is set, or m_AIDeviceListVM would
            // be null here.
            SetDeviceTreeNoDataViewBinding();
        }

        /// <summary>
        /// 设置左侧树为空提示
        /// </summary>
        private void SetDeviceTreeNoDataViewBinding()
        {
            // This text is shown in the tree when the account has no device with capture ability.
            m_AIDeviceListVM.NoDataTips = "您的账号下没有具备人脸抓拍能力的设备，暂无法体验人脸抓拍功能";
        }

        /// <summary>
        /// 弹出详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // The clicked border's DataContext is the alarm item, and ShowDialog blocks here until
            // the detail window closes.
            FaceCaptureDetailWindow detailWindow = new FaceCaptureDetailWindow((sender as Border).DataContext as FaceCaptureAlarmDetailModel);
            detailWindow.ShowDialog();
        }

        #region 事件
        /// <summary>
        /// 设备选择完成事件
        /// </summary>
        /// <param name="obj"></param>
        public void MyDeviceTree_SelectedNodeChanged(CameraItemVM obj)
        {
            // The argument is null when the selection is cleared or is not a CameraItemVM.
            if (obj == null)
            {
                return;
            }
            string devId = obj.id;
            string devName = obj.DisplayName;
            //选中设备
            if (obj.TreeNodeType == 3)
            {
                // Only nodes of type 3 count as devices, and other node types are ignored; the id
                // command runs before the name command.
                VM.SelectedNodeChangedCmd.Execute(devId);
                VM.SelectedNodeChangedSetDeviceNameCmd.Execute(devName);
            }
        }

        /// <summary>
        /// 滚动条事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstFileManager_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double offset = e.VerticalOffset;
            double height = e.ViewportHeight;
            double Extentheight = e.ExtentHeight;

            // At the top (offset 0) nothing changes, so the button keeps whatever visibility it
            // last had.
            if (offset != 0)
            {
                // The bottom counts as reached when within one pixel of the extent, so fractional
                // layout values still show the button.
                if (Extentheight - (offset + height) < 1)
                {
                    // Example: with an extent of 1000, a viewport of 400 and an offset of 599.5,
                    // 0.5 remains, so this is the bottom; when NoMoreData is true, the button is
                    // left as it was.
                    if (!VM.NoMoreData)
                    {
                        searchMoreBtn.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    // Anywhere above the bottom, the button is hidden.
                    searchMoreBtn.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        #endregion

    }
}
