/*
 * Code-behind for the face control settings page, which pairs a tree of AI-capable devices with a
 * grid of control tasks. Only group nodes matter here: selecting one hands its id to the view
 * model's group command. Page-size buttons store the size and refresh the open node. The two row
 * buttons pass the task grid to view-model methods that check device online status or open face
 * configuration.
 */
using AddinViews;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// FaceSettingCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FaceSettingCtrl : UserControl
    {
        public VM.FaceSettingVM VM {
            get {
                return DataContext as VM.FaceSettingVM;
            }
            set {
                DataContext = value;
            }

        }

        private AIDeviceListVM m_AIDeviceListVM {
            get {
                return MyDeviceTree.DataContext as AIDeviceListVM;
            }
        }

        public FaceSettingCtrl() {
            InitializeComponent();
            // Subscribes to the popup's Closed event so the toggle button unchecks however the
            // popup closes; it touches no view model, so it can run before VM exists.
            InitPageSizes();
            VM = new FaceSettingVM();
            // 左侧AI设备树: 树的VM按设备AI能力类型创建, 选中节点交给 MyDeviceTree_SelectedNodeChanged
            MyDeviceTree.DataContext = new AIDeviceListVM(CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_AI);
            MyDeviceTree.SelectedItemChanged += (sender, e) => MyDeviceTree_SelectedNodeChanged(e.NewValue as CameraItemVM);
            // Runs last because it writes through m_AIDeviceListVM, which stays null until the
            // tree's DataContext is set on the line before.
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
        /// Page-size handlers reset the toggle, relabel it, set the size and reload through
        /// RefreshOpenNode(null); choosing 50, for instance, shows 每页50条 and sets PageSize to 50.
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

        #region 管理布控任务操作列
        /// <summary>
        /// 查看布控设备是否在线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onLineStatusBtn_Click(object sender, RoutedEventArgs e) {
            // Passes the grid control rather than the clicked row; which row is used is decided
            // inside the view model.
            VM.ViewOnLineStatusExcute(this.dgMessages);
        }
        /// <summary>
        /// 加入黑名单/查看操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void faceConfigBtn_Click(object sender, RoutedEventArgs e) {
            VM.ViewFaceConfigExcute(this.dgMessages);
        }
        #endregion

        private void MyDeviceTree_SelectedNodeChanged(CameraItemVM obj) {
            if (obj == null) {
                return;
            }
            // Device-level nodes and other node types fall through with no action, so selecting a
            // device leaves the current group filter as it was.
            if (AITreeHierarchy.GROUP == obj.TreeNodeType) {
                VM.NotifyFaceControlGroupIdMsgCmd.Execute(obj.id);
            }
        }
    }
}
