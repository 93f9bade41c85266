/*
 * Reply of the device state gathering request: one GatherStateInfoDto per device, each with an
 * optional nested NVR, external speaker and bound video-gather package. Every integer field in
 * these types is int?, so a value the server leaves out stays null rather than reading as 0; check
 * HasValue before use.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 采集设备状态信息应答：请求带 deviceCodeList（逗号分隔）与 infoType，data 为每台设备一项。
    /// </summary>
    public class S_GatherStateInfo : NetDataBase
    {
        public GatherStateInfoDto[] data;

        /// 接口唯一识别
        public static string _ID = "gatherStateInfo";
        public static string _URL = _proURLs + "/device/gatherStateInfo";
    }

    /// <summary>
    /// 单台设备的采集状态
    /// </summary>
    public class GatherStateInfoDto
    {
        public string deviceCode;
        /// <summary>
        /// 树类型，可能是逗号分隔的多个值
        /// </summary>
        public string treeType;
        /// <summary>
        /// 接入网络类型 0公网 1专网
        /// </summary>
        public int? accNetType;
        public int? fwVersion;
        public int? deviceSource;
        public int? cascadePlatformType;
        /// <summary>
        /// 是否关联物联设备 1是
        /// </summary>
        public int? isRelatedIot;
        public int? alertSosAbility;
        public string aiBindType;
        public GatherNvrInfo nvr;
        public GatherExternalSpeaker externalSpeaker;
        /// <summary>
        /// This is null when the reply leaves it out, so check it before reading its fields.
        /// </summary>
        public GatherBindVideoGather bindVideoGather;
    }

    public class GatherNvrInfo
    {
        /// <summary>
        /// 是否国标NVR 1是
        /// </summary>
        public int? gb;
    }

    public class GatherExternalSpeaker
    {
        public int? externalSpeakerAbility;
        public int? externalSpeakerStatus;
    }

    /// <summary>
    /// 设备绑定的视频汇聚套餐
    /// </summary>
    public class GatherBindVideoGather
    {
        public int? videoGatherType;
        public string accNum;
        public string subAccNum;
        /// <summary>
        /// noCount and openCount are strings here, while BindVideoInfoDto and VideoGatherPackageDto
        /// type the same counts as int.
        /// </summary>
        public string noCount;
        public string openCount;
        public string startTime;
        public string endTime;
        public string packageName;
    }
}
