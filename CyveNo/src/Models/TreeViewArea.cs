/*
 * Integer codes for each place a device tree appears; values are fixed and sparse, not sequential.
 */
namespace CyveNo.Models
{
    /// <summary>
    /// 设备树所在区域
    /// </summary>
    public enum TreeViewArea
    {
        MainWindowLeft = 0,
        PlayBackLeft = 1,
        /// <summary>
        /// Codes jump from 1 to 305; 306 has no member.
        /// </summary>
        MainWindowRight = 305,
        AddDeviceLeft = 307,
        AddDeviceRight = 308,
        GroupCall = 312,
        AddDeviceToLeftDeviceList = 320,
        AddDeviceToLeftCascadeList = 321,
        AddDeviceToRightGroupList = 322,
        CloudRadioGroup = 340,
        CloudRadioRealTime = 346
    }
}
