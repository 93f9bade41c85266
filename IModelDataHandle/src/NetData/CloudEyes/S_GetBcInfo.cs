/*
 * Bc info reply whose payload is one GetBCInfo object on _aiproURLs.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetBcInfo : NetDataBase
    {
        public static string _ID = "getBcInfo";
        public static string _URL = _aiproURLs + "/bc/getBcInfo";
        public GetBCInfo data;
    }
}
