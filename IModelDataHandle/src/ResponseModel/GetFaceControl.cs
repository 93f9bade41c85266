/*
 * A face control id paired with a nullable integer status.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GetFaceControl
    {
        public string id;
        public int? status;
    }
}
