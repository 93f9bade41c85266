/*
 * AI package query reply whose data is a bare integer array rather than an object.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAIPackage : NetDataBase
    {
        public static string _ID = "selectUserAiPackage";
        public static string _URL = _aiproURLs + "/aiProduct/selectUserAiPackage";
        /// <summary>
        /// [    0=》=7天  。          1》=30天/31天]
        /// </summary>
        public int[] data;
    }
}
