/*
 * Face cancellation call on _aiproURLs, declaring no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CancelFace : NetDataBase
    {
        public static string _ID = "cancelFace";
        public static string _URL = _aiproURLs + "/face/cancelFace";
    }
}
