/*
 * Builds and maintains a device tree of regions and devices for one AI ability type and exposes it
 * through CameraItemCollection for binding. The constructor stores the ability type, and Init
 * shows the no-data view, subscribes to EventMgr events and asks AIDeviceMgr for the tree. Replies
 * arrive through the registered callbacks. Region lists fill the root collection on the UI
 * dispatcher, and device lists fill the children of the matching region node. The ability type
 * decides which event ids are subscribed, and every listener is removed again when the
 * window-closing event fires.
 */
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Linq.Expressions;
using DrareTra.Event;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using DrareTra.Helpers;
using CyveNo.Models;
using CyveNo.Event;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.Views;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.ViewModels
{
    public class AIDeviceListVM : ListVMAbstract
    {
        /// <summary>
        /// Ability type chosen at construction; 1 and 2 select which extra events AddListener and
        /// RemoveListener use, and 0 skips the region statistics request in both region callbacks.
        /// </summary>
        private readonly int m_aIAbilityType;   //人脸抓拍、人脸比对
        private string _cacheQueryRegionKey => IModelDataHandle.NetData.CloudEyes.S_QueryRegionList._ID;
        private string _cacheQueryDeviceKey => IModelDataHandle.NetData.CloudEyes.S_QueryDeviceList._ID;

        /// <summary>
        /// Init starts this at Visible; the region callbacks collapse it when a reply has at least
        /// one region and set it Visible again when the reply is null or empty.
        /// </summary>
        public Visibility NoDataViewVisiable { get { return _noDataViewVisiable; }
            set { _noDataViewVisiable = value; this.OnPropertyChanged(() => NoDataViewVisiable); } }
        private Visibility _noDataViewVisiable;

        private string _noDataTips = "暂未添加我的设备";
        public string NoDataTips {
            get { return _noDataTips; }
            set { _noDataTips = value; this.OnPropertyChanged(() => NoDataTips); } }



        public CommandBase PatrolBtnClickCmd { get; set; }
        public CommandBase SearchMoreCmd { get; set; }

        public AIDeviceListVM(int aIAbilityType)
        {
            // Must be stored before Init, because AddListener and GetDeviceTree both read it.
            this.m_aIAbilityType = aIAbilityType;
            Init();
            this.PatrolBtnClickCmd = new CommandBase(this.PatrolBtnClick);
        }

        public override void Init()
        {
            this.NoDataViewVisiable = Visibility.Visible;
            this.AddListener();
            // Listeners are registered just above, before the request, so that a reply raised by
            // this request reaches the callbacks.
            AIDeviceMgr.GetDeviceTree(m_aIAbilityType);
        }


        /// <summary>
        /// 刷新树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The no-data view is hidden while reloading; a region callback shows it again if the
            // new reply is empty.
            this.NoDataViewVisiable = Visibility.Collapsed;
            // The tree is cleared before the new request so that the rebuilt data does not start
            // from the old data.
            AIDeviceMgr.ClearDeviceTree(m_aIAbilityType);
            AIDeviceMgr.GetDeviceTree(m_aIAbilityType);
            //通知地图页面设备数据更新
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, new Dictionary<string, DeviceItem>());
        }

        /// <summary>
        /// 刷新当前区域节点下的设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // Nodes of type 99 are left alone, and type 3 nodes are not expanded; every other
            // selected node is flagged as expanded and its expand handler is called directly.
            if (this.SelectItem.TreeNodeType == 99)
            {
                return;
            }

            if (this.SelectItem.TreeNodeType != 3)
            {
                LogHelper.WriteLog($"请求展开节点：{this.SelectItem.DisplayName}", DrareTra.Helpers.LogType.File);
                //请求展开当前选中的树节点
                this.SelectItem.IsExpand = true;
                this.SelectItem.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// 轮巡按钮 点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void PatrolBtnClick(object obj)
        {
            // Opening the mode window is refused while a patrol is playing; the user must stop it
            // first.
            if (LivePatrol.IsPlayPatroling)
            {
                MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                return;
            }

            PatrolModeWindow patrolModeWindow = new PatrolModeWindow();
            // ShowDialog is modal, so this command returns only after the window closes.
            patrolModeWindow.ShowDialog();
        }

        /// <summary>
        /// Each subscription here has a matching removal in RemoveListener with the same event id
        /// and method; adding one without the other leaves a handler registered after unload.
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.WindowCloing, this.WindowCloing);
            EventMgr.AddListener(EventId.NotifyGetAllReginWithGroupListForList, this.CallBackShowAllReginWithGroupData);
            EventMgr.AddListener(EventId.NotifyMyDeviceListToRefresh, HandleMyDeviceListToRefresh);
            // Type 1 subscribes to the FaceCapture events and type 2 to the FaceAI events; both
            // route into the same two callbacks, and any other type gets only the three shared
            // events above.
            switch (m_aIAbilityType)
            {
                case 1:
                    EventMgr.AddListener(EventId.NotifyGetTopFaceCaptureReginWithGroupList, this.CallBackTopReginWithGroupDataList);
                    EventMgr.AddListener(EventId.NotifyGetFaceCaptureDeviceListForList, this.CallBackDeviceList);
                    break;
                case 2:
                    EventMgr.AddListener(EventId.NotifyGetTopFaceAIReginWithGroupList, this.CallBackTopReginWithGroupDataList);
                    EventMgr.AddListener(EventId.NotifyGetFaceAIDeviceListForList, this.CallBackDeviceList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirror of AddListener; it switches on the same field, so the removed events match the
        /// ones that were added.
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.WindowCloing, this.WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListForList, this.CallBackShowAllReginWithGroupData);
            EventMgr.RemoveListener(EventId.NotifyMyDeviceListToRefresh, HandleMyDeviceListToRefresh);
            switch (m_aIAbilityType)
            {
                case 1:
                    EventMgr.RemoveListener(EventId.NotifyGetTopFaceCaptureReginWithGroupList, this.CallBackTopReginWithGroupDataList);
                    EventMgr.RemoveListener(EventId.NotifyGetFaceCaptureDeviceListForList, this.CallBackDeviceList);
                    break;
                case 2:
                    EventMgr.RemoveListener(EventId.NotifyGetTopFaceAIReginWithGroupList, this.CallBackTopReginWithGroupDataList);
                    EventMgr.RemoveListener(EventId.NotifyGetFaceAIDeviceListForList, this.CallBackDeviceList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces the root list with one region node per dictionary entry; all work, including
        /// node creation, runs inside a synchronous Invoke on the UI dispatcher.
        /// </summary>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            var deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Clearing happens before the null check, so a null or empty reply leaves an empty
                // tree with the no-data view shown.
                this.CameraItemCollection.Clear();

                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    this.NoDataViewVisiable = Visibility.Collapsed;
                    ObservableCollection<CameraItemVM> cameraItemCollection = new ObservableCollection<CameraItemVM>();
                    foreach (var item in deviceTreeDict)
                    {
                        var value = item.Value;
                        var cameraItem = TreeDataManager.Instance().CreatRegionNode(value, false, TreeViewArea.MainWindowLeft);
                        cameraItem.aiAbilityType = value.aiAbilityType;
                        cameraItemCollection.Add(cameraItem);
                    }

                    // The nodes are built in a local collection and then assigned in one step
                    // instead of being added to the bound list one at a time.
                    this.CameraItemCollection = cameraItemCollection;
                    if (this.m_aIAbilityType != 0)
                    {
                        //获取区域统计信息
                        TreeDataManager.Instance().getRegionWithStatisticList(this.CameraItemCollection, m_aIAbilityType);
                    }
                }
                else
                {
                    this.NoDataViewVisiable = Visibility.Visible;
                }
            }));
        }

        private void CallBackDeviceList(object pArgs)
        {
            // The argument is read as an OrganizationDeviceItem, and replies that belong to a
            // search node are ignored by this tree.
            var organizationDeviceItem = pArgs as OrganizationDeviceItem;

            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }


            CameraItemVM m_currentItem = null;
            // Finds the tree node that matches the reply and clears its children on the UI thread;
            // m_currentItem is captured for the loading code below.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI设备树-获取当前层级节点，并清空子节点数据", () =>
            {
                m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                if (m_currentItem != null)
                {
                    m_currentItem.Children.Clear();
                }
            });

            if (organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
            {
                // Above 100 devices, each node is queued as its own ContextIdle dispatcher
                // operation, so 250 devices give 250 low-priority steps between other UI work.
                // With 100 or fewer, all nodes are built in one UI call and merged through
                // BindDeviceDataList.
                if (organizationDeviceItem.deviceModelList.Count() > 100)
                {
                    foreach (var item in organizationDeviceItem.deviceModelList)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("AI设备树-获取当前层级节点，并异步加载设备列表数据", () =>
                        {
                            var playStatus = SetIsPlaying(item);
                            var cItem = TreeDataManager.Instance().CreatDeviceNode(item, playStatus, false);
                            // If no matching node was found, the device node is created but not
                            // attached.
                            m_currentItem?.Children.Add(cItem);
                        }, DispatcherPriority.ContextIdle);
                    }
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI设备树-获取当前层级节点，并同步加载设备列表数据", () =>
                    {
                        foreach (var item in organizationDeviceItem.deviceModelList)
                        {
                            var playStatus = SetIsPlaying(item);
                            var cItem = TreeDataManager.Instance().CreatDeviceNode(item, playStatus, false);
                            // BindDeviceDataList returns the collection, which is assigned back
                            // after each device.
                            CameraItemCollection = DeviceTreeFunction.BindDeviceDataList(CameraItemCollection, cItem);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// PreViewCtl counts a device as playing if SaveDataPlayDevice contains its code, and
        /// PlayBackCtl only if it is the single g_playBackDevice; any other page, or a null MyBase,
        /// gives false.
        /// </summary>
        private bool SetIsPlaying(DeviceItem item)
        {
            var isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = item.deviceCode == SaveDataPlayDevice.g_playBackDevice;
                    break;
            }
            return isPlaying;
        }

        private void WindowCloing(object pArgs)
        {
            // UnloadExcute does not read its argument; the call removes every listener, so this
            // view model gets no more tree events after the window closes.
            this.UnloadExcute(true);
        }

        /// <summary>
        /// Unlike CallBackTopReginWithGroupDataList, this adds regions one at a time and requests
        /// child group data for regions that have children.
        /// </summary>
        private void CallBackShowAllReginWithGroupData(object pArgs)
        {
            var deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;

            // Only the clear is dispatched; the node building below runs on the calling thread,
            // and each add is dispatched on its own.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.CameraItemCollection.Clear();
            }));

            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                this.NoDataViewVisiable = Visibility.Collapsed;
                foreach (var item in deviceTreeDict)
                {
                    var value = item.Value;
                    var cItem = TreeDataManager.Instance().CreatRegionNode(value, false, TreeViewArea.MainWindowLeft);
                    cItem.aiAbilityType = value.aiAbilityType;

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // A region whose id is already in the list is skipped, so two entries with
                        // the same id give one node.
                        if (CameraItemCollection.Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CameraItemCollection.Add(cItem);
                        }
                    }));

                    // Statistics are requested after each region is added, so n regions cause n
                    // requests over the growing collection.
                    if (this.m_aIAbilityType != 0)
                    {
                        //获取区域统计信息
                        TreeDataManager.Instance().getRegionWithStatisticList(this.CameraItemCollection, m_aIAbilityType);
                    }

                    if (value.hasChildren)
                    {
                        TreeDataManager.Instance().SetReginWithGroupDataList(value);
                    }
                }
            }
            else
            {
                this.NoDataViewVisiable = Visibility.Visible;
            }
        }

        private void UnloadExcute(object obj)
        {
            this.RemoveListener();
        }

        /// <summary>
        /// 刷新设备树
        /// </summary>
        /// <param name="obj"></param>
        private void HandleMyDeviceListToRefresh(object obj)
        {
            // RefreshTreeView does not read its sender or event arguments, so nulls are passed.
            RefreshTreeView(null, null);
        }
    }
}
