/*
 * Reads only a total count from getCascadeList; it is an int here, while the alert list replies
 * hold total as a long.
 */
using IModelDataHandle.ResponseModel.AlertInfo;

namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    public class S_GetCascadeList : NetDataBase
    {
        public int total;
        public S_GetCascadeList()
        {

        }
        //cmd id
        public static string _ID = "getCascadeList";
        public static string _URL = _proURLs + "/cascade/getCascadeList";
    }
}
