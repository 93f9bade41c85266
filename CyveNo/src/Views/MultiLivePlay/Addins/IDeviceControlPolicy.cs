/*
 * Declares the focus, movement and zoom operations each device control policy implements, so
 * callers can send commands without knowing which policy serves a device.
 */
namespace CyveNo.Views.MultiLivePlay.Addins
{
    public interface IDeviceControlPolicy
    {
        void FocusControl(Live.FocusControlType pActionType, string uid, string treeType);
        void DeviceControl(Live.DeviceControlType pActionType, string uid, string treeType, int speed, int fwVersion, string deviceSource);
        void ZoomControl(Live.ZoomControlType pActionType, string uid, string treeType);
    }
}
