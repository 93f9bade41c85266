namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// 根据消息id获取物联网告警的抓拍图片，返回与 S_GetImgByIds 相同
    /// </summary>
    public class S_GetIotSnapImg : AlertInfo.S_GetImgByIds
    {
        //cmd id
        public new static string _ID = "getIotSnapImg";
        public new static string _URL = _proURLs + "/iot/alert/getSnapImg";
    }
}
