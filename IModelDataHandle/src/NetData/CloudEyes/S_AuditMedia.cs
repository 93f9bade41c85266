/*
 * Media audit call on _aiproURLs, declaring no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AuditMedia : NetDataBase
    {
        public static string _ID = "auditMedia";
        public static string _URL = _aiproURLs + "/media/auditMedia";
    }
}
