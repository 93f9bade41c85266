namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// The device state request under its own id, for the urgent alert detail.
    /// </summary>
    public class S_GatherStateInfoForUrgent : S_GatherStateInfo
    {
        public new static string _ID = "gatherStateInfoForUrgent";
    }
}
