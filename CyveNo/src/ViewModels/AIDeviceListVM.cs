/*
 * Shows a device tree filtered by one AI ability type. Construction stores the type, shows the
 * no-data view, subscribes to event-bus events and asks AIDeviceMgr for the tree. Results come
 * back through EventMgr callbacks: region events rebuild the root nodes in CameraItemCollection,
 * and device-list events fill the children of the matching node on the UI dispatcher. AddListener
 * and RemoveListener must subscribe and unsubscribe the same handlers for the same ability type,
 * and the WindowCloing event removes them all. A refresh clears the manager's tree, requests it
 * again and sends an empty dictionary to the map page.
 */
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Models;
using CyveNo.Views;
using CyveNo.Views.CascadeTreeView.Vms;
using HandyControl.Controls;
using IModelDataHandle.NetData.CloudEyes;
using Stylet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// AI设备列表VM类
    /// </summary>
    public class AIDeviceListVM : ListVMAbstract
    {
        #region 字段属性

        /// <summary>
        /// Fixed per instance. It picks which region and device-list events are subscribed and
        /// which tree AIDeviceMgr fetches, and the value CEMARA_ABILITY_NACTIVE turns off region
        /// statistics.
        /// </summary>
        private readonly int m_aIAbilityType;   

        /// <summary>
        /// 缓存参数,查询区域列表
        /// </summary>
        private string _cacheQueryRegionKey => S_QueryRegionList._ID;
        /// <summary>
        /// 缓存参数,查询设备列表
        /// </summary>
        private string _cacheQueryDeviceKey => S_QueryDeviceList._ID;

        /// <summary>
        /// 暂无数据View是否显示
        /// </summary>
        private Visibility _noDataViewVisiable;
        /// <summary>
        /// Visible from Init until a region callback receives a non-empty dictionary, and collapsed
        /// at the start of every refresh. The setter raises a change notification even when the
        /// value is unchanged.
        /// </summary>
        public Visibility NoDataViewVisiable
        {
            get { return _noDataViewVisiable; }
            set { _noDataViewVisiable = value; OnPropertyChanged(() => NoDataViewVisiable); }
        }

        //提示内容
        private string _noDataTips = "暂未添加我的设备";

        public string NoDataTips
        {
            get { return _noDataTips; }
            set { _noDataTips = value; OnPropertyChanged(() => NoDataTips); }
        }

        /// <summary>
        /// 轮巡设置 按钮
        /// </summary>
        public CommandBase PatrolBtnClickCmd { get; set; }

        public CommandBase SearchMoreCmd { get; set; }
        #endregion 字段属性

        #region 构造初始化

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="aIAbilityType">设备AI能力类型</param>
        public AIDeviceListVM(int aIAbilityType)
        {


            // Must be assigned before Init, because Init passes it to GetDeviceTree and
            // AddListener switches on it; otherwise both would see 0.
            this.m_aIAbilityType = aIAbilityType;
            Init();

            this.PatrolBtnClickCmd = new CommandBase(PatrolBtnClick);
        }

       
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // The no-data view starts visible and is hidden only once a region callback finds
            // roots. Listeners are registered before the tree request so that any response event
            // raised by that request already has its handlers subscribed.
            NoDataViewVisiable = Visibility.Visible;
            AddListener();

            AIDeviceMgr.GetDeviceTree(m_aIAbilityType);
        }

        #endregion 构造初始化

        #region 界面事件

        /// <summary>
        /// 刷新设备树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            //暂无数据设置不可见
            NoDataViewVisiable = Visibility.Collapsed;
            // Clearing before fetching makes the new response rebuild the tree from scratch. If
            // the response is empty, the region callback makes the no-data view visible again.
            AIDeviceMgr.ClearDeviceTree(m_aIAbilityType);
            // After the request, the map page is sent an empty DeviceItem dictionary.
            AIDeviceMgr.GetDeviceTree(m_aIAbilityType);

            //清空地图缓存区域
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, new System.Collections.Generic.Dictionary<string, DeviceItem>());
        }

        /// <summary>
        /// 表示当前窗体 无操作 实际项目不存在这种情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // Node type 99 is treated as a refresh node and left alone, and type 3 as a device
            // node, which is not expanded. Any other type, such as a region or group node, is
            // logged and expanded.
            const int UI_NODE_REFRESH = 99;
            const int UI_NODE_DEVICE = 3;
            if (this.SelectItem.TreeNodeType == UI_NODE_REFRESH)
            {      // 刷新,不需要处理(处理了会存在双击刷新时区域消失，原因待查,可能二级节点情况下SelectItem未同步赋值问题)
                return;
            }
            if (this.SelectItem.TreeNodeType != UI_NODE_DEVICE)
            { // 二级设备可以暂时设备数过多,三级独立服务模式展开可能耗时，暂时屏蔽功能别名：原本点击三级设备组展开设备节点
                LogHelper.WriteLog(string.Format("请求展开节点：{0}", this.SelectItem.DisplayName));
                // Sets the node's bound expansion flag and also calls its expansion handler
                // directly with true.
                this.SelectItem.IsExpand = true;
                this.SelectItem.TreeViemItemExpanded(true);
            }
        }
        /// <summary>
        /// 轮巡按钮事件
        /// </summary>
        /// <param name="obj"></param>
        private void PatrolBtnClick(object obj)
        {
            // A patrol window cannot be opened while a patrol is running, so the user gets a
            // message and nothing else happens.
            if (LivePatrol.IsPlayPatroling)
            {
                MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                return;
            }

            PatrolModeWindow win = new PatrolModeWindow(true);

            // ShowDialog is modal, so this handler blocks until the patrol mode window closes.
            win.ShowDialog();


        }
        #endregion 界面事件

        #region 事件交互

        #region 添加监听、回调
        /// <summary>
        /// 添加监听
        /// </summary>
        private void AddListener()
        {

            // The three common subscriptions apply to every ability type. Capture and AI types
            // also get their own top-region and device-list events. Any other type has no per-type
            // events, so its roots arrive only through the all-region event.
            EventMgr.AddListener(EventId.WindowCloing,
                WindowCloing); //修改了监听
            //区域列表
            EventMgr.AddListener(EventId.NotifyGetAllReginWithGroupListForList,
                CallBackShowAllReginWithGroupData); //修改了监听
            //刷新树状图触发
            EventMgr.AddListener(EventId.NotifyMyDeviceListToRefresh,
                HandleMyDeviceListToRefresh); //修改了监听、回调

            //新增 人脸抓拍指定区域与及设备树
            switch (this.m_aIAbilityType)
            {
                case CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_CAPTURE:
                    {
                        EventMgr.AddListener(EventId.NotifyGetTopFaceCaptureReginWithGroupList,
                            this.CallBackTopReginWithGroupDataList); //修改了监听、回调
                        //设备列表响应
                        EventMgr.AddListener(EventId.NotifyGetFaceCaptureDeviceListForList,
                                CallBackDeviceList); //修改了监听
                    }
                    break;
                case CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_AI:
                    {
                        EventMgr.AddListener(EventId.NotifyGetTopFaceAIReginWithGroupList,
                           CallBackTopReginWithGroupDataList); //修改了监听、回调
                        //设备列表响应
                        EventMgr.AddListener(EventId.NotifyGetFaceAIDeviceListForList,
                                CallBackDeviceList); //修改了监听
                    }
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {

            // Mirrors AddListener handler for handler, using the same method groups. A handler
            // left out here would keep firing after the window closes.
            EventMgr.RemoveListener(EventId.WindowCloing,
                WindowCloing); //修改了监听
            //区域列表
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListForList,
                CallBackShowAllReginWithGroupData); //修改了监听
            //刷新树状图触发
            EventMgr.RemoveListener(EventId.NotifyMyDeviceListToRefresh,
                HandleMyDeviceListToRefresh); //修改了监听、回调

            switch (this.m_aIAbilityType)
            {
                case CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_CAPTURE:
                    {
                        EventMgr.RemoveListener(EventId.NotifyGetTopFaceCaptureReginWithGroupList,
                            this.CallBackTopReginWithGroupDataList); //修改了监听、回调
                        //设备列表响应
                        EventMgr.RemoveListener(EventId.NotifyGetFaceCaptureDeviceListForList,
                                CallBackDeviceList); //修改了监听
                    }
                    break;
                case CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_AI:
                    {
                        EventMgr.RemoveListener(EventId.NotifyGetTopFaceAIReginWithGroupList,
                           CallBackTopReginWithGroupDataList); //修改了监听、回调
                        //设备列表响应
                        EventMgr.RemoveListener(EventId.NotifyGetFaceAIDeviceListForList,
                                CallBackDeviceList); //修改了监听
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 构建  //新增人脸/
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackTopReginWithGroupDataList(Object pArgs)
        {
            // A payload that is not this dictionary type becomes null and falls through to the
            // no-data branch. The whole rebuild runs in one synchronous Dispatcher.Invoke on the
            // UI thread.
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;

            Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemCollection.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    NoDataViewVisiable = Visibility.Collapsed;
                    // Roots are built into a separate collection and assigned once, so two root
                    // organisations give two CameraItemVMs that replace the old list in one
                    // assignment.
                    ObservableCollection<CameraItemVM> tempCollection = new ObservableCollection<CameraItemVM>();
                    foreach (var kp in deviceTreeDict)
                    {//根组织
                        OrganizationDeviceItem organizationDeviceItem = kp.Value;
                        CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.MainWindowLeft);
                        cameraItemVM.aiAbilityType = organizationDeviceItem.aiAbilityType;
                        tempCollection.Add(cameraItemVM);

                    }
                    CameraItemCollection = tempCollection;
                    // Statistics are requested only after the new roots are assigned, so the call
                    // walks the fresh collection.
                    if (m_aIAbilityType != CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_NACTIVE)
                    {
                        TreeDataManager.Instance().getRegionWithStatisticList(this.CameraItemCollection, m_aIAbilityType);
                    }
                }
                else
                {
                    NoDataViewVisiable = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// 展开节点时设备列表
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(Object pArgs)
        {
            // Nodes marked as search nodes are ignored here.
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }

            CameraItemVM m_currentItem = null;
            // Finds the tree node matching the organisation and empties its children. The lambdas
            // below capture m_currentItem and read it when they run.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI设备树-获取当前层级节点，并清空子节点数据", () =>
            {
                // 获取当前组织设备项
                m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(this.CameraItemCollection, organizationDeviceItem);
                if (null != m_currentItem)
                {

                    m_currentItem.Children.Clear();
                }
            });
            

            if (organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
            {
                // Above 100 devices, each device becomes its own queued dispatcher operation at
                // ContextIdle priority, so 250 devices give 250 small UI jobs instead of one long
                // one. At exactly 100 or fewer, one dispatcher call builds them all through
                // BindDeviceDataList.
                if (organizationDeviceItem.deviceModelList.Count() > 100)
                {
                    foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("AI设备树-获取当前层级节点，并异步加载设备列表数据", () =>
                        {
                            var isPlayable = SetIsPlaying(item);
                            CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatDeviceNode(item, isPlayable, false);

                            // If no matching node was found, the device node is dropped.
                            m_currentItem?.Children.Add(cameraItemVM);
                        }, DispatcherPriority.ContextIdle);
                    }
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI设备树-获取当前层级节点，并同步加载设备列表数据", () =>
                    {
                        foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                        {
                            var isPlayable = SetIsPlaying(item);
                            CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatDeviceNode(item, isPlayable, false);
                            // BindDeviceDataList returns the collection, which is assigned back
                            // for each device, so CameraItemCollection can be reassigned up to 100
                            // times per call.
                            CameraItemCollection = DeviceTreeFunction.BindDeviceDataList(CameraItemCollection, cameraItemVM);
                        }
                    });
                }
            }
        }

        //根据当前窗口 设置播放标志位
        private bool SetIsPlaying(DeviceItem item)
        {
            bool isPlay = false;
            // A null MyBase, or any page other than the two named, matches no case and returns
            // false. Preview checks membership in the playing-device set, while playback compares
            // the code with the single playback device.
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlay = (SaveData.SaveDataPlayDevice.Contains(item.deviceCode));
                    break;
                case "PlayBackCtl":
                    isPlay = (item.deviceCode == SaveData.SaveDataPlayDevice.g_playBackDevice);
                    break;
            }
            return isPlay;
        }

        /// <summary>
        /// 关闭当前窗口回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void WindowCloing(object pArgs)
        {
            // Unsubscribes every handler, including this one. UnloadExcute ignores its argument.
            UnloadExcute(true);
        }

        /// <summary>
        /// 构建树状图
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackShowAllReginWithGroupData(Object pArgs)
        {
            // Unlike the top-region callback, only the clear runs on the dispatcher. Nodes are
            // built on the calling thread and added one at a time, each with its own dispatcher
            // call.
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;

            Application.Current.Dispatcher.Invoke(() =>
            {
                CameraItemCollection.Clear();
            });

            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                NoDataViewVisiable = Visibility.Collapsed;
                foreach (var kp in deviceTreeDict)
                {//根组织
                    OrganizationDeviceItem organizationDeviceItem = kp.Value;
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem, false, TreeViewArea.MainWindowLeft);
                    cItem.aiAbilityType = organizationDeviceItem.aiAbilityType;
                    
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Roots whose id is already present are skipped, so two dictionary entries
                        // with the same node id produce one root.
                        if (CameraItemCollection.Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CameraItemCollection.Add(cItem);
                        }

                    });

                    if (m_aIAbilityType != CommonDefinePar.DeviceAbilityType.CEMARA_ABILITY_NACTIVE)
                    {
                        // Runs once per root, so three roots give three statistics requests over
                        // the collection as it grows.
                        TreeDataManager.Instance().getRegionWithStatisticList(this.CameraItemCollection, m_aIAbilityType);
                    }

                    if (organizationDeviceItem.hasChildren)
                    {
                        // Only roots that report children trigger a further request for their
                        // sub-regions and groups.
                        TreeDataManager.Instance().SetReginWithGroupDataList(organizationDeviceItem);
                    }

                }
            }
            else
            {
                // An empty or missing payload leaves the tree cleared and shows the no-data view.
                NoDataViewVisiable = Visibility.Visible;
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="obj"></param>
        private void UnloadExcute(Object obj)
        {
            RemoveListener();
        }

        /// <summary>
        /// 刷新设备树
        /// </summary>
        /// <param name="obj"></param>
        private void HandleMyDeviceListToRefresh(Object obj)
        {
            // Reuses the button handler, which ignores its sender and event arguments, so passing
            // nulls is accepted.
            RefreshTreeView(null, null);
        }
        #endregion 添加监听、回调

        #endregion 事件交互
    }


}
