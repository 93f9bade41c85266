/*
 * Bc cancellation call on _aiproURLs, declaring no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CancelBc : NetDataBase
    {
        public static string _ID = "cancelBc";
        public static string _URL = _aiproURLs + "/bc/cancelBc";
    }
}
