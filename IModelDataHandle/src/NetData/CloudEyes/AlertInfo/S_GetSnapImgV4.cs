namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    /// <summary>
    /// 告警抓拍图与告警视频（4.0）
    /// </summary>
    public class S_GetSnapImgV4 : NetDataBase
    {
        public SnapImgV4Dto data;

        public S_GetSnapImgV4()
        {

        }
        //cmd id
        public static string _ID = "getSnapImgV4";
        public static string _URL = _proURLs + "/alert/alertinfo/getSnapImgV4";
    }

    /// <summary>
    /// 告警的抓拍图地址与视频地址
    /// </summary>
    public class SnapImgV4Dto
    {
        public string catchPatImageUrl;

        public string catchMediaUrl;
    }

    /// <summary>
    /// The same request under its own id, so the region window's page switching gets its own
    /// answers.
    /// </summary>
    public class S_GetSnapImgV4ForSwitchPage : S_GetSnapImgV4
    {
        public new static string _ID = "getSnapImgV4ForSwitchPage";
    }

    /// <summary>
    /// The same request under its own id, for the message detail view.
    /// </summary>
    public class S_GetSnapImgV4ForMessageDetail : S_GetSnapImgV4
    {
        public new static string _ID = "getSnapImgV4ForMessageDetail";
    }
}
