/*
 * Share activation call under the _proAppURLs base, reading back a single integer chance.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_ActivateShare : NetDataBase
    {
        public static string _ID = "activateShare";
        public static string _URL = _proAppURLs + "/share/activate";
        /// <summary>
        ///     转账成功的时候 chance 大于0
        /// </summary>
        public int chance;
    }
}
