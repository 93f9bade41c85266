/*
 * JSON data shapes for SD card video lists, peer connection details and STUN/TURN server settings,
 * read and written with Newtonsoft.Json. Each field carries a JsonProperty attribute with its wire
 * name, so the serializer includes internal fields as well as public ones.
 */
using IModelDataHandle.RequestModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using DrareTra.Helpers;

namespace CyveNo.Views.CloudVideoPlay.Model
{
    /// <summary>
    /// SD卡视频信息
    /// </summary>
    class SDCardVideoItem
    {
        /// <summary>
        /// Values are kept as strings, so any parsing is left to the code that reads them.
        /// </summary>
        [JsonProperty("file_id")]
        internal string file_id = "";

        [JsonProperty("src_time")]
        internal string src_time = "";


        [JsonProperty("duration")]
        internal string duration = "";
    }
    /// <summary>
    /// 获取SD卡视频列表返回数据
    /// </summary>
    class GetSDListRespData
    {
        
        /// <summary>
        /// Holds the list under a "video_list" key inside the response data.
        /// </summary>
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
        /// Unlike GetSDListRespData, this response reads the video items directly from "data". The
        /// list starts out empty, so it is not null when "data" is absent.
        /// </summary>
        [JsonProperty("data")]
        internal List<SDCardVideoItem> data = new List<SDCardVideoItem>();
    }
    [Serializable]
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


        [JsonProperty("enc_type")]


        internal int enc_type = -1;


        [JsonProperty("enc_key")]


        internal string enc_key = "";


        [JsonProperty("enc_load")]


        internal string enc_load = "";


        [JsonProperty("timeout")]


        internal int timeout = -1;
    }
    [Serializable]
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
