/*
 * Backs a window that adds a set of devices to one of the user's groups. The constructor fills
 * GroupData from GroupDataMgr's group list. The caller must assign selectedDeviceListModelLists
 * before OK runs. OkExcute registers CallBackEditGroupDevice on the edit-group-device event and
 * posts the device codes with the chosen group id. The callback accepts only responses carrying
 * this instance, refreshes the cached groups on success and then closes the window.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Views.DeviceFilter;
using CyveNo.Views;
using static CyveNo.Views.DeviceFilterWindowViewModel;
using IS_EditGroupDevice = IModelDataHandle.NetData.CloudEyes.S_EditGroupDevice;

namespace CyveNo.ViewModels
{
    public class AddDeviceToGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Must be assigned by the caller before OK is executed, since OkExcute enumerates it to
        /// collect device codes.
        /// </summary>
        public  List<FilterData> selectedDeviceListModelLists;
        AddDeviceToGroupWindow window;
        private ObservableCollection<GroupListModel> _groupData = new ObservableCollection<GroupListModel>();

        public AddDeviceToGroupViewModel(AddDeviceToGroupWindow win)
        {
            window = win;
            OkCommand = new CommandBase(OkExcute);
            CancelCommand = new CommandBase(CancelExcute);
            // Each entry's Value holds the group fields copied into a row model, so rows appear in
            // the order the returned collection enumerates.
            var list = GroupDataMgr.GetAllMyGroupDataList();
            foreach(var item in list)
            {
                GroupListModel model = new GroupListModel();
                model.GroupId = item.Value.groupId;
                model.GroupName = item.Value.groupName;
                model.Count = item.Value.deviceCount;
                GroupData.Add(model);
            }
        }
        public ObservableCollection<GroupListModel>  GroupData
        {
            get => _groupData;
            set
            {
                _groupData = value;
                OnPropertyChanged(() => GroupData);
            }
        }

        public CommandBase CancelCommand { get; set; }

        public CommandBase OkCommand { get; set; }

        
        public class GroupListModel : ViewModelBase
        {
            private string _groupName;

            private string _groupId;
            private string _onlineStatus;
            private int _count;

            /// <summary>
            /// Starts as false; only a value of exactly true counts as chosen in OkExcute, so null
            /// and false both mean not chosen.
            /// </summary>
            private bool? _selected = false;

            public bool? Selected
            {
                get => _selected;
                set
                {
                    _selected = value;
                    OnPropertyChanged(() => Selected);
                }
            }

            public string GroupName
            {
                get => _groupName;
                set
                {
                    _groupName = value;
                    OnPropertyChanged(() => GroupName);
                }
            }

            public string GroupId
            {
                get => _groupId;
                set
                {
                    _groupId = value;
                    OnPropertyChanged(() => GroupId);
                }
            }

           

            public int Count
            {
                get => _count;
                set
                {
                    _count = value;
                    OnPropertyChanged(() => Count);
                }
            }
        }

        void CallBackEditGroupDevice(object pArg)
        {
            if (pArg == null)
            {
                LogHelper.WriteLog($"CallBackEditGroupDevice 返回参数为null", LogType.Error);
                return;
            }
            object[] lArray = pArg as object[];
            // The payload is expected as a two-element array: the response first, then the context
            // object that was passed to SendPost.
            if (lArray == null || lArray.Count() != 2)
            {
                return;
            }
            // The event id is shared by all senders, so responses whose context is another
            // instance are ignored and leave this listener registered.
            if ((lArray[1] as AddDeviceToGroupViewModel) != this)
            {
                return;
            }
            // Unregistering before the code check means a failed request also stops listening;
            // pressing OK again registers the listener anew.
            EventMgr.RemoveListener(IS_EditGroupDevice._ID, CallBackEditGroupDevice);
            IS_EditGroupDevice response = lArray[0] as IS_EditGroupDevice;
            if (response.code != 0)
            {
                // On a nonzero code the message is shown and the window stays open.
                NetDataCommon.ShowNetMsg(response);
                return;
            }

            
            // Reloads the groups so their device counts include the devices just added.
            GroupDataMgr.RefreshAllMyGroupData();

            // Closing is queued on the application dispatcher at Background priority rather than
            // called inside the callback.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭窗口", () =>
            {
                window.Close();
            }, System.Windows.Threading.DispatcherPriority.Background);

        }

        private void OkExcute(object obj)
        {
            List<string> deviceCodes = new List<string>();
            foreach (var item in selectedDeviceListModelLists)
            {
                deviceCodes.Add(item.DeviceCode);
            }
            // If several rows are selected, only the first in list order is used.
            var selectedGroup = GroupData.FirstOrDefault(camera => camera.Selected == true);
            // With no devices or no selected group nothing is sent and the window stays open.
            if (deviceCodes.Count > 0 && selectedGroup != null)
            {
                

                // Registered before the post so the response cannot arrive before the listener
                // exists.
                EventMgr.AddListener(IS_EditGroupDevice._ID, CallBackEditGroupDevice);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("groupId", selectedGroup.GroupId);
                // Codes are comma-joined, e.g. devices "A1" and "B2" give "A1,B2".
                parameters.Add("addDeviceCode", string.Join(",", deviceCodes));
                // Passing this as the context makes it come back as lArray[1] in the callback.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_EditGroupDevice._ID, IModelDataHandle.NetData.CloudEyes.S_EditGroupDevice._URL, parameters, this);
            }
        }
        private void CancelExcute(object obj)
        {
            window.Close();
        }
    }
}
