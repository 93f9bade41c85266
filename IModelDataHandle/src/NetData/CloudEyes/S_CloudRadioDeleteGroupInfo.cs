/*
 * Cloud radio group deletion call on _aiproURLs that reads back no fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioDeleteGroupInfo : NetDataBase
    {
        public static string _ID = "cloudRadioDeleteGroupInfo";
        public static string _URL = _aiproURLs + "/group/deleteGroupInfo";
    }
}
