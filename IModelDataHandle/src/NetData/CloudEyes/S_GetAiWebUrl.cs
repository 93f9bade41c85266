/*
 * Reply whose data is a single string, returned by the AI ability web URL path under a shorter
 * identifier.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAiWebUrl : NetDataBase
    {
        public static string _ID = "getAiAbilityWebUrl";
        public static string _URL = _proURLs + "/ai/ability/getAiAbilityWebUrlByPC";
        public string data;
    }
}
