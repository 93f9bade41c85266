namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// The play address request under its own id, for the message video popup.
    /// </summary>
    public class S_GetDeviceMediaUrlForMessagePopup : S_GetDeviceMediaUrl
    {
        public new static string _ID = "getDeviceMediaUrlForMessagePopup";
    }
}
