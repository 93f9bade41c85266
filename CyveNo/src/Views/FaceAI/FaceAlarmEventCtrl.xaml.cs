/*
 * Code-behind for the face alarm event page, which lists alarm records beside a tree of AI-capable
 * devices. Selecting a device node sends its id to the view model's selection command, and any
 * other node sends an empty id. Page-size buttons set the view model's page size and refresh the
 * open node. Clicking a record opens a modal detail window keyed by its message id and record id.
 */
using AddinViews;
using IModelDataHandle.NetData;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// FaceAlarmEventCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceAlarmEventCtrl : UserControl
    {
        /// <summary>
        /// Typed view of DataContext; it returns null if the context is replaced by anything else,
        /// so every handler relies on the constructor's assignment still being in place.
        /// </summary>
        public VM.FaceAlarmEventVM VM {
            get {
                return DataContext as VM.FaceAlarmEventVM;
            }
            private set {
                DataContext = value;
            }
        }

        /// <summary>
        /// Reads the tree's own DataContext, so it is only non-null after the constructor assigns
        /// the device list view model.
        /// </summary>
        private AIDeviceListVM m_AIDeviceListVM {
            get {
                return MyDeviceTree.DataContext as AIDeviceListVM;
            }
        }

        public FaceAlarmEventCtrl()
        {
            InitializeComponent();
            VM = new FaceAlarmEventVM();
            // 左侧AI设备树: 树的VM按设备AI能力类型创建, 选中节点交给 AIDeviceListView_SelectedNodeChanged
            MyDeviceTree.DataContext = new AIDeviceListVM(CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_AI);
            MyDeviceTree.SelectedItemChanged += (sender, e) => AIDeviceListView_SelectedNodeChanged(e.NewValue as CameraItemVM);
            // Must run after the tree's DataContext is set, because it writes through
            // m_AIDeviceListVM.
            this.SetDeviceTreeNoDataViewBinding();
        }

        private void SetDeviceTreeNoDataViewBinding() {
            this.m_AIDeviceListVM.NoDataTips = "您的账号下没有具备人脸布控能力的设备，暂无法体验人脸布控功能";
        }

        //上下页
        private void InitPageSizes() {
            this.CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }

        private void CountEveryPage_Popup_Closed(object sender, EventArgs e) {
            this.CountEveryPageBtn.IsChecked = false;
        }
        /// <summary>
        /// Each page-size handler unchecks the popup toggle, relabels it, stores the size and
        /// reloads with a null argument; the five handlers differ only in the number (10, 20, 30,
        /// 50, 100).
        /// </summary>
        private void Select10PageSize(object obj, RoutedEventArgs e) {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页10条";
            VM.PageSize = 10;
            VM.RefreshOpenNode(null);
        }
        private void Select20PageSize(object obj, RoutedEventArgs e) {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页20条";
            VM.PageSize = 20;
            VM.RefreshOpenNode(null);
        }
        private void Select30PageSize(object obj, RoutedEventArgs e) {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页30条";
            VM.PageSize = 30;
            VM.RefreshOpenNode(null);
        }
        private void Select50PageSize(object obj, RoutedEventArgs e) {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页50条";
            VM.PageSize = 50;
            VM.RefreshOpenNode(null);
        }
        private void Select100PageSize(object obj, RoutedEventArgs e) {
            this.CountEveryPageBtn.IsChecked = false;
            this.CountEveryPageBtn.Content = "每页100条";
            VM.PageSize = 100;
            VM.RefreshOpenNode(null);
        }

        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // data is null if the template's context is not an alarm record; the null-conditional
            // operators then pass null ids to the window instead of throwing.
            var data = (sender as Border).DataContext as FaceAlarmDetailModel;

            FaceAIarmDetailWindow window= new FaceAIarmDetailWindow(data?.msgId, data?.id);
            window.ShowDialog();
        }

        private void AIDeviceListView_SelectedNodeChanged(CameraItemVM obj) {
            if(obj == null) {
                return;
            }
            string deviceId = obj.id;
            // Only device-level nodes filter by id; a group node, for example, sends string.Empty.
            if (obj.TreeNodeType == AITreeHierarchy.DEVICE) {
                VM.SelectedNodeChangedCmd.Execute(deviceId);
            } else {
                VM.SelectedNodeChangedCmd.Execute(string.Empty);
            }
        }
    }
}
