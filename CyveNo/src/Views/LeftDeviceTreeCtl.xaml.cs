/*
 * Hosts the left-hand device panel. It checks device-name searches and forwards them, keeps the
 * playback date picker bound to the camera selected in the device tree or the group tab, and hides
 * or restores the camera pan control as the main workspace tab changes. Subscriptions are made on
 * Loaded and undone on Unloaded, so the global event listeners and view-model handlers exist only
 * while the control is in the visual tree. On a workspace tab change with a recorded playback
 * device, it announces that device as playing to both lists.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Event;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.SaveData;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views
{
    /// <summary>
    /// LeftDeviceTreeCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftDeviceTreeCtl : UserControl
    {
        public LeftDeviceTreeCtl()
        {
            InitializeComponent();
            // Listeners are attached in Loaded rather than in the constructor, so every
            // load/unload pair adds and removes them symmetrically.
            Loaded += LeftDeviceTreeCtl_Loaded;
            Unloaded += LeftDeviceTreeCtl_Unloaded;
            txtDeviceName.TextChanged += TxtDeviceNameTextChanged;
        }

        /// <summary>
        /// Clearing the box hides the no-results view and raises HideTreeViewReginWithGroup with
        /// false. Non-empty text does nothing here; searching only happens through Button_Click.
        /// </summary>
        private void TxtDeviceNameTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtDeviceName.Text))
            {
                DevicesTreeVM.GetInstance().NoSearchDataViewVisiable = Visibility.Collapsed;
                EventMgr.TriggerEvent(EventId.HideTreeViewReginWithGroup, false);
            }
        }

        private void LeftDeviceTreeCtl_Loaded(object sender, RoutedEventArgs e)
        {
            AddListener();
        }

        private void LeftDeviceTreeCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveListener();
        }

        private void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyCloudPageClick, HandleCloudPageClick);
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            brPlaybackLayout.IsVisibleChanged += GrPlaybackDatePickerLayout_IsVisibleChanged;
            CloudDeviceGroup.VM.PropertyChanged += VM_PropertyChanged;
            CloudDeviceTree.VM.PropertyChanged += VM_PropertyChanged;
            (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase.PropertyChanged += Mybase_PropertyChanged;
        }
        /// <summary>
        /// Records whether the camera pan was shown when the preview tab was left, so it can be
        /// restored on return. It stays null until the first such departure, and while it is null,
        /// returning leaves the pan as it is.
        /// </summary>
        private bool? isShowCameraPan;
        private void Mybase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                var senderBase = sender as CommonBase;
                // When a different CommonBase raised the change, its tab is copied onto the main
                // window's CommonBase and this event goes no further.
                if(senderBase != null && senderBase.SelectedTab != commonBase.SelectedTab)
                {
                    commonBase.SelectedTab = senderBase.SelectedTab;
                    return;
                }
                if(commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.ElectronicMapWorkSpace)
                {
                    LeftPanelTabControl.SelectedIndex = 0;
                }
                // The pan state is saved only when the previous tab was preview, so moving between
                // two non-preview tabs does not overwrite the saved value with the pan's hidden
                // state.
                if(commonBase.SelectedTab != (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                {
                    if (commonBase.OldSelectedTab == (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                    {
                        isShowCameraPan = cameraPanCtrl.IsShow;
                    }
                    cameraPanCtrl.IsShow = false;
                }
                else if (isShowCameraPan.HasValue)
                {
                    cameraPanCtrl.IsShow = isShowCameraPan.Value;
                }

                var value = SaveDataPlayDevice.g_playBackDevice;
                if (!string.IsNullOrEmpty(value))
                {
                    // Both lists receive the same two-element array: the literal "1" followed by
                    // the stored playback device value.
                    var playingArgs = new string[] { "1", value };

                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, playingArgs);
                    EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, playingArgs);
                }
            }
        }

        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyCloudPageClick, HandleCloudPageClick);
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);

            brPlaybackLayout.IsVisibleChanged -= GrPlaybackDatePickerLayout_IsVisibleChanged;
            CloudDeviceGroup.VM.PropertyChanged -= VM_PropertyChanged;
            CloudDeviceTree.VM.PropertyChanged -= VM_PropertyChanged;

            // Guarded, so unloading skips this unsubscribe when the main window's DataContext is
            // not a MainWindowVM.
            var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            if(commonBase != null)
            {
                commonBase.PropertyChanged -= Mybase_PropertyChanged;
            }
        }

        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectItem")
            {
                // Whichever view model changed, the picker gets the selection of the tab now
                // shown: index 0 takes the device tree's item, and any other index takes the
                // group's item.
                HandleCloudPageClick(LeftPanelTabControl.SelectedIndex == 0 ? CloudDeviceTree.VM.SelectItem : CloudDeviceGroup.VM.SelectItem);
            }
        }

        private void GrPlaybackDatePickerLayout_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Re-reads the selection from the active tab's DataContext whenever the playback
            // layout shows or hides. This can set the picker's VM to null when nothing is
            // selected.
            leftPalybackDatePickerCtrl.VM = GetCurrentSelectItem();
        }

        private void HandleCloudPageClick(object obj)
        {
            var selectItem = obj as CameraItemVM;
            // Null or non-camera selections are ignored, so the picker keeps its previous camera.
            if (selectItem == null)
            {
                return;
            }
            leftPalybackDatePickerCtrl.VM = selectItem;
        }
        
        private CameraItemVM GetCurrentSelectItem()
        {
            return (((LeftPanelTabControl?.SelectedItem as TabItem)?.Content as FrameworkElement)?.DataContext as ListVMAbstract)?.SelectItem;
        }

        private void HandleNotifyLockPreViewControl(object obj)
        {
            bool isUnlock = Convert.ToBoolean(obj);
            // Runs on the UI thread because it touches a control. Any value Convert.ToBoolean
            // accepts is taken, such as true or a nonzero number; false disables the tab control.
            Dispatcher.Invoke(() =>
            {
                LeftPanelTabControl.IsEnabled = isUnlock;
                return;
            });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if ("" != txtDeviceName.Text.Trim())
            {
                // Matches any character that is not a CJK ideograph in U+4E00–U+9FA5, an ASCII
                // letter or a digit. One match, such as the inner space in "cam 1", rejects the
                // whole keyword.
                var pattren = "[^\u4e00-\u9fa5A-Za-z0-9]";
                if (Regex.IsMatch(txtDeviceName.Text.Trim(), pattren))
                {
                    MessageBox_Ext.Show("搜索关键字仅能为中英文、数字或其组合","提示");
                    return;
                }
                else if (txtDeviceName.Text.Trim().Length > 15)
                {
                    MessageBox_Ext.Show("搜索关键字不超过15个字符", "提示");
                    return;
                }
                //搜索中
                SquaredAction.NotifyLeftListToExpandTreeBySearchName(txtDeviceName.Text.Trim());
            }
        }



        /// <summary>
        /// Runs the search without the character and length checks that Button_Click applies.
        /// </summary>
        private void SearchDeviceName_Excute(object sender)
        {
            SquaredAction.NotifyLeftListToExpandTreeBySearchName(txtDeviceName.Text.Trim());
        }
    }
}
