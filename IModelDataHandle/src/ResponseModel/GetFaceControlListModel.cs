/*
 * Face control entry: id, user name, remark, image link and integer status.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GetFaceControlListModel
    {
        public string id;
        public string userName;
        public string remark;
        public string imageUrl;
        public int status; 

    }
}
