/*
 * A single instance of this view model feeds the shared-device tree. Its constructor registers
 * listeners on SquaredAction and EventMgr. A region-group event rebuilds the tree with one root
 * region node. When that region has children, a device node is queued for each of its devices
 * under the matching tree node. Other events highlight and expand a device node, set or clear a
 * node's playing mark for the current page, or remove every listener when the window closes. The
 * share-manager command opens a dialog over ShareDeviceMgr's device list, or shows a message when
 * that list is empty.
 */
using System;
using DrareTra.Actions;
using System.Linq;
using System.Windows;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.Views.ShareTreeView;
using CyveNo.Views.ShareTreeView.Vms;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// ShareDeviceListVM
    /// </summary>
    public class ShareDeviceListVM : ShareListVMAbstract
    {
        #region 私有成员
        /// <summary>
        /// Created lazily by GetInstance and cleared again by DisposeInstance.
        /// </summary>
        private static ShareDeviceListVM instance = null;
        private static readonly object padlock = new object();
        #endregion

        #region 公共属性
        public CommandBase ShareManagerBtnClickCmd { get; set; }
        #endregion
        /// <summary>
        /// The region node whose children are being refilled; it is set in CallBackDeviceList, and
        /// each queued device-adding step appends to it.
        /// </summary>
        private CameraItemVM m_currentItem;

        #region 构造函数
        /// <summary>
        /// GetInstance
        /// </summary>
        /// <returns></returns>
        public static ShareDeviceListVM GetInstance()
        {
            // Checking and creating inside the lock keeps threads that call GetInstance at the
            // same moment from building two instances.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new ShareDeviceListVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// DisposeInstance
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            instance.Dispose();
            // After disposal the next GetInstance builds a fresh object, and that object registers
            // its listeners again through Init.
            instance = null;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ShareDeviceListVM()
        {
            // Init runs in the constructor, so each new instance subscribes to its events right
            // away; in this class the matching RemoveListener is reached only through the
            // window-closing event.
            Init();
        }
        #endregion

        #region Init
        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            AddListener();
            ShareManagerBtnClickCmd = new CommandBase((object a) => { ShareManagerBtnExcute(a); });
        }

        /// <summary>
        /// RefreshTreeView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // The cached shared-device list is cleared before it is requested again.
            ShareDeviceMgr.ClearDeviceList();
            ShareDeviceMgr.GetDeviceList();
        }
        #endregion

        #region 事件监听
        /// <summary>
        ///AddListener
        /// </summary>
        public void AddListener()
        {
            SquaredAction.NotifyLeftListToExpandTreeHandler += this.NotifyLeftListToExpandTree;
            EventMgr.AddListener(EventId.NotifyGetAllReginWithGroupListForShare, CallBackShowAllReginWithGroupData);//全部区域监听
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
        }
        /// <summary>
        /// RemoveListener
        /// </summary>
        private void RemoveListener()
        {
            // Each registration made in AddListener is undone here with the same handler, so none
            // of them keeps this object reachable.
            SquaredAction.NotifyLeftListToExpandTreeHandler -= this.NotifyLeftListToExpandTree;
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListForShare, CallBackShowAllReginWithGroupData);//区域全部
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
        }
        /// <summary>
        /// 选中指定项，滚动到设备树对应位置，并展开子节点
        /// </summary>
        /// <param name="deviceCode"></param>
        private void NotifyLeftListToExpandTree(string deviceCode)
        {
            // The result is used without a null check, so deviceCode must be present in
            // CameraItemCollection.
            CameraItemVM item = ShareListVMAbstract.SearchDeviceTree(CameraItemCollection, deviceCode);
            item.IsHighlight = true;//设置高亮
            item.IsSelected = true;
            // Every registered scroll callback gets the highlighted item; nothing happens when
            // none are registered.
            ScrollToItemActions?.ForEach(a => a(item));

            ExpandTree(deviceCode, "1");//展开所在层级树列表
        }
        /// <summary>
        /// 返回区域下 设备列表数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            // pArgs must be an OrganizationDeviceItem, because organizationItem is dereferenced
            // below without a null check.
            OrganizationDeviceItem organizationItem = pArgs as OrganizationDeviceItem;
            CameraItemVM item;

            // The node's old children are cleared before the per-device steps are queued; each of
            // those steps later appends to m_currentItem, which must be non-null by then.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空设备分享列表子节点", () =>
            {
                m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationItem);
                if (m_currentItem != null)
                {
                    m_currentItem.Children.Clear();

                }
            });

            if (organizationItem.deviceModelList != null && organizationItem.deviceModelList.Count > 0)
            {
                foreach (var device in organizationItem.deviceModelList)
                {
                    // Each device gets its own dispatcher step at ContextIdle, a priority below
                    // input and rendering, so a large region fills in gradually instead of
                    // blocking the UI.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载设备分享列表", () =>
                    {
                        // Whether a new node shows as playing depends on the page open at that
                        // moment; see SetIsPlaying.
                        bool isPlaying = SetIsPlaying(device);
                        item = TreeDataManager.Instance().CreatDeviceNode(device, isPlaying, false);
                        item.treeType = "3";
                        item.ownedPrivilege = device.ownedPrivilege;
                        item.activateStatus = device.activateStatus ?? "";//区域子节点添加设备的激活/未激活状态，20190725
                        item.HasChildren = false;
                        m_currentItem.Children.Add(item);
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }
        /// <summary>
        /// SetIsPlaying
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool SetIsPlaying(DeviceItem item)
        {
            bool isPlaying = false;
            // Only these three page names are recognised; any other page, or a null MyBase, leaves
            // isPlaying false. Preview and share pages look the device up among the saved playing
            // devices, while playback compares it with the single playback device.
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = ((item.deviceCode == SaveDataPlayDevice.g_playBackDevice));
                    break;
                case "ShareViewCtrl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
            }

            return isPlaying;
        }

        /// <summary>
        /// 监听窗口关闭，取消所有监听，保证该对象销假
        /// </summary>
        /// <param name="pArgs">参数</param>
        private void WindowCloing(object pArgs)
        {
            // Closing the window detaches every listener, so this object stops reacting to events.
            UnloadExcute(true);
        }

        /// <summary>
        /// CallBackShowAllReginWithGroupData
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackShowAllReginWithGroupData(object pArgs)
        {
            // A null argument, or one that is not an OrganizationDeviceItem, still clears the tree
            // and leaves it empty.
            OrganizationDeviceItem model = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载设备分享列表数据", () =>
            {
                CameraItemCollection.Clear();
                if (model != null)
                {
                    CameraItemVM item = TreeDataManager.Instance().CreatRegionNode(model, false, TreeViewArea.MainWindowLeft);
                    CameraItemCollection.Add(item);
                    if (model.hasChildren)
                    {
                        // Device nodes are loaded only for a region flagged hasChildren; otherwise
                        // the root node stays without children.
                        CallBackDeviceList(model);
                    }
                }
            });
        }

        /// <summary>
        /// CallBackDevicePlayingStatus
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDevicePlayingStatus(object obj)
        {
            // The argument is a string array of at least two entries. [0] is "0" to mark the node
            // playing, and any other value clears the mark; [1] is the device code; an optional
            // [2] names the page the event is meant for. For example, {"0","D1","PreViewCtl"}
            // marks D1 as playing only while PreViewCtl is the current page.
            string[] values = obj as string[];
            bool isAdd = values[0] == "0";
            string deviceCode = values[1];
            if (string.IsNullOrWhiteSpace(deviceCode))
            {
                return;
            }
            string page = MyBase?.CurrentPage;
            if (values.Count() > 2)
            {
                page = values[2];
            }
            // Without a third entry, page already equals the current page, so the event always
            // applies.
            if (page != MyBase?.CurrentPage)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("分享列表-设置设备列表节点播放状态", () =>
            {
                var item = SearchDeviceTree(CameraItemCollection, deviceCode);
                // Nodes without a display name keep their playing state unchanged.
                if (!string.IsNullOrEmpty(item.DisplayName))
                {
                    item.IsPlaying = isAdd;
                }
            });
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="obj"></param>
        private void UnloadExcute(object obj)
        {
            RemoveListener();
        }
        #endregion
        private void ShareManagerBtnExcute(object obj)
        {
            // The dialog opens only when the manager has at least one shared device; otherwise a
            // message asks the user to refresh the share list first.
            var list = ShareDeviceMgr.GetDeviceModelList();
            if (list != null && list.Count > 0)
            {
                ShareManageWindow window = new ShareManageWindow(list);
                window.ShowDialog();
            }
            else
            {
                MessageBox_Ext.Show("暂无分享设备，请刷新分享列表后再重新查看");
            }
        }
    }
}
