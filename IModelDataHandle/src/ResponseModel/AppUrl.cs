/*
 * Wraps a single url string field and holds nothing else.
 */
namespace IModelDataHandle.ResponseModel
{
    public class AppUrl
    {
        public string url;
    }
}
