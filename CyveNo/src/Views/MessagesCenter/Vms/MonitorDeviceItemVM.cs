/*
 * A bindable row that wraps a NetDataDeviceDto. Code, name and three status flags read and write
 * straight through to the DTO's fields, and each status is stored as 1 for true and 0 for false.
 * IsChecked is row-local selection state, flipped by SwitchCheckedCmd and the only property here
 * that raises change notification.
 */
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using CyveNo.ViewModels;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class MonitorDeviceItemVM : ViewModelBase
    {
        /// <summary>
        /// Default DTO so a row built with the parameterless constructor still has fields to write
        /// to.
        /// </summary>
        NetDataDeviceDto _netDataDeviceDto = new NetDataDeviceDto();

        public int Index { get; set; }
        public string DeviceCode { set => _netDataDeviceDto.deviceCode = value; get => _netDataDeviceDto.deviceCode; }
        public string DeviceName { set => _netDataDeviceDto.name = value; get => _netDataDeviceDto.name; }
        public bool IsOnline
        {
            set => _netDataDeviceDto.onlineStatus = value == true ? 1 : 0;
            // Only 1 reads as true; a stored 0, 2 or any other value reads as false.
            get => _netDataDeviceDto.onlineStatus == 1;
        }
        public bool EnabledCloud
        {
            set => _netDataDeviceDto.cloudStatus = value == true ? 1 : 0;
            get => _netDataDeviceDto.cloudStatus == 1;
        }
        public bool EnabledMonitor
        {
            set => _netDataDeviceDto.optionStatus = value == true ? 1 : 0;
            get => _netDataDeviceDto.optionStatus == 1;
        }

        bool _isChecked;
        public bool IsChecked
        {
            set
            {
                _isChecked = value;
                OnPropertyChanged(() => IsChecked);
            }
            get { return _isChecked; }
        }

        public CommandBase SwitchCheckedCmd { set; get; }

        public MonitorDeviceItemVM()
        {
            SwitchCheckedCmd = new CommandBase(SwitchChecked);
        }

        /// <summary>
        /// Keeps the passed DTO itself, so the property setters write into the caller's object.
        /// </summary>
        public MonitorDeviceItemVM(NetDataDeviceDto dto)
        {
            _netDataDeviceDto = dto;
            SwitchCheckedCmd = new CommandBase(SwitchChecked);
        }

        private void SwitchChecked(object obj)
        {
            IsChecked = !IsChecked;
        }
    }
}
