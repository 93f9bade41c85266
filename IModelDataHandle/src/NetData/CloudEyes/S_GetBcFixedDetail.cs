/*
 * Fixed Bc detail reply, holding its result in one GetBcFixedDetai object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetBcFixedDetail : NetDataBase
    {
        public static string _ID = "getBcFixedDetail";
        public static string _URL = _aiproURLs + "/bc/getBcFixedDetail";
        public GetBcFixedDetai data;
    }
}
