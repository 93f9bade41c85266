/*
 * Keeps the device markers shown on a map view. Devices alone at a coordinate sit in
 * DeviceMapItems, while devices sharing an exact coordinate are gathered into
 * DevicesGroupMapItemVM entries in DevicesGroupMapItems. InitDeviceMapItemCollections builds both
 * collections from a device dictionary, and UpdateViewItems reshuffles them after a marker's
 * location changes. Relocation runs in order: SwtichToRelocate selects a device marker, and
 * setting IsRelocating true captures SelectedItem as RelocatingMapItemVm. ConfirmToReLocate then
 * copies Latitude and Longitude into that device, raises ConfirmElectronicMapPageModifyPoint and
 * ends the mode. GetDeviceMapItemVM finds a marker by deviceCode and also reports which collection
 * holds it, which the regrouping relies on.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;

namespace CyveNo.ViewModels
{
    public class MapVM : ViewModelBase
    {
        Dictionary<string, DeviceItem> m_DeviceDataDict;

        /// <summary>
        /// Points to the most recently constructed MapVM; each new instance replaces it in its
        /// constructor.
        /// </summary>
        public static MapVM CurrentMapVm { get; private set; }

        /// <summary>
        /// The constructor creates neither collection; InitDeviceMapItemCollections swaps in new
        /// instances, which is why it raises a change notification for each property.
        /// </summary>
        public ObservableCollection<DeviceMapItemVM> DeviceMapItems { get; set; }

        public ObservableCollection<DevicesGroupMapItemVM> DevicesGroupMapItems { get; set; }

        private MapItemVMAbstract _selectedItem;
        public MapItemVMAbstract SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Hides the popup of the outgoing item when a different item is chosen;
                // re-selecting the same item, or a first selection, leaves popups alone.
                if (_selectedItem != value && _selectedItem != null)
                {
                    _selectedItem.IsShowPopupBar = false;
                }
                _selectedItem = value;
                OnPropertyChanged(() => SelectedItem);
            }
        }

        public DeviceMapItemVM RelocatingMapItemVm { get; set; }

        private bool _isRelocating;
        public bool IsRelocating
        {
            get
            {
                return _isRelocating;
            }
            set
            {
                _isRelocating = value;
                OnPropertyChanged(() => IsRelocating);

                // SelectedItem is read at the moment this turns true, so it must already hold the
                // target; a selected group, or nothing, leaves RelocatingMapItemVm null and a
                // later ConfirmToReLocate does nothing.
                if (_isRelocating)
                {
                    RelocatingMapItemVm = SelectedItem as DeviceMapItemVM;
                    SwitchToReLocateAction?.Invoke();
                }
                else
                {
                    // Ending the mode drops the target, so confirms are ignored until the mode is
                    // entered again.
                    RelocatingMapItemVm = null;
                }
            }
        }

        public Action SwitchToReLocateAction { get; set; }

        public CommandBase ConfirmToReLocateCommand { get; set; }

        private double _latitude;
        /// <summary>
        /// Candidate position that ConfirmToReLocate writes into the relocating marker and its
        /// device, together with Longitude.
        /// </summary>
        public double Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                _latitude = value;
                OnPropertyChanged(() => Latitude);
            }
        }

        private double _longitude;
        public double Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                _longitude = value;
                OnPropertyChanged(() => Longitude);
            }
        }
        public MapVM()
        {
            CurrentMapVm = this;
            ConfirmToReLocateCommand = new CommandBase(ConfirmToReLocate);
        }

        /// <summary>
        /// 取消地图中选择的item...
        /// </summary>
        public MapItemVMAbstract UnselectItems()
        {
            // Hides every visible popup in both top-level collections and returns the last item
            // found showing one, or null if none was. Devices are scanned first and groups second,
            // so a group wins when both had popups; markers nested inside groups are not examined.
            MapItemVMAbstract curSelectedItem = null;
            foreach (var item in DeviceMapItems)
            {
                if (item.IsShowPopupBar)
                {
                    item.IsShowPopupBar = false;
                    curSelectedItem = item;
                }
            }

            foreach (var item in DevicesGroupMapItems)
            {
                if (item.IsShowPopupBar)
                {
                    item.IsShowPopupBar = false;
                    curSelectedItem = item;
                }
            }
            return curSelectedItem;
        }

        /// <summary>
        /// 切换到重定位地图...
        /// </summary>
        /// <param name="obj"></param>
        public void SwtichToRelocate(object obj)
        {
            // Only users with LoginUserModel.isManagerRole may relocate; anyone else gets a
            // message and nothing changes.
            if (LoginUserModel.isManagerRole == false)
            {
                MessageBox_Ext.Show("没有权限执行此操作...");
                return;
            }

            // An argument that is not a DeviceItem becomes null, so GetDeviceMapItemVM returns
            // null and the not-found message is shown.
            var tuple = GetDeviceMapItemVM(obj as DeviceItem);
            if (tuple != null)
            {
                // SelectedItem is set first so that IsRelocating, when it is set true, captures
                // this marker.
                SelectedItem = tuple.Item1;
                tuple.Item1.GoRelocate();
                TalleViaLogHelper.AddTalleViaLog(null, "50000", "", "pc_digitalMap_adjust_coordinates", (obj as DeviceItem).deviceCode, null);
            }
            else
            {
                MessageBox_Ext.Show("找不到该设备的原始坐标...");
            }
        }

        public Tuple<DeviceMapItemVM, ICollection<DeviceMapItemVM>> GetDeviceMapItemVM(DeviceItem item)
        {
            if (item == null)
            {
                return null;
            }

            // Top-level markers are searched first, then each group's members, and the first
            // deviceCode match wins; the second tuple item is the collection holding that marker,
            // so callers can remove it from the right place.
            DeviceMapItemVM deviceMapItemVM = DeviceMapItems.FirstOrDefault(p =>
            {
                return p.DeviceItem.deviceCode == item.deviceCode;
            });
            if (deviceMapItemVM != null)
            {
                return new Tuple<DeviceMapItemVM, ICollection<DeviceMapItemVM>>(deviceMapItemVM, DeviceMapItems);
            }

            foreach (var group in DevicesGroupMapItems)
            {
                deviceMapItemVM = group.DeviceItems.FirstOrDefault(p =>
                {
                    return p.DeviceItem.deviceCode == item.deviceCode;
                });
                if (deviceMapItemVM != null)
                {
                    return new Tuple<DeviceMapItemVM, ICollection<DeviceMapItemVM>>(deviceMapItemVM, group.DeviceItems);
                }
            }
            return null;

        }

        public void ConfirmToReLocate(object obj)
        {
            if (RelocatingMapItemVm == null)
            {
                return;
            }

            if (RelocatingMapItemVm.DeviceItem != null)
            {
                // Coordinates are stored on the device as text with six decimals; e.g. 31.4268961
                // becomes "31.426896".
                RelocatingMapItemVm.DeviceItem.newLatitude = Latitude.ToString("0.000000");
                RelocatingMapItemVm.DeviceItem.newLongitude = Longitude.ToString("0.000000");
            }

            // The view model's Location is changed in place, and UpdateUILocation is called so the
            // marker redraws at the new point.
            RelocatingMapItemVm.Location.Latitude = Latitude;
            RelocatingMapItemVm.Location.Longitude = Longitude;
            RelocatingMapItemVm.UpdateUILocation();

            // Raised with the device record, which is null if the marker had none.
            EventMgr.TriggerEvent(EventId.ConfirmElectronicMapPageModifyPoint, RelocatingMapItemVm.DeviceItem);

            // Turning the mode off clears RelocatingMapItemVm, so it comes last, after every step
            // that reads it.
            IsRelocating = false;
        }

        public void UpdateViewItems(DeviceMapItemVM vm)
        {
            var tuple = this.GetDeviceMapItemVM(vm.DeviceItem);
            // A marker that cannot be found by deviceCode is left as it is.
            if (tuple?.Item2 == null) return;

            // Group members are held in List<DeviceMapItemVM> as assigned in this class, while the
            // top level is an ObservableCollection, so the runtime type of the holding collection
            // tells whether vm came out of a group.
            bool isItemFromDevicesGroup = tuple.Item2 is List<DeviceMapItemVM>;

            // Collects top-level markers at exactly vm's coordinates, compared with double
            // equality; a top-level vm matches itself and is counted here.
            var devices = DeviceMapItems.Where(p =>
            {
                return p.Location.Latitude == vm.Location.Latitude && p.Location.Longitude == vm.Location.Longitude;
            }).ToList();

            //出现新的设备分组情况...
            if (devices.Count > 1 && !isItemFromDevicesGroup || isItemFromDevicesGroup && devices.Count > 0)
            {
                // vm leaves its old container first, then every matched marker leaves the top
                // level; the group gets its own copy of vm's coordinates rather than sharing vm's
                // Location.
                tuple.Item2.Remove(vm);
                foreach (var d in devices)
                {
                    if (DeviceMapItems.Contains(d))
                        DeviceMapItems.Remove(d);
                }

                // When vm came from the top level it is already in devices, so it is added here
                // only when missing.
                if (!devices.Contains(vm))
                    devices.Add(vm);
                var group = new DevicesGroupMapItemVM();
                group.Location = new Location(vm.Location.Latitude, vm.Location.Longitude);
                group.Title = devices.Count.ToString();
                // The group counts as online when any member is.
                group.IsOnline = devices.FirstOrDefault(p => p.IsOnline) != null;
                group.DeviceItems = devices.ToList();
                DevicesGroupMapItems.Add(group);
            }

            else
            {
                // When no new group forms, vm joins an existing group at the same exact
                // coordinates if there is one; otherwise a former group member becomes a lone
                // top-level marker, and a top-level vm with no neighbour stays where it is.
                var group = DevicesGroupMapItems.FirstOrDefault(p =>
                {
                    return p.Location.Latitude == vm.Location.Latitude && p.Location.Longitude == vm.Location.Longitude;
                });

                if (group != null)
                {
                    tuple.Item2.Remove(vm);
                    group.DeviceItems.Add(vm);
                    group.Title = group.DeviceItems.Count.ToString();
                }
                else if (isItemFromDevicesGroup)
                {
                    tuple.Item2.Remove(vm);
                    DeviceMapItems.Add(vm);
                }
            }

            // After vm has left a group, the old group is found by reference to its member list
            // and retitled. Once a single member remains, the group is removed and that member is
            // promoted; e.g. when one device of a 2-device group moves to an empty spot, both end
            // up as lone markers.
            if (isItemFromDevicesGroup)
            {
                var group = DevicesGroupMapItems.FirstOrDefault(p => p.DeviceItems == tuple.Item2);
                group.Title = tuple.Item2.Count.ToString();
                if (tuple.Item2.Count == 1 && group != null)
                {
                    DevicesGroupMapItems.Remove(group);
                    DeviceMapItems.Add(group.DeviceItems[0]);
                }
            }
        }

        public void InitDeviceMapItemCollections(Dictionary<string, DeviceItem> dict, bool isEnableRelocate)
        {
            m_DeviceDataDict = dict;

            // Devices are bucketed by their parsed coordinates, so text such as "113.50" and
            // "113.5" lands in the same bucket.
            Dictionary<string, List<DeviceItem>> dic = new Dictionary<string, List<DeviceItem>>();
            foreach (var kv in dict)
            {
                double longitude = 0, latitude = 0;

                // TryParse leaves 0 on failure, so missing or unparsable text puts that coordinate
                // at 0.
                double.TryParse(kv.Value.longitude ?? "", out longitude);
                double.TryParse(kv.Value.latitude ?? "", out latitude);

                string key = kv.Value.longitude + "_" + kv.Value.latitude;
                string newKey = longitude.ToString() + "_" + latitude.ToString();

                // The raw key is "_" only when both coordinate strings are null or empty, since
                // concatenation treats null as empty; such devices get no marker, while a device
                // missing just one coordinate is still placed with 0 for it.
                if (key == "_")
                    continue;

                if (!dic.ContainsKey(newKey))
                {
                    dic.Add(newKey, new List<DeviceItem>());
                }
                dic[newKey].Add(kv.Value);
            }
            var deviceMapItems = new List<DeviceMapItemVM>();
            var devicesGroupMapItems = new List<DevicesGroupMapItemVM>();
            foreach (var kv in dic)
            {
                // Two or more devices on one coordinate become a group whose title is the member
                // count and whose location is copied from the first member's view model; a single
                // device becomes a lone marker.
                if (kv.Value.Count > 1)
                {
                    List<DeviceMapItemVM> deviceItems = new List<DeviceMapItemVM>();
                    foreach (var item in kv.Value)
                    {
                        DeviceMapItemVM viewItem = new DeviceMapItemVM(item);
                        viewItem.IsEnableRelocate = isEnableRelocate;
                        deviceItems.Add(viewItem);
                    }
                    DevicesGroupMapItemVM deviceGroup = new DevicesGroupMapItemVM
                    {
                        Title = kv.Value.Count.ToString(),
                        Location = new Location(deviceItems[0].Location.Latitude, deviceItems[0].Location.Longitude),
                        IsOnline = deviceItems.FirstOrDefault(p => p.IsOnline) != null,
                        DeviceItems = deviceItems
                    };
                    devicesGroupMapItems.Add(deviceGroup);
                }
                else
                {
                    DeviceMapItemVM viewItem = new DeviceMapItemVM(kv.Value[0]);
                    viewItem.IsEnableRelocate = isEnableRelocate;
                    deviceMapItems.Add(viewItem);
                }
            }

            // Fresh collections replace the old ones wholesale, so the two change notifications
            // that follow are what let bindings see the new instances.
            DeviceMapItems = new ObservableCollection<DeviceMapItemVM>(deviceMapItems);
            DevicesGroupMapItems = new ObservableCollection<DevicesGroupMapItemVM>(devicesGroupMapItems);

            OnPropertyChanged(() => DeviceMapItems);
            OnPropertyChanged(() => DevicesGroupMapItems);
        }

        private void InitDemo()
        {
            // Builds fixed sample markers near 24°, 113° and a group at 23°, 113°; the Random
            // results are discarded and have no effect, and unlike InitDeviceMapItemCollections
            // this raises no change notifications.
            var deviceMapItems = new List<DeviceMapItemVM>();
            for (int i = 0; i < 1; i++)
            {
                var ran = new Random();
                ran.Next(-i, i);
                ran.Next(-i, i);
                var viewItem = new DeviceMapItemVM(new DeviceItem
                {
                    deviceCode = i.ToString(),
                    deviceName = "DeviceItem" + i.ToString(),
                    TopIdPathName = "TopIdPathName" + i.ToString(),
                })
                {
                    Title = "Title" + i.ToString(),
                    Location = new Location(24 + i, 113 + i),
                    IsOnline = i % 2 == 0,
                    IsEnableRelocate = true
                };
                deviceMapItems.Add(viewItem);
            }

            var devicesGroupMapItems = new List<DevicesGroupMapItemVM>();
            for (int i = 0; i < 1; i++)
            {
                var ran = new Random();
                ran.Next(-i, i % 5);
                ran.Next(-i, i % 5);
                var group = new DevicesGroupMapItemVM
                {
                    Title = "Title" + i.ToString(),
                    Location = new Location(23, 113 + i),
                };
                List<DeviceMapItemVM> deviceItems = new List<DeviceMapItemVM>();
                for (int j = 0; i < 2; i++)
                {
                    var viewItem = new DeviceMapItemVM(new DeviceItem
                    {
                        deviceCode = "g" + j.ToString() + i.ToString(),
                        deviceName = "deviceName" + i.ToString(),
                        TopIdPathName = "TopIdPathName" + i.ToString(),
                    })
                    {
                        Title = "Title" + i.ToString(),
                        Location = new Location(group.Location.Latitude, group.Location.Longitude),
                        IsOnline = false,
                        IsEnableRelocate = true
                    };
                    deviceItems.Add(viewItem);
                }
                group.DeviceItems = deviceItems;
                group.IsOnline = deviceItems.FirstOrDefault(p => p.IsOnline) != null;
                devicesGroupMapItems.Add(group);
            }

            DeviceMapItems = new ObservableCollection<DeviceMapItemVM>(deviceMapItems);
            DevicesGroupMapItems = new ObservableCollection<DevicesGroupMapItemVM>(devicesGroupMapItems);
        }
    }
}
