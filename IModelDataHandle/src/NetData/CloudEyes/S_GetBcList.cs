/*
 * Bc list reply whose payload is one GetBcList object on _aiproURLs.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetBcList : NetDataBase
    {
        public static string _ID = "getBcList";
        public static string _URL = _aiproURLs + "/bc/getBcList";
        public GetBcList data;
    }
}
