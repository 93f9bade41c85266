/*
 * One sub-item of PicInfo.SubItems: type code, object id, value, URL and config flag.
 */
namespace IModelDataHandle
{
    public class MsgInfo
    {
        public int RType;
        public string ObjectID;
        public string ObjectValue;
        public string ObjectUrl;
        public int isConfig;
    }
}
