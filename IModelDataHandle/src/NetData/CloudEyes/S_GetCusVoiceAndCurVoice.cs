/*
 * Reply pairing the user's custom prompt voices with the id of the one in use. To find the current
 * entry, compare data.id with each CusVoice.id.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 自定义提示音列表和当前使用的提示音
    /// </summary>
    public class S_GetCusVoiceAndCurVoice : NetDataBase
    {
        public static string _ID = "getCusVoiceAndCurVoice";
        public static string _URL = _proURLs + "/voice/getCusVoiceAndCurVoice";

        public CusVoiceAndCurVoice data;
    }

    public class CusVoiceAndCurVoice
    {
        /// <summary>
        /// 当前使用的提示音 id
        /// </summary>
        public string id;
        /// <summary>
        /// 自定义提示音
        /// </summary>
        public List<CusVoice> cusVoiceList;
    }

    public class CusVoice
    {
        public string id;
        /// <summary>
        /// S_GetCusVoiceUrl looks a voice up by this name, for example when contentUrl is still
        /// empty.
        /// </summary>
        public string voiceName;
        /// <summary>
        /// 音频地址，未生成时为空
        /// </summary>
        public string contentUrl;
    }
}
