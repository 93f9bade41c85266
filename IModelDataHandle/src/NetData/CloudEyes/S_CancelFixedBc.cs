/*
 * Fixed Bc cancellation call on _aiproURLs, declaring no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CancelFixedBc : NetDataBase
    {
        public static string _ID = "cancelFixedBc";
        public static string _URL = _aiproURLs + "/bc/cancelFixedBc";
    }
}
