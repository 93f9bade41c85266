/*
 * Command id and endpoint for switching the prompt voice in use; the reply adds no fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 切换当前使用的提示音(id、voiceName)
    /// </summary>
    public class S_UpdateCurVoice : NetDataBase
    {
        public static string _ID = "updateCurVoice";
        public static string _URL = _proURLs + "/voice/updateCurVoice";
    }
}
