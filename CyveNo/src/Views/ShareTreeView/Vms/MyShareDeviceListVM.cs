using System.Linq;
using System.Windows;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.Views.ShareTreeView.Vms;
using CyveNo.Models;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// The "my share" device list: the devices this user shares with others. Like
    /// ShareDeviceListVM, but its tree is MyShareCameraItemCollection and its data is the
    /// myShare list of ShareDeviceMgr.
    /// </summary>
    public class MyShareDeviceListVM : ShareListVMAbstract
    {
        private static MyShareDeviceListVM instance = null;
        private static readonly object padlock = new object();

        private static readonly string MyShare = ShareDeviceMgr.ShareType.myShare.ToString();

        public static MyShareDeviceListVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new MyShareDeviceListVM();
                }
                return instance;
            }
        }

        public MyShareDeviceListVM()
        {
            Init();
        }

        /// <summary>
        /// The tree shows the my-share collection, so the base class's searches on
        /// CameraItemCollection see the same nodes. The list is asked for once the reply has a
        /// listener.
        /// </summary>
        public override void Init()
        {
            CameraItemCollection = MyShareCameraItemCollection;
            AddListener();
            ShareDeviceMgr.GetDeviceList(MyShare);
        }

        /// <summary>
        /// 刷新我的分享
        /// </summary>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            ShareDeviceMgr.ClearDeviceList(MyShare);
            ShareDeviceMgr.GetDeviceList(MyShare);
        }

        /// <summary>
        /// Called again each time the view is loaded; listeners are removed first so they are
        /// never registered twice.
        /// </summary>
        public void AddListener()
        {
            RemoveListener();
            EventMgr.AddListener(EventId.NotifyGetAllReginWithGroupListForMyShare, CallBackShowAllReginWithGroupData);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
        }

        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListForMyShare, CallBackShowAllReginWithGroupData);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
        }

        private void WindowCloing(object pArgs)
        {
            RemoveListener();
        }

        /// <summary>
        /// Rebuilds the tree: the "我的分享" root with one leaf per shared device.
        /// </summary>
        private void CallBackShowAllReginWithGroupData(object pArgs)
        {
            OrganizationDeviceItem model = pArgs as OrganizationDeviceItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载我的分享列表数据", () =>
            {
                MyShareCameraItemCollection.Clear();
                if (model == null)
                {
                    return;
                }
                CameraItemVM root = TreeDataManager.Instance().CreatRegionNode(model, false, TreeViewArea.MainWindowLeft);
                MyShareCameraItemCollection.Add(root);
                if (model.deviceModelList == null)
                {
                    return;
                }
                foreach (var device in model.deviceModelList)
                {
                    CameraItemVM item = TreeDataManager.Instance().CreatDeviceNode(device, SaveDataPlayDevice.Contains(device.deviceCode), false);
                    item.treeType = "3";
                    item.ownedPrivilege = device.ownedPrivilege;
                    item.activateStatus = device.activateStatus ?? "";
                    item.HasChildren = false;
                    root.Children.Add(item);
                }
            });
        }

        /// <summary>
        /// The payload is { flag, deviceCode, optional page }; flag "0" marks the device as
        /// playing. Events from another page than the current one are ignored.
        /// </summary>
        private void CallBackDevicePlayingStatus(object obj)
        {
            string[] values = obj as string[];
            if (values == null || values.Length < 2 || string.IsNullOrWhiteSpace(values[1]))
            {
                return;
            }
            bool isAdd = values[0] == "0";
            string deviceCode = values[1];
            string page = values.Count() > 2 ? values[2] : MyBase?.CurrentPage;
            if (page != MyBase?.CurrentPage)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分享-设置设备列表节点播放状态", () =>
            {
                var item = SearchDeviceTree(MyShareCameraItemCollection, deviceCode);
                if (!string.IsNullOrEmpty(item.DisplayName))
                {
                    item.IsPlaying = isAdd;
                }
            });
        }
    }
}
