/*
 * Fixed Bc addition call on _aiproURLs, with no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_AddFixedBc : NetDataBase
    {
        public static string _ID = "addFixedBc";
        public static string _URL = _aiproURLs + "/bc/addFixedBc";
    }
}
