/*
 * Upload call that declares only an identifier, with no _URL or response fields of its own.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_CloudRadioUpLoadLocalFile : NetDataBase
    {
        public static string _ID = "CloudRadioUpLoadLocalFile";
    }
}
