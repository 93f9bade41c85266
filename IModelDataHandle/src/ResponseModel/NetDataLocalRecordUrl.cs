/*
 * Wraps one url string for a local record in its only field.
 */
namespace IModelDataHandle.ResponseModel
{
    public class NetDataLocalRecordUrl
    {
        public string url;
    }
}
