/*
 * Fixed Bc list reply, with the whole list wrapped in a GetBcFixedList object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetBcFixedList : NetDataBase
    {
        public static string _ID = "getBcFixedList";
        public static string _URL = _aiproURLs + "/bc/getBcFixedList";
        public GetBcFixedList data;
    }
}
