using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Helpers;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CyveNo
{
    /// <summary>
    /// 一组设备的VM对象，主要用于展示一组设备
    /// </summary>
    public class DevicesGroupMapItemVM : MapItemVMAbstract
    {
        #region Fields

        /// <summary>
        /// 多个设备的数据项的集合
        /// </summary>
        public List<DeviceMapItemVM> DeviceItems { get; set; }

        #endregion

    }
}
