/*
 * Reply for the addRealBc call, nesting its result in an AddRealBC data object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AddRealBc : NetDataBase
    {
        public static string _ID = "addRealBc";
        public static string _URL = _aiproURLs + "/bc/addRealBc";
        public AddRealBC data;
    }
}
