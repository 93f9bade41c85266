namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// The device path request under its own id, for the message detail views.
    /// </summary>
    public class S_GetDeviceFullPathForLiveMessage : S_GetDeviceFullPath
    {
        public new static string _ID = "getDeviceFullPathForLiveMessage";
    }
}
