/*
 * Car entry fields: id, type and source codes, user name, remark and car number.
 */
namespace IModelDataHandle
{
    public class CarInfo
    {
        public string Id;
        public int type;
        public string userName;
        public string remark;
        public string carNum;
        public int sourceType;
    }
}
