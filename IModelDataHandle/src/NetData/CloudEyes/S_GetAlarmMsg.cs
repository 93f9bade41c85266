/*
 * Face alarm message reply, with its result wrapped in one GetAlarmMsgList object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAlarmMsg : NetDataBase
    {
        public static string _ID = "getAlarmMsg";
        public static string _URL = _aiproURLs + "/face/getAlarmMsg";
        public GetAlarmMsgList data;
    }
}
