/*
 * Group entry in QueryGroupDeviceCount: an integer id and a device count.
 */
namespace IModelDataHandle.ResponseModel
{
    public class GroupListModel
    {
        public int deviceCount;
        
        public int id;
        
    }
}
