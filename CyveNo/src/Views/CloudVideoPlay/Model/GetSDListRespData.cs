/*
 * Holds the JSON shapes for SD card video lists, latest-record lists, peer-to-peer connection
 * details and STUN/TURN settings, which Newtonsoft.Json binds through the JsonProperty names. The
 * attributes let the serializer fill the internal fields, which it would otherwise skip, and a
 * field keeps its initial value when its key is absent from the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyveNo.Views.CloudVideoPlay.Model
{
    class SDCardVideoItem
    {
        [JsonProperty("file_id")]
        internal string file_id = "";

        [JsonProperty("src_time")]
        internal string src_time = "";

        [JsonProperty("duration")]
        internal string duration = "";
    }

    class GetSDListRespData
    {
        [JsonProperty("video_list")]
        internal List<SDCardVideoItem> video_list;
    }

    class GetSDListResp
    {
        [JsonProperty("code")]
        internal string code = "";

        [JsonProperty("msg")]
        internal string msg = "";

        /// <summary>
        /// Here the item list sits directly under data, while GetSDListRespData wraps it in a
        /// video_list object.
        /// </summary>
        [JsonProperty("data")]
        internal List<SDCardVideoItem> data = new List<SDCardVideoItem>();
    }

    class GetLastestListResp
    {
        [JsonProperty("code")]
        internal string code = "";

        /// <summary>
        /// code and count are kept as strings, so a caller must parse them before comparing them as
        /// numbers.
        /// </summary>
        [JsonProperty("count")]
        internal string count = "";

        [JsonProperty("msg")]
        internal string msg = "";

        [JsonProperty("data")]
        internal List<string> data = new List<string>();
    }

    [System.Serializable]
    class GetP2PInfo
    {
        [JsonProperty("ip")]
        internal string ip = "";

        [JsonProperty("port")]
        internal string port = "";

        [JsonProperty("client_id")]
        internal string client_id = "";

        [JsonProperty("client_token")]
        internal string client_token = "";

        /// <summary>
        /// -1 is what remains when enc_type is missing, and the same holds for timeout.
        /// </summary>
        [JsonProperty("enc_type")]
        internal int enc_type = -1;

        [JsonProperty("enc_key")]
        internal string enc_key = "";

        [JsonProperty("enc_load")]
        internal string enc_load = "";

        [JsonProperty("timeout")]
        internal int timeout = -1;
    }

    [System.Serializable]
    public class GetStunTurnInfo
    {
        [JsonProperty("stun")]
        public string stun = "";

        [JsonProperty("turn")]
        public string turn = "";

        [JsonProperty("turnUser")]
        public string turnUser = "";

        [JsonProperty("turnPwd")]
        public string turnPwd = "";
    }
}
