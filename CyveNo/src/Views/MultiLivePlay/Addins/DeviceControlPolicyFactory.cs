/*
 * Chooses the policy for a device by its source string: "6", "7", "8" and "11" get MordernPolicy,
 * any other value, null included, gets OriginalPolicy.
 */
namespace CyveNo.Views.MultiLivePlay.Addins
{
    public class DeviceControlPolicyFactory
    {
        public static IDeviceControlPolicy GetPolicy(int sdkVersion, string deviceSource)
        {
            if (deviceSource == "6" || deviceSource == "7" || deviceSource == "8" || deviceSource=="11")
            {
                return new MordernPolicy();
            }
            else
            {
                return new OriginalPolicy();
            }

        }
    }
}
