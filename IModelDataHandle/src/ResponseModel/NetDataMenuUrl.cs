/*
 * Holds the menu url string in its only field, url.
 */
namespace IModelDataHandle.ResponseModel
{
    public class NetDataMenuUrl
    {
        /// <summary>
        /// 菜单地址
        /// </summary>
        public string url;
    }
}
