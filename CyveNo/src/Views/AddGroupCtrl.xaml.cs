/*
 * Creates a new device group from a typed name, then adds the devices picked in a follow-up
 * dialog. The add button checks the name and posts it to one of two endpoints, chosen by the
 * source window. The reply comes back through EventMgr listeners that are registered on load and
 * removed on unload. Each reply handler records the group in the matching in-memory list, passes
 * that list to listeners, queues this window's close, opens the device picker and posts only the
 * picked devices not already in the group. The handlers take the group name from a static field
 * set on each click, not from the reply.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models.DataModel.TreeView;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AddGroupCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class AddGroupCtrl : Window
    {
        /// <summary>
        /// Static, so all instances share it. It is set on every click, even when the name is then
        /// rejected, and is read later by whichever reply handler runs.
        /// </summary>
        private static string m_groupName = string.Empty;
        /// <summary>
        /// Chooses between the cloud-radio endpoints and picker and the default ones; the
        /// parameterless constructor leaves it at the enum's default value.
        /// </summary>
        private AddGroupModel.SourceWindows m_SourceWindows;
        /// <summary>
        /// Devices picked for the new group; after the picker dialog closes, it is replaced by the
        /// collection held in the picker's view model.
        /// </summary>
        private ObservableCollection<CameraItemVM> GroupData = new ObservableCollection<CameraItemVM>();
        public AddGroupCtrl()
        {
            InitializeComponent();
        }
        public AddGroupCtrl(AddGroupModel.SourceWindows sourceWindows)
        {
            InitializeComponent();
            m_SourceWindows = sourceWindows;
        }
        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            string groupName = GroupNameTxtBox.Text.Trim();
            // Stored before validation, so an empty or rejected name still overwrites the previous
            // value.
            m_groupName = groupName;
            if (string.IsNullOrEmpty(groupName))
            {
                MessageBox_Ext.Show("请输入组名");
                return;
            }
            if (DeviceTreeFunction.IsContainsSpecailWord(groupName))
            {
                MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("groupName", groupName);
            if (m_SourceWindows == AddGroupModel.SourceWindows.天翼云播)
            {
                HttpMgr.SendPost(S_CloudRadioAddGroupInfo._ID, S_CloudRadioAddGroupInfo._URL, paramDic);
            }
            else
            {
                HttpMgr.SendPost(S_SaveGroup._ID, S_SaveGroup._URL, paramDic);
            }            
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Listeners are tied to Loaded and Unloaded, so replies are handled only while this
            // window is loaded.
            EventMgr.AddListener(S_CloudRadioAddGroupInfo._ID, CloudRadioAddNewGroup);
            EventMgr.AddListener(S_SaveGroup._ID, AddNewGroup);
        }
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(S_CloudRadioAddGroupInfo._ID, CloudRadioAddNewGroup);
            EventMgr.RemoveListener(S_SaveGroup._ID, AddNewGroup);
        }
        private void AddNewGroup(object pArgs)
        {
        
            if (pArgs == null)
            {
                return;
            }
            S_SaveGroup sSaveGroup = pArgs as S_SaveGroup;
            if (sSaveGroup == null)
            {
                return;
            }
            TalleViaLogHelper.AddTalleViaLog(sSaveGroup, "70000", S_SaveGroup._URL);
            // Any nonzero code shows the server message and stops before the group is recorded.
            if (sSaveGroup.code != 0)
            {
                NetDataCommon.ShowNetMsg(sSaveGroup);
                return;
            }
            MyGroupItem NewMyGroupItem = new MyGroupItem();
            NewMyGroupItem.groupName = m_groupName;
            // The server-assigned id becomes the dictionary key; the name comes from m_groupName,
            // not from the reply.
            NewMyGroupItem.groupId = sSaveGroup.data.id;

            Dictionary<string, MyGroupItem> AllMyGrouplist = GroupDataMgr.GetAllMyGroupDataList();
            // A group id that is already present is left as it is, so a repeated reply does not
            // throw from Dictionary.Add.
            if (!AllMyGrouplist.ContainsKey(NewMyGroupItem.groupId))
            {
                AllMyGrouplist.Add(NewMyGroupItem.groupId, NewMyGroupItem);
            }
            // Listeners receive the whole group dictionary, not just the new entry.
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDataToCtl, AllMyGrouplist);
            // Close is queued through the UI helper. The device picker is opened next, with null
            // sender and event arguments.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加分组-关闭当前页面", () =>
            {
                Close();
            });
            
            //添加里面的设备
            Label_PreviewMouseLeftButtonDown(null, null);
            List<string> newAddDeviceCodes = new List<string>();
            List<string> currentGroupInDeviceCodes = new List<string>();
            // Codes already in the new group are collected so they are not sent again.
            List<NetDataDeviceList> currentDevices = GroupDataMgr.GetMyGroupDataByGroupId(NewMyGroupItem.groupId).myGroupDeviceModelList;
            if (currentDevices != null && currentDevices.Count > 0)
            {
                currentGroupInDeviceCodes = currentDevices.Select(t => t.deviceCode).ToList();
            }
            List<string> selectedDevices = GroupData.Select(t => t.id).ToList();
            // Example: the group already holds A and B and the picked devices are A and C. Only C
            // is kept, and addDeviceCode is sent as "C"; if C and D were both new, they would be
            // joined as "C,D".
            foreach (string newId in selectedDevices)
            {
                if(!currentGroupInDeviceCodes.Contains(newId))
                {
                    newAddDeviceCodes.Add(newId);
                }
            }
            // No request is sent when nothing was picked or every picked device is already in the
            // group.
            if (newAddDeviceCodes.Count > 0 )
            {
                Dictionary<string, string> paramDic = new Dictionary<string, string>();
                paramDic.Add("groupId", NewMyGroupItem.groupId);
                paramDic.Add("addDeviceCode", string.Join(",", newAddDeviceCodes));
                HttpMgr.SendPost(S_EditGroupDevice._ID, S_EditGroupDevice._URL, paramDic);
            }
        }
        private void CloudRadioAddNewGroup(object obj)
        {
            S_CloudRadioAddGroupInfo responseRsp = obj as S_CloudRadioAddGroupInfo;
            if (responseRsp == null) return;
            responseRsp.at = 3;
            TalleViaLogHelper.AddTalleViaLog(responseRsp, "70000", S_CloudRadioAddGroupInfo._URL);
            // Code -1 shows the reply's own msg directly, and other nonzero codes go through
            // NetDataCommon.ShowNetMsg. Either way, nothing is recorded.
            if (responseRsp.code != 0)
            {
                if (responseRsp.code == -1)
                {
                    MessageBox_Ext.Show(responseRsp.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(responseRsp);
                }
                return;
            }
            // A successful reply without data is dropped, and the window stays open.
            if (responseRsp.data == null) return;
            // groupId is converted to the string used as the key in the cloud-radio group list and
            // in the request below.
            string NewGroupId = responseRsp.data.groupId.ToString();

            CloudRadioMyGroupItem NewMyGroupItem = new CloudRadioMyGroupItem();
            NewMyGroupItem.groupName = m_groupName;
            NewMyGroupItem.groupId = responseRsp.data.groupId.ToString();

            Dictionary<string, CloudRadioMyGroupItem> AllMyGrouplist = CloudRadioGroupDataMgr.GetAllMyGroupDataList();
            if (!AllMyGrouplist.ContainsKey(NewMyGroupItem.groupId))
            {
                AllMyGrouplist.Add(NewMyGroupItem.groupId, NewMyGroupItem);
            }
            EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDataToCtl, AllMyGrouplist);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加分组-关闭当前页面", () =>
            {
                Close();
            });
            Label_PreviewMouseLeftButtonDown(null, null);

            //添加里面的设备
            List<string> newAddDeviceCodes = new List<string>();
            List<DeviceInfoWithoutOnlineStatus> addDeviceInfos = new List<DeviceInfoWithoutOnlineStatus>();
            string newGroupId = NewGroupId;
            // The cloud-radio group is converted to a MyGroupItem so its device list can be read
            // the same way as in AddNewGroup.
            MyGroupItem groupItem = DeviceTreeFunction.ConvertToMyGroupItem(CloudRadioGroupDataMgr.GetMyGroupDataByGroupId(newGroupId));
            List<string> currentGroupInDeviceCodes = new List<string>();
            List<NetDataDeviceList> currentDevices = groupItem.myGroupDeviceModelList;
            if (currentDevices != null && currentDevices.Count > 0)
            {
                currentGroupInDeviceCodes = currentDevices.Select(t => t.deviceCode).ToList();
            }
            List<string> selectedDevicesId = GroupData.Select(t => t.id).ToList();
            foreach (string newId in selectedDevicesId)
            {
                if (!currentGroupInDeviceCodes.Contains(newId))
                {
                    newAddDeviceCodes.Add(newId);
                    // Name and sound flag come from the first picked entry with that id; if there
                    // is no match, they get their default values.
                    addDeviceInfos.Add(new DeviceInfoWithoutOnlineStatus() { deviceCode = newId, deviceName = GroupData.Where(t => t.id == newId).Select(t=>t.DisplayName).FirstOrDefault(), haveSound = GroupData.Where(t => t.id == newId).Select(t => t.HaveSound).FirstOrDefault() });
                }
            }
            if (newAddDeviceCodes.Count > 0)
            {
                Dictionary<string, string> paramDic = new Dictionary<string, string>();
                paramDic.Add("addGroupId", newGroupId);
                // Unlike the default path, the devices are sent as a JSON array of code, name and
                // sound objects under addDeviceCodesJson, with the group id under addGroupId.
                string jsonAddCodes = JsonConvert.SerializeObject(addDeviceInfos);
                paramDic.Add("addDeviceCodesJson", jsonAddCodes);
                HttpMgr.SendPost(S_MoveGroupDeviceInfo._ID, S_MoveGroupDeviceInfo._URL, paramDic);
            }
        }
        /// <summary>
        /// 移动鼠标
        /// </summary>
        public void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove requires the left button to be down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// 添加设备
        /// </summary>
        private void Label_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The source window decides which picker opens. Both pickers receive the current
            // GroupData and open modally at 800 by 480, centred on the screen. Afterwards,
            // GroupData is replaced with the collection from the picker's view model.
            if (m_SourceWindows == AddGroupModel.SourceWindows.天翼云播)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备", () =>
               {
                   AddDeviceNoGroupIdCtrl addCtrl = new AddDeviceNoGroupIdCtrl(GroupData);
                   addCtrl.Width = 800;
                   addCtrl.Height = 480;
                   addCtrl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                   addCtrl.ShowDialog();
                   AddDeviceNoGroupIdVM addDeviceNoGroupIdVM = (AddDeviceNoGroupIdVM)addCtrl.GroupData.DataContext;
                   GroupData = addDeviceNoGroupIdVM.GroupData;
               });
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备", () =>
                {
                    AddGroupDeviceNoGroupIdCtrl addCtrl = new AddGroupDeviceNoGroupIdCtrl(GroupData, "添加/删除设备");
                    addCtrl.Width = 800;
                    addCtrl.Height = 480;
                    addCtrl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    addCtrl.ShowDialog();
                    AddGroupDeviceNoGroupIdVM addDeviceNoGroupIdVM = (AddGroupDeviceNoGroupIdVM)addCtrl.GroupData.DataContext;
                    GroupData = addDeviceNoGroupIdVM.GroupData;
                });
            }
        }
    }
}
