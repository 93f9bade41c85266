namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    /// <summary>
    /// The alert type list under its own id, for the message export dialog.
    /// </summary>
    public class S_GetTabAlertTypeListForOutput : S_GetTabAlertTypeList
    {
        public new static string _ID = "getTabAlertTypeListForOutput";
    }
}
