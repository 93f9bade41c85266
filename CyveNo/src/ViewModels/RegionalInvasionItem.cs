/*
 * Holds one row of the regional intrusion detail list as bindable properties. Each setter stores
 * the value and then raises a change notification through the base class, so bound views refresh.
 * Notification fires on every assignment, even when the value is unchanged, and no setter
 * validates its input.
 */
using System;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 区域入侵明细列表
    /// </summary>
    public class RegionalInvasionItem : ViewModelBase
    {
        private int _index;

        public int Index
        {
            get { return _index; }
            // The property is passed as an expression rather than a string, so renaming it keeps
            // the notification name in step.
            set { _index = value; OnPropertyChanged(() => Index); }
        }


        private string _DeviceName;

        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        private string _DeviceCode;

        public string DeviceCode
        {
            get { return _DeviceCode; }
            set { _DeviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }

        private string _DeviceStatus;

        public string DeviceStatus
        {
            get { return _DeviceStatus; }
            set { _DeviceStatus = value; OnPropertyChanged(() => DeviceStatus); }
        }

        private string _CloudStatus;

        public string CloudStatus
        {
            get { return _CloudStatus; }
            set { _CloudStatus = value; OnPropertyChanged(() => CloudStatus); }
        }

        private string _AISwitch;

        public string AISwitch
        {
            get { return _AISwitch; }
            set { _AISwitch = value; OnPropertyChanged(() => AISwitch); }
        }

        private bool _IsMsgOrder;

        public bool IsMsgOrder
        {
            get { return _IsMsgOrder; }
            set { _IsMsgOrder = value; OnPropertyChanged(() => IsMsgOrder); }
        }

        private string _deviceRoute;

        /// <summary>
        /// 设备推流路径如：ty/8001/60075835-T74101608850796.ty
        /// </summary>
        public string DeviceRoute
        {
            get { return _deviceRoute; }
            // The route is kept as given, and nothing here parses or checks its format.
            set { _deviceRoute = value; OnPropertyChanged(() => DeviceRoute); }
        }

        private int _OperationType;

        /// <summary>
        /// 布防撤防操作类型：1布防,2撤防
        /// </summary>
        public int OperationType
        {
            get { return _OperationType; }
            // Any int is accepted, and values other than 1 and 2 are stored without a check.
            set { _OperationType = value; OnPropertyChanged(() => OperationType); }
        }
    }
}
