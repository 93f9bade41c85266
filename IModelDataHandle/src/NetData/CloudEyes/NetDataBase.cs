/*
 * Declares response shapes for remote endpoints, grouped by #region. Each S_ class derives from
 * NetDataBase, directly or through NetDataSDKModel. Each one adds public fields for the returned
 * payload and two mutable static strings: _ID, a key, and _URL, built by joining one of three
 * prefixes (_aiproURLs, _proURLs or _proAppURLs) to a path. Plain helper classes such as
 * NetData..., ...Dto and SignaureInfo describe the nested payload objects. Only NetDataSDKModel
 * and S_GetP2PCode run any logic: per-instance nonce and timestamp initializers, and a constructor
 * that advances a shared static sequence counter.
 */
using System.Collections.Generic;
using DrareTra;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>   
    /// 巡更信息列表应答
    /// </summary>
    public class S_GetInspectionMsg : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.deviceRoundDto data;

        /// 接口唯一识别
        public static string _ID = "getInspectionMsg";
        /// <summary>
        /// Static field initializers run once, when this type is first initialized. _URL therefore
        /// keeps the value _aiproURLs held at that moment, and a later reassignment of the prefix
        /// does not reach this string unless _URL is assigned again.
        /// </summary>
        public static string _URL = _aiproURLs + "/deviceRound/selectDeviceRoundDataXygjByPage";
    };


    #region 查询巡更上报地图点位（获取巡更上报实时数据信息）
    /// <summary>
    /// 巡更具体信息应答
    /// </summary>
    public class S_GetDailyInspectionMsg : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.InspectionAlarm data;

        /// 接口唯一识别
        public static string _ID = "getDailyInspectionMsg";
        /// <summary>
        /// Same /deviceRound family as S_GetInspectionMsg, but data here is a single
        /// InspectionAlarm object rather than a deviceRoundDto.
        /// </summary>
        public static string _URL = _aiproURLs + "/deviceRound/queryDeviceRoundReportXygj";
    };
    #endregion

    #region 今日客流数据
    /// <summary>
    /// 获取今日客流数据应答
    /// </summary>
    public class S_GetDailyPassengerFlowMsg : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.AiFunction data;

        /// 接口唯一识别
        public static string _ID = "getDailyPassengerFlowMsg";
        /// <summary>
        /// Identical URL and payload type to S_GetPassengerFlowMsg further down. Only _ID differs
        /// ("getDailyPassengerFlowMsg" against "getPassengerFlowMsg").
        /// </summary>
        public static string _URL = _aiproURLs + "/passengerFlow/queryStatistics";
    };
    #endregion

    /// <summary>
    /// 获取设备能力集，目前此接口用于获取P2P设备是否支持各级录像
    /// </summary>
    public class S_GetDeviceAbilitySwitch : NetDataBase
    {
        /// <summary>
        /// 设备能力集
        /// </summary>
        public ResponseModel.DeviceAbilitySwitchDto featureSet;

        /// 接口唯一识别32个字符以内
        public static string _ID = "getDeviceAbilitySwitch";

        /// <summary>
        /// proApp请求URL
        /// </summary>
        public static string _URL = _proAppURLs + "/v2/common/getDeviceAbilitySwitch";
    };

    #region 根据地理坐标查询设备
    /// <summary>
    /// 根据地理坐标查询设备应答
    /// </summary>
    public class S_GetDeviceByLongitudeAndLatitude : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.DeviceModel[] data;

        /// 接口唯一识别
        public static string _ID = "getDeviceByLongitudeAndLatitude";
        /// <summary>
        /// data is an array, a reference field, so it stays null until something assigns it. An
        /// empty result and an unset field are different states.
        /// </summary>
        public static string _URL = _aiproURLs + "/tree/AICusRegion/getDeviceByLongitudeAndLatitude";
    };
    #endregion

    #region  根据设备名称查询端云互通带有在线状态的所有设备信息
    /// <summary>
    /// 根据设备名称查询端云互通带有在线状态的所有设备信息应答
    /// </summary>
    public class S_GetDeviceByNameCloudEnd : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.CloudEndPageDto[] data;

        /// 接口唯一识别
        public static string _ID = "getDeviceByNameCloudEnd";
        /// <summary>
        /// Mirrors S_GetDeviceByNameEndCloud below in name, but the path and the element type
        /// differ (CloudEndPageDto here, EndCloudPageDto there). Swapping the two classes would
        /// bind the wrong element shape.
        /// </summary>
        public static string _URL = _aiproURLs + "/tree/AICusRegion/getDeviceByNameCloudEnd";
    };
    #endregion

    #region  根据设备名称筛查设备（端云互通设备）
    /// <summary>
    /// 根据设备名称筛查设备（端云互通设备）应答
    /// </summary>
    public class S_GetDeviceByNameEndCloud : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.EndCloudPageDto[] data;

        /// 接口唯一识别
        public static string _ID = "getDeviceByNameEndCloud";
        /// <summary>
        /// The element type EndCloudPageDto must match this path's payload, not the CloudEnd
        /// variant above.
        /// </summary>
        public static string _URL = _aiproURLs + "/tree/AICusRegion/getDeviceByNameEndCloud";
    };
    #endregion

    #region  根据设备分组分批查询设备数量
    /// <summary>
    /// 根据设备分组分批查询设备数量应答
    /// </summary>
    public class S_GetDeviceCountByRegionIds : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.DeviceCountDto[] data;

        /// 接口唯一识别
        public static string _ID = "getDeviceCountByRegionIds";
        /// <summary>
        /// data holds one DeviceCountDto per returned entry. This class only describes the result;
        /// it does no batching.
        /// </summary>
        public static string _URL = _aiproURLs + "/tree/AICusRegion/getDeviceCountByRegionIds";
    };
    #endregion

    #region 根据设备获取设备路径（获取设备路径信息）
    /// <summary>
    /// 获取设备路径（获取设备路径信息）应答
    /// </summary>
    public class S_GetDeviceFullPath : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<ResponseModel.NetDataGroupInfo> data;

        /// 接口唯一识别
        public static string _ID = "getDeviceFullPath";
        /// <summary>
        /// First _proURLs endpoint in the file. data is a List, not an array, so callers use Count
        /// rather than Length.
        /// </summary>
        public static string _URL = _proURLs + "/device/getDeviceFullPath";
    };
    #endregion

    #region  查看分组下设备数据列表
    /// <summary>
    /// 分组下设备数据列表应答
    /// </summary>
    public class S_GetDeviceList : NetDataBase
    {
        /// <summary>
        /// 分组下设备列表
        /// </summary> 
        public List<ResponseModel.NetDataDeviceList> deviceList;

        /// <summary>
        /// 第几页
        /// </summary>
        public int pageNo;
        /// <summary>
        /// 总数量
        /// </summary>
        public int total;
        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize;

        /// 接口唯一识别
        public static string _ID = "getDeviceList";
        /// <summary>
        /// Paging values (pageNo, total, pageSize) sit directly on the response next to deviceList.
        /// The later paged results instead nest them inside a data object such as
        /// GetMsgCenterRegionalMsg.
        /// </summary>
        public static string _URL = _proURLs + "/region/getDeviceList";
    };
    #endregion

    #region 根据设备名称查询端云互通未分组设备 （端云互通列表分页）
    /// <summary>
    /// 根据设备名称查询端云互通设备应答
    /// </summary>
    public class S_GetDeviceListByPage : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.CloudRadioPageDto data;

        /// 接口唯一识别
        public static string _ID = "getDeviceListByPage";
        /// <summary>
        /// data is one CloudRadioPageDto object, not an array like the other /tree/AICusRegion
        /// responses above.
        /// </summary>
        public static string _URL = _aiproURLs + "/tree/AICusRegion/getDeviceListByPage";
    };
    #endregion
    #region 根据设备编码查询设备名称
    /// <summary>
    /// 根据设备编码查询设备名称应答
    /// </summary>
    public class S_GetDeviceNameByCode : NetDataBase
    {
        /// <summary>
        /// The result string sits flat on the response with no data wrapper.
        /// </summary>
        public string deviceName;

        /// 接口唯一识别
        public static string _ID = "getDeviceNameByCode";
        /// <summary>
        /// Shares the /car path segment with S_GetFaceCapture, S_GetPictureList, S_GetSignature,
        /// S_GetMsgCenterCarAlarmMsg and S_ModifyCarStatus, even though this lookup is by device
        /// code.
        /// </summary>
        public static string _URL = _aiproURLs + "/car/getDeviceNameByCode";
    };
    #endregion
    #region 获取设备路径
    /// <summary>
    /// 获取设备路径应答
    /// </summary>
    public class S_GetDevicePath : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public AiRegionInfoDto data;

        /// 接口唯一识别
        public static string _ID = "getMsgCenterDevicePathInfo";
        /// <summary>
        /// This class and the three below all point at /RegionalInvasion/getRegionPathInfo, each
        /// with its own _ID. Only this one declares a data field, typed AiRegionInfoDto.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegionPathInfo";
    };
    #endregion
    #region 获取人脸感知中心预警消息设备路径
    /// <summary>
    /// 获取人脸感知中心预警消息设备路径应答
    /// </summary>
    public class S_GetFaceAlarmDevicePath : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "getMsgCenterFacePathInfo";
        /// <summary>
        /// No payload field is declared, so only NetDataBase members are available on this
        /// response.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegionPathInfo";
    };
    #endregion

    #region 获取车牌感知中心预警消息设备路径应答
    /// <summary>
    /// 获取车牌感知中心预警消息设备路径应答
    /// </summary>
    public class S_GetCarAlarmDevicePath : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "getMsgCenterCarPathInfo";
        /// <summary>
        /// Same URL as S_GetDevicePath, with no data field; only _ID tells it apart.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegionPathInfo";
    };
    #endregion

    #region 获取区域入侵感知中心预警消息设备路径应答
    /// <summary>
    /// 获取区域入侵感知中心预警消息设备路径应答
    /// </summary>
    public class S_GetRegionalDevicePath : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "getMsgCenterRegionPathInfo";
        /// <summary>
        /// Fourth class on the same getRegionPathInfo URL, again with no data field.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegionPathInfo";
    };
    #endregion
    /// <summary>
    /// Payload of S_GetDevicePath. regionId is a long, so ids beyond the int range fit, and it
    /// reads 0 when never assigned.
    /// </summary>
    public class AiRegionInfoDto
    {
        /// <summary>
        /// 区域id
        /// </summary>
        public long regionId;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string regionName;
    };
    #region  获取设备能力
    /// <summary>
    /// 获取设备能力应答
    /// </summary>
    public class S_GetDeviceRelevantState : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.AI.DeviceDetailDto data;

        /// 接口唯一识别
        public static string _ID = "getDeviceRelevantState";
        /// <summary>
        /// _proURLs path under /ai/ability, the same segment that S_GetOpenAiPackageDevicePage
        /// uses.
        /// </summary>
        public static string _URL = _proURLs + "/ai/ability/getDeviceRelevantState";
    };
    #endregion

    #region  获取设备状态
    /// <summary>
    /// 获取设备状态应答
    /// </summary>
    public class S_GetDeviceStatus : NetDataBase
    {
        /// <summary>
        /// Plain bool, so a false here cannot be told apart from a value that was never set. The
        /// same holds for cloudStatus.
        /// </summary>
        public bool onlineStatus;
        public string deviceCode;
        /// <summary>
        /// int?, so it stays null until assigned, unlike the bool fields around it, which default
        /// to false.
        /// </summary>
        public int? bindStatus;
        public bool cloudStatus;

        /// 接口唯一识别
        public static string _ID = "getDeviceStatus";
        /// <summary>
        /// _proURLs /device path. S_GetRegionalInvasionDeviceStatus uses the same getDeviceStatus
        /// tail under a different prefix and segment.
        /// </summary>
        public static string _URL = _proURLs + "/device/getDeviceStatus";
    };
    #endregion

    #region 查询设备是否开启报警和录像开关
    /// <summary>
    /// 查询设备是否开启报警和录像开关应答
    /// </summary>
    public class S_GetDeviceSwitch : NetDataBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<ResponseModel.AlertDeviceSwitchSearchDto> data;

        /// 接口唯一识别
        public static string _ID = "getDeviceSwitch";
        /// <summary>
        /// In the /alert/conf family, this read sits next to the S_UpdateDeviceSwitch write, which
        /// uses the same prefix.
        /// </summary>
        public static string _URL = _proURLs + "/alert/conf/getDeviceSwitch";
    };
    #endregion

    #region 查询分组下设备数量统计
    /// <summary>
    /// 查询分组下设备数量统计应答
    /// </summary>
    public class S_GetDeviceUserCount : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.BcUserCountInfo data;

        /// 接口唯一识别
        public static string _ID = "getDeviceUserCount";
        /// <summary>
        /// Uses the _aiproURLs /group segment, while S_SaveGroup uses the same segment name under
        /// _proURLs.
        /// </summary>
        public static string _URL = _aiproURLs + "/group/getDeviceUserCount";
    };
    #endregion

    #region 获取人脸设备列表
    /// <summary>
    /// 获取人脸设备列表应答
    /// </summary>
    public class S_GetFaceAIDeviceList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.NetDataDeviceList[] deviceList;

        /// 接口唯一识别
        public static string _ID = "getFaceAIDeviceList";
        /// <summary>
        /// The _ID says face AI, but the path is /devicePro/getDeviceList. deviceList is an array
        /// here but a List in S_GetDeviceList.
        /// </summary>
        public static string _URL = _proURLs + "/devicePro/getDeviceList";
    };
    #endregion

    #region 获取人脸设备树
    /// <summary>
    /// 获取人脸设备树应答
    /// </summary>
    public class S_GetFaceAIDeviceTree : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.NetDataDeviceTree[] reginWithGroupList;

        /// 接口唯一识别
        public static string _ID = "getFaceAIReginWithGroupList";
        /// <summary>
        /// _ID (getFaceAIReginWithGroupList) differs from the path tail getReginWithGroupList. Each
        /// element is a NetDataDeviceTree.
        /// </summary>
        public static string _URL = _proURLs + "/groupPro/getReginWithGroupList";
    };
    #endregion
    #region 获取设备图转档图像列表
    /// <summary>
    /// 获取设备图转档图像列表应答
    /// </summary>
    public class S_GetFaceCapture : NetDataBase
    {
        /// <summary>
        /// total and num are separate int counts and default to 0 when unset.
        /// </summary>
        public int total;
        public int num;
        /// <summary>
        /// sortArr is a single string here, while S_GetPictureList declares it as
        /// List&lt;string&gt;. Code shared between the two cannot treat the field alike.
        /// </summary>
        public string sortArr;
        public string deviceCode;
        /// <summary>
        /// body uses the same PicInfo element type as S_GetPictureList, and is null until assigned.
        /// </summary>
        public List<PicInfo> body;

        /// 接口唯一识别
        public static string _ID = "catchPat";
        /// <summary>
        /// _ID "catchPat" matches the path tail, not the class name.
        /// </summary>
        public static string _URL = _aiproURLs + "/car/catchPat";
    };
    #endregion

    #region 查询人脸开关相关数据
    /// <summary>
    /// 查询人脸开关相关数据应答
    /// </summary>
    public class S_GetFaceControl : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.GetFaceControl data;

        /// 接口唯一识别
        public static string _ID = "getFaceControl";
        /// <summary>
        /// Single GetFaceControl result. The next region, with the same heading, returns the list
        /// form GetFaceControlList.
        /// </summary>
        public static string _URL = _aiproURLs + "/face/getFaceControl";
    };
    #endregion

    #region 查询人脸开关相关数据
    /// <summary>
    /// 查询人脸开关相关数据应答
    /// </summary>
    public class S_GetFaceControlList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.GetFaceControlList data;

        /// 接口唯一识别
        public static string _ID = "getFaceControlList";
        /// <summary>
        /// Same /face segment as S_GetFaceControl, but the payload type is GetFaceControlList.
        /// </summary>
        public static string _URL = _aiproURLs + "/face/getFaceControlList";
    };
    #endregion

    #region 获取黑白名单人脸图片与备注
    /*照片单条查看*/

    /// <summary>
    /// 照片单条查看应答
    /// </summary>
    public class S_GetFaceDetail : NetDataBase
    {
        /// <summary>
        /// id is a string on this response, unlike the numeric ids in UserRoleRespDto.
        /// </summary>
        public string id;
        public string userName;
        /// <summary>
        /// APP-账号
        /// </summary>
        public string remark;
        /// <summary>
        /// 图片Ul
        /// </summary>
        public string imageUrl;
        /// <summary>
        /// status is an int with no stated meaning and reads 0 when unset.
        /// </summary>
        public int status;

        /// 接口唯一识别
        public static string _ID = "getFaceDetail";
        /// <summary>
        /// Path /face/getFaceDetail under _aiproURLs, alongside getFaceControl,
        /// getFaceListByAccount and sendFace.
        /// </summary>
        public static string _URL = _aiproURLs + "/face/getFaceDetail";
    };
    #endregion

    #region   查询企业账号列表
    /// <summary>
    /// 查询企业账号列表应答
    /// </summary>
    public class S_GetFaceListByAccount : NetDataBase
    {

        /// <summary>
        /// data is one GetFaceListByAccountList object, not a bare list.
        /// </summary>
        public ResponseModel.GetFaceListByAccountList data;

        /// 接口唯一识别
        public static string _ID = "getFaceListByAccount";
        /// <summary>
        /// _aiproURLs /face path. The heading above the class names an account list query.
        /// </summary>
        public static string _URL = _aiproURLs + "/face/getFaceListByAccount";
    };
    #endregion

    #region 人形属性配置接口功能
    /// <summary>
    /// 人形属性配置接口功能应答
    /// </summary>
    public class S_GetFaceSwitch : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public int status;

        /// 接口唯一识别
        public static string _ID = "getFaceSwitch";
        /// <summary>
        /// The whole result is a single int status with no data wrapper. It sits under _proURLs
        /// /ai, not under the _aiproURLs /face paths.
        /// </summary>
        public static string _URL = _proURLs + "/ai/getFaceSwitch";
    };
    #endregion

    #region 查询媒体信息

    /// <summary>
    /// 查询媒体信息应答
    /// </summary>
    public class S_GetMediaInfo : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.GetMediaInfo data;

        /// 接口唯一识别
        public static string _ID = "getMediaInfo";
        /// <summary>
        /// S_GetMediaInfo and S_GetMediaInfoService both fetch media info, but they use different
        /// prefixes and paths (_aiproURLs /media against _proURLs /sigtran) and different payload
        /// types.
        /// </summary>
        public static string _URL = _aiproURLs + "/media/getMediaInfo";

    };
    #endregion

    #region 查询媒体信息S_GetMediaInfoService
    /// <summary>
    /// 查询媒体信息应答
    /// </summary>
    public class S_GetMediaInfoService : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataGetMediaInfo data;

        /// 接口唯一识别
        public static string _ID = "getMediaInfoService";
        /// <summary>
        /// The payload is NetDataGetMediaInfo, declared just below, rather than a ResponseModel
        /// type.
        /// </summary>
        public static string _URL = _proURLs + "/sigtran/getMediaInfo";
    };

    /// <summary>
    /// 结果对象
    /// </summary>
    public class NetDataGetMediaInfo
    {
        /// <summary>
        /// AccessToken
        /// </summary>
        public string AccessToken;

        ///<summary>
        /// 媒体流服务器IP
        ///</summary> 
        public string MediaIP;

        ///<summary>
        /// 媒体流服务端口号
        ///</summary>
        public string MediaPort;

        ///<summary>
        /// 媒体通道信号Id
        ///</summary>
        public string ResourceID;

        ///<summary>
        /// 加密类型
        /// 通用媒体加密算法：0-加密，1-不加密
        /// 设备专用媒体加密算法：0-标准，1-简易，2-算法不可逆加密,3-混合加密,4-AES128 加密
        ///</summary>
        public string EncType;

        ///<summary>
        /// 加密密钥
        ///</summary>
        public string EncKey;

        ///<summary>
        /// 加密负载
        ///</summary>
        public string EncLoad;

        /// <summary>
        /// Every member of NetDataGetMediaInfo is a string, including port, encryption type and
        /// expiration. Any numeric comparison, such as EncType against 4, needs parsing first.
        /// </summary>
        public string DevEncType;

        /// <summary>
        /// Stored as received, with no decoding or validation in this class.
        /// </summary>
        public string DevEncKey;

        /// <summary>
        /// Undocumented like DevEncType and DevEncKey, and likewise a plain string.
        /// </summary>
        public string DevEncLoad;
        /// <summary>
        /// 媒体流服务器IPv6地址
        /// </summary>
        public string MediaIPv6;

        /// <summary>
        /// 媒体信令有效期
        /// </summary>
        public string Expiration;

    };
    #endregion


    #region 查询媒体服务器列表
    /// <summary>
    /// 查询媒体服务器列表应答
    /// </summary>
    public class S_GetMediaList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.GetMediaList data;
        /// 接口唯一识别
        public static string _ID = "getMediaList";
        /// <summary>
        /// Media server list from _aiproURLs /media, next to getMediaInfo.
        /// </summary>
        public static string _URL = _aiproURLs + "/media/getMediaList";
    };
    #endregion

    #region 查询菜单列表
    /// <summary>
    /// 查询菜单列表应答
    /// </summary>
    public class S_GetMenuList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<ResponseModel.NetDataMenuList> data;

        /// 接口唯一识别
        public static string _ID = "menuList";
        /// <summary>
        /// _ID "menuList" is the path tail, not "getMenuList".
        /// </summary>
        public static string _URL = _proURLs + "/outter/menuList";
    };
    #endregion

    #region 查询菜单跳转功能
    /// <summary>
    /// 查询菜单跳转功能应答
    /// </summary>
    public class S_GetMenuUrl : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public string data;

        /// 接口唯一识别
        public static string _ID = "getMenuUrl";
        /// <summary>
        /// data is a bare string, as in S_GetVcpCameraUrl, and is null until assigned.
        /// </summary>
        public static string _URL = _proURLs + "/outter/getMenuUrl";
    };
    #endregion

    #region 获取设备预警消息
    /// <summary>
    /// 获取车牌感知中心预警消息应答
    /// </summary>
    public class S_GetMsgCenterCarAlarmMsg : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "getMsgCenterCarAlarmMsg";
        /// <summary>
        /// No payload field is declared. The _ID carries a msgCenter prefix that the path does not.
        /// </summary>
        public static string _URL = _aiproURLs + "/car/getCarAlarmMsg";
    };

    #endregion

    #region 获取预警消息
    /// <summary>
    /// 获取人脸预警消息应答
    /// </summary>
    public class S_GetMsgCenterFaceAlarmMsg : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "getMsgCenterFaceAlarmMsg";
        /// <summary>
        /// Face counterpart of S_GetMsgCenterCarAlarmMsg under /face, also with no payload field.
        /// </summary>
        public static string _URL = _aiproURLs + "/face/getAlarmMsg";
    };

    #endregion    

    #region 获取区域自定义
    /// <summary>
    /// 获取区域自定义应答
    /// </summary>
    public class S_GetMsgCenterRegionalMsg : NetDataBase
    {
        /// <summary>
        /// 返回结果列表
        /// </summary>
        public GetMsgCenterRegionalMsg data;

        /// 接口唯一识别
        public static string _ID = "getRegionalMsgs";
        /// <summary>
        /// _ID "getRegionalMsgs" matches the path tail. The result is nested one level down in
        /// GetMsgCenterRegionalMsg.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegionalMsgs";
    };

    /// <summary>
    /// Paged result for S_GetMsgCenterRegionalMsg. Items live in msgList and the paging counters
    /// sit beside it.
    /// </summary>
    public class GetMsgCenterRegionalMsg
    {
        /// <summary>
        /// null until assigned. An empty page and a missing list are therefore different states.
        /// </summary>
        public List<NetDataGetRegionalMsgDto> msgList;
        public int pageNo;
        public int pageSize;
        /// <summary>
        /// totalPage and totalCount are both stored as received; neither is derived from the other
        /// or from msgList.Count.
        /// </summary>
        public int totalPage;
        public int totalCount;
    };
    /// <summary>
    /// One regional message entry: device identity plus alarmTime.
    /// </summary>
    public class NetDataGetRegionalMsgDto
    {
        public string deviceName;
        /// <summary>
        /// deviceCode is a string, as in the other device entries in this file.
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// /	报警时间
        /// </summary>
        public string alarmTime;
    };
    #endregion

    #region 客户端消息推送配置获取

    /// <summary>
    /// 客户端消息推送配置获取应答
    /// </summary>
    public class S_GetMsgPushConfig : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.AlertUserConfAttrDto data;

        /// 接口唯一识别
        public static string _ID = "getAlertUserConfAttr";
        /// <summary>
        /// _ID "getAlertUserConfAttr" is the path tail, not the class name. S_SetMsgPushConfig
        /// writes the matching update path.
        /// </summary>
        public static string _URL = _proURLs + "/alert/conf/getAlertUserConfAttr";
    };
    #endregion

    #region 获取人形布控的设备列表
    /// <summary>
    /// 获取人形布控的设备列表应答
    /// </summary>
    public class S_GetOpenAiPackageDevicePage : NetDataBase
    {
        /// <summary>
        /// ResponseModel.AI.PageDto is a different type from ResponseModel.PageDto, which
        /// S_GetPassengerFlowDeviceList and S_GetPatrolDeviceList use.
        /// </summary>
        public ResponseModel.AI.PageDto data;

        /// 接口唯一识别
        public static string _ID = "getOpenAiPackageDevicePage";
        /// <summary>
        /// Same /ai/ability segment under _proURLs as S_GetDeviceRelevantState.
        /// </summary>
        public static string _URL = _proURLs + "/ai/ability/getOpenAiPackageDevicePage";
    };
    #endregion

    #region 查詢p2p登录入口
    /// <summary>
    /// Base for the P2P code response. Its field initializers run on every construction, before any
    /// derived constructor body, so each instance gets its own nonce and timestamp.
    /// </summary>
    public class NetDataSDKModel : NetDataBase
    {
        /// <summary>
        /// body has no initializer and so starts null, while method, params_1 and signature start
        /// as empty strings.
        /// </summary>
        public string body;

        public string method = "";

        /// <summary>
        /// Evaluated once per instance, so two objects built back to back each make their own
        /// GuidTo16String call.
        /// </summary>
        public string nonce = ConnectSDKHelper.GuidTo16String();

        /// <summary>
        /// Captured when the object is built, not when it is used. An instance kept around and used
        /// later still carries the earlier timestamp.
        /// </summary>
        public long timestamp = ConnectSDKHelper.GetTimeStamp();

        public string params_1 = "";

        /// <summary>
        /// Starts empty; this class never assigns it.
        /// </summary>
        public string signature = "";
    };

    /// <summary>
    /// Each new instance advances the shared static SeqId. The base initializers for nonce and
    /// timestamp run before this constructor body.
    /// </summary>
    public class S_GetP2PCode : NetDataSDKModel
    {
        /// <summary>
        /// Holds the SignaureInfo payload, declared below. It is null until assigned.
        /// </summary>
        public SignaureInfo data;

        /// <summary>
        /// SeqId is static, so the counter is shared by all instances, not kept per object.
        /// </summary>
        public S_GetP2PCode()
        {
            // Pre-increment, then compare. From the initial 200000, the first instance sets SeqId
            // to 200001. The instance that pushes it to 300001 resets it to 200001. While SeqId is
            // changed only here, it stays within 200001..300000 after each construction.
            if (++SeqId > 300000)
            {
                // The reset goes to 200001, not to the initial 200000, so the value 200000 appears
                // only before the first construction.
                SeqId = 200001;
            }
        }

        /// <summary>
        /// 命令ID，每创建一次自加1，值为200001到300000，循环
        /// </summary>
        public static int SeqId = 200000;

        /// <summary>
        /// 接口唯一识别
        /// </summary>
        public static string _ID = "ZJ_GetP2PCode";

        /// <summary>
        /// _proURLs /device path, the same segment as getDeviceFullPath and getDeviceStatus.
        /// </summary>
        public static string _URL = _proURLs + "/device/getP2PCode";
    };

    /// <summary>
    /// Payload of S_GetP2PCode. Every member is a string.
    /// </summary>
    public class SignaureInfo
    {
        public string method;
        /// <summary>
        /// seqId is a string here, while S_GetP2PCode.SeqId is an int, so comparing the two needs a
        /// conversion.
        /// </summary>
        public string seqId;
        public string openId;
        public string checkCode;
        /// <summary>
        /// expiration is a string; any time arithmetic on it requires parsing.
        /// </summary>
        public string expiration;
    };
    #endregion	

    #region 客流统计设备列表信息

    /// <summary>
    /// 客流统计设备列表信息应答
    /// </summary>
    public class S_GetPassengerFlowDeviceList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.PageDto data;

        /// 接口唯一识别
        public static string _ID = "getPassengerFlowDeviceList";
        /// <summary>
        /// _ID "getPassengerFlowDeviceList" while the path tail is queryDeviceByPage.
        /// </summary>
        public static string _URL = _aiproURLs + "/passengerFlow/queryDeviceByPage";
    };
    #endregion

    #region 查询客流统计数据
    /// <summary>
    /// 查询客流统计数据应答
    /// </summary>
    public class S_GetPassengerFlowMsg : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.AiFunction data;

        /// 接口唯一识别
        public static string _ID = "getPassengerFlowMsg";
        /// <summary>
        /// Shares the exact URL and AiFunction payload with S_GetDailyPassengerFlowMsg.
        /// </summary>
        public static string _URL = _aiproURLs + "/passengerFlow/queryStatistics";
    };
    #endregion

    #region 巡更设备列表
    /// <summary>
    /// 巡更设备列表应答
    /// </summary>
    public class S_GetPatrolDeviceList : NetDataBase
    {
        /// <summary>
        /// Same ResponseModel.PageDto type as S_GetPassengerFlowDeviceList.
        /// </summary>
        public ResponseModel.PageDto data;

        /// 接口唯一识别
        public static string _ID = "getInspectionDeviceList";
        /// <summary>
        /// This path begins queryDeviceRound..., while S_GetInspectionMsg uses
        /// selectDeviceRound...; the two URLs are distinct strings.
        /// </summary>
        public static string _URL = _aiproURLs + "/deviceRound/queryDeviceRoundDataXygjByPage";
    };
    #endregion

    #region  获取设备图片列表

    /// <summary>
    /// 获取设备图片列表应答
    /// </summary>
    public class S_GetPictureList : NetDataBase
    {
        /// <summary>
        /// total and num default to 0. deviceCode identifies the device the picture list belongs
        /// to.
        /// </summary>
        public int total;
        public int num;
        public string deviceCode;
        /// <summary>
        /// sortArr is a List&lt;string&gt; here, unlike the single string in S_GetFaceCapture.
        /// </summary>
        public List<string> sortArr;
        public List<PicInfo> body;

        /// 接口唯一识别
        public static string _ID = "getPictureList";
        /// <summary>
        /// _aiproURLs /car path next to catchPat and getSignature.
        /// </summary>
        public static string _URL = _aiproURLs + "/car/getPictureList";
    };
    #endregion

    #region 查看分组下设备数量统计 +分组下设备列表 +端云互通数量统计 +分享开关
    /// <summary>
    /// 查看分组下设备数量统计 +分组下设备列表 +端云互通数量统计 +分享开关应答
    /// </summary>
    public class S_GetReginWithList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<NetDataReginWithList> reginWithGroupList;

        /// 接口唯一识别
        public static string _ID = "getReginWithList";
        /// <summary>
        /// The result field is named reginWithGroupList, not data, and holds NetDataReginWithList
        /// entries.
        /// </summary>
        public static string _URL = _proURLs + "/region/getReginWithList";
    };

    /// <summary>
    /// 查看分组下设备数量统计 +分组下设备列表 +端云互通数量统计 +分享开关结果
    /// </summary>
    public class NetDataReginWithList
    {
        /// <summary>
        /// 0 表示云眼，1 表示云存储
        /// </summary>
        public int regionType;
        /// <summary>
        /// id and name are strings, while regionType and havDevice are ints that default to 0.
        /// </summary>
        public string id;
        public string name;
        /// <summary>
        /// havDevice is an int, not a bool, so any non-zero value has to be interpreted by the
        /// caller.
        /// </summary>
        public int havDevice;
        /// <summary>
        /// 2不是自己共享过来的 comeFrom
        /// </summary>
        public string regionCode;
        /// <summary>
        /// Kept separately from regionCode, whose own comment ties it to entries shared in from
        /// elsewhere.
        /// </summary>
        public string realRegionCode;
        /// <summary>
        /// level and treeType are int?, so null stays distinct from 0.
        /// </summary>
        public int? level;
        public int? treeType;
        /// <summary>
        /// Plain bool, so it reads false when unset.
        /// </summary>
        public bool hasChildren;
        /// <summary>
        /// 标签名称
        /// </summary>
        public string tagName;
        /// <summary>
        /// 根节点名称
        /// </summary>
        public string rootName;
    };

    /// <summary>
    /// Counts are strings, so adding "3" and "4" with + gives "34". They need parsing to int before
    /// any sum.
    /// </summary>
    public class NetDataStatisticDto
    {
        /// <summary>
        /// 分组下所有的设备数量
        /// </summary>
        public string deviceCount;
        /// <summary>
        /// 分组下在线设备数
        /// </summary>
        public string onlineDeviceCount;
        /// <summary>
        /// 分组编码
        /// </summary>
        public string regionCode;
    };

    /// <summary>
    /// /查询分配组下设备数量统计返回
    /// </summary>
    public class NetDataDeviceCountDto
    {
        /// <summary>
        /// 设备数量
        /// </summary>
        public string deviceCount;
        /// <summary>
        /// 云存储服务器分组Id
        /// </summary>
        public string regionId;
    };
    /// <summary>
    /// deviceCount is again a string, paired with regionCode instead of the regionId used in
    /// NetDataDeviceCountDto.
    /// </summary>
    public class RegionDeviceCountDto
    {
        /// <summary>
        /// 设备数量
        /// </summary>
        public string deviceCount;
        /// <summary>
        /// 分组Id
        /// </summary>
        public string regionCode;
    };
    /// <summary>
    /// onlineCount is a string, as with the other count classes in this region.
    /// </summary>
    public class DeviceOnlineCountDto
    {
        /// <summary>
        /// 在线设备数量
        /// </summary>
        public string onlineCount;
        /// <summary>
        /// 分组Id
        /// </summary>
        public string regionCode;
    };

    #endregion

    #region 查看当前行政区划所包含的背景图片和围栏信息
    /// <summary>
    /// 查看当前行政区划所包含的背景图片和围栏信息应答
    /// </summary>
    public class S_GetRegion : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataGetRegion data;

        /// 接口唯一识别
        public static string _ID = "getRegion";
        /// <summary>
        /// The payload type NetDataGetRegion is declared right below. S_SetRegion writes the same
        /// data through the setRegion path.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegion";

    };
    #endregion

    #region 查看当前行政区划所包含的背景图片和围栏信息结果
    /// <summary>
    /// 查看当前行政区划所包含的背景图片和围栏信息结果
    /// </summary>
    public class NetDataGetRegion
    {
        /// <summary>
        /// The nested fence geometry. It is null if never assigned, and interUrl and rtspUrl are
        /// independent of it.
        /// </summary>
        public NetDataFencePoints fencePoints;
        /// <summary>
        /// 区域位置信息
        /// </summary>
        public string interUrl;
        /// <summary>
        /// /背景图片
        /// </summary>
        public string rtspUrl;
    };
    #endregion
    #region
    /// <summary>
    /// Fence geometry container.
    /// </summary>
    public class NetDataFencePoints
    {
        /// <summary>
        /// RegionNum is stored apart from Regions, so it is not tied to Regions.Count.
        /// </summary>
        public int RegionNum;

        /// <summary>
        /// Each entry is a NetDataRegions with its own id and point list.
        /// </summary>
        public List<NetDataRegions> Regions;
    };

    public class NetDataRegions
    {
        /// <summary>
        /// RegionId is a string key. Fields here use PascalCase, unlike most classes in this file.
        /// </summary>
        public string RegionId;

        /// <summary>
        /// Ordered point list for one region.
        /// </summary>
        public List<NetDataRegionPoints> RegionPoints;
    };

    /// <summary>
    /// One fence vertex. Both coordinates are strings and need parsing before any geometry.
    /// </summary>
    public class NetDataRegionPoints
    {
        /// <summary>
        /// 围栏坐标X
        /// </summary>
        public string x;
        /// <summary>
        /// 围栏坐标Y
        /// </summary>
        public string y;
    };

    #endregion

    #region 查询启用了订阅服务的设备列表
    /// <summary>
    /// 查询启用了订阅服务的设备列表应答
    /// </summary>
    public class S_GetRegionalInvasionDevices : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataRegionalInvasionDevicesByPage data;

        /// 接口唯一识别
        public static string _ID = "getRegionalInvasionDevices";
        /// <summary>
        /// The payload is NetDataRegionalInvasionDevicesByPage, declared just below.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getRegionalInvasionDevices";
    };

    /// <summary>
    /// The same four paging values as GetMsgCenterRegionalMsg, in a different order, with the list
    /// named deviceList.
    /// </summary>
    public class NetDataRegionalInvasionDevicesByPage
    {
        public int pageSize;
        public int pageNo;
        /// <summary>
        /// totalCount and totalPage are stored as received, not computed here.
        /// </summary>
        public int totalCount;
        public int totalPage;
        /// <summary>
        /// /	设备列表
        /// </summary>
        public List<NetDataRegionalInvasionDeviceList> deviceList;
    };

    /// <summary>
    /// One device row with its subscription flag.
    /// </summary>
    public class NetDataRegionalInvasionDeviceList
    {
        public string deviceName;
        /// <summary>
        /// deviceCode is a string key, as in the other device entries.
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// 订阅状态：1 已订阅;0 未订阅
        /// </summary>
        public int newsSubscription;
    };
    #endregion

    #region  获取设备开关状态
    /// <summary>
    /// 获取设备开关状态应答
    /// </summary>
    public class S_GetRegionalInvasionDeviceStatus : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataRegionalInvasionDeviceStatus data;

        /// 接口唯一识别
        public static string _ID = "getRegionalInvasionDeviceStatus";
        /// <summary>
        /// The path tail getDeviceStatus matches S_GetDeviceStatus, but this one is under
        /// _aiproURLs /RegionalInvasion, not _proURLs /device, and has a different payload.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/getDeviceStatus";
    };
    /// <summary>
    /// Payload of S_GetRegionalInvasionDeviceStatus: the device code and one int status.
    /// </summary>
    public class NetDataRegionalInvasionDeviceStatus
    {
        /// <summary>
        /// Identifies which device the status belongs to.
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// /新闻订阅开关，1 已订阅;0 未订阅
        /// </summary>
        public int status;
    };
    #endregion

    #region  云端查询分组下的设备
    /// <summary>
    /// 云端查询分组下的设备应答
    /// </summary>
    public class S_GetShareDeviceList : NetDataBase
    {
        /// <summary>
        /// 返回结果s
        /// </summary>
        public List<ResponseModel.NetDataShareDevice> data;

        /// 接口唯一识别
        public static string _ID = "getShareDeviceList";
        /// <summary>
        /// _proAppURLs /share path, the same prefix and segment as S_RemoveShare.
        /// </summary>
        public static string _URL = _proAppURLs + "/share/device/getShareDeviceList";
    };
    #endregion

    #region 获取车牌图片签名URL列表
    /// <summary>
    /// 获取车牌图片签名URL列表应答
    /// </summary>
    public class S_GetSignature : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "getSignature";
        /// <summary>
        /// No payload field is declared, although the region names a URL list.
        /// </summary>
        public static string _URL = _aiproURLs + "/car/getSignature";
    };


    #endregion

    #region 时间轴录像下云端请求获取 企业版获取最近录像地址
    /// <summary>
    /// 时间轴录像下云端请求获取 企业版获取最近录像地址应答
    /// </summary>
    public class S_GetTimeRecordUrl : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.NetDataLocalRecordUrl data;

        /// 接口唯一识别
        public static string _ID = "getTimeRecordUrl";
        /// <summary>
        /// _ID "getTimeRecordUrl" differs from the path tail getRecordUrl. The payload type differs
        /// from S_ListRecord's NetDataLocalRecord.
        /// </summary>
        public static string _URL = _proURLs + "/record/getRecordUrl";
    };
    #endregion

    #region 查询用户下联级列表信息
    /// <summary>
    /// 查询用户下联级列表信息应答
    /// </summary>
    public class S_GetUserCascadeInfo : NetDataBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<ResponseModel.CascadeCodeInfo> cascadeCodeInfoList;

        /// 接口唯一识别
        public static string _ID = "getUserCascadeInfo";
        /// <summary>
        /// Result field named cascadeCodeInfoList rather than data.
        /// </summary>
        public static string _URL = _proURLs + "/user/getUserCascadeInfo";
    };
    #endregion

    #region 获取联级编码信息 根据用户编号获取用户下 联级信息列表
    /// <summary>
    /// 获取联级编码信息 根据用户编号获取用户下 联级信息列表应答
    /// </summary>
    public class S_GetUserCascadeInfoList : NetDataBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public ResponseModel.CasacdeCodeNew data;

        /// 接口唯一识别
        public static string _ID = "getUserCascadeInfoList";
        /// <summary>
        /// A different path (/cascade) and a different payload type (CasacdeCodeNew) from
        /// S_GetUserCascadeInfo.
        /// </summary>
        public static string _URL = _proURLs + "/cascade/getUserCascadeInfoList";
    };
    #endregion

    #region  获取用户角色列表
    /// <summary>
    /// 获取用户角色列表应答
    /// </summary>
    public class S_GetUserRoles : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<UserRoleRespDto> data;

        /// 接口唯一识别
        public static string _ID = "getUserRoles";
        /// <summary>
        /// data is a List of UserRoleRespDto, declared just below.
        /// </summary>
        public static string _URL = _proURLs + "/user/getUserRoles";
    };

    /// <summary>
    /// 查询角色信息应答
    /// </summary>
    public class UserRoleRespDto
    {
        /// <summary>
        /// 角色Id
        /// </summary>
        public long roleId;
        /// <summary>
        /// 角色名称
        /// </summary>
        public string roleName;
        /// <summary>
        /// 角色类型 0,家庭1企业
        /// </summary>
        public int roleType;
        /// <summary>
        /// 公司电话
        /// </summary>
        public string entPhone;
    };
    #endregion

    #region 外部系统调用查询视频播放页面URI
    /// <summary>
    /// 获得播放地址应答
    /// </summary>
    public class S_GetVcpCameraUrl : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public string data;

        /// 接口唯一识别
        public static string _ID = "getVcpCameraUrl";
        /// <summary>
        /// data is a bare string, like S_GetMenuUrl, under the same /outter segment.
        /// </summary>
        public static string _URL = _proURLs + "/outter/getVcpCameraUrl";
    };
    #endregion

    #region  接口插入设备能力与配置点
    /// <summary>
    /// P2P免密设备上配置常用点接口/设备能力点配置接口例
    /// </summary>
    public class S_InsertOrUpdateDeviceAbilityAndConfig : NetDataBase
    {
        /// <summary>
        /// Empty parameterless constructor; it adds nothing to construction.
        /// </summary>
        public S_InsertOrUpdateDeviceAbilityAndConfig()
        {
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public static string _ID = "insertOrUpdateDeviceAbilityAndConfig";

        /// <summary>
        /// _ID and path tail are the same string. No payload field is declared.
        /// </summary>
        public static string _URL = _proURLs + "/device/insertOrUpdateDeviceAbilityAndConfig";
    };
    #endregion

    #region 获取本地录像片段
    /// <summary>
    /// 获取本地录像片段应答
    /// </summary>
    public class S_ListRecord : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.NetDataLocalRecord[] data;

        /// 接口唯一识别
        public static string _ID = "listRecord";
        /// <summary>
        /// data is an array of NetDataLocalRecord, under the same /record segment as
        /// S_GetTimeRecordUrl.
        /// </summary>
        public static string _URL = _proURLs + "/record/listRecord";
    };
    #endregion

    #region 设置车牌预警处理方式
    /// <summary>
    /// 设置车牌预警处理方式应答
    /// </summary>
    public class S_ModifyCarStatus : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "modifyCarStatus";
        /// <summary>
        /// No payload field. The _aiproURLs /car path sets the handling state.
        /// </summary>
        public static string _URL = _aiproURLs + "/car/modifyCarStatus";
    };
    #endregion

    #region 移动分组下设备
    /// <summary>
    /// 移动分组下设备
    /// </summary>
    public class S_MoveGroupDeviceInfo : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "moveGroupDeviceInfo";
        /// <summary>
        /// _aiproURLs /group path. No payload field.
        /// </summary>
        public static string _URL = _aiproURLs + "/group/moveGroupDeviceInfo";
    };
    #endregion

    #region  查询设备列表
    /// <summary>
    /// 查询设备列表应答
    /// </summary>
    public class S_QueryDeviceList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<NetDataQueryDeviceList> data;

        /// 接口唯一识别
        public static string _ID = "queryDeviceList";
        /// <summary>
        /// _proURLs /es path, the same segment as S_QueryRegionList.
        /// </summary>
        public static string _URL = _proURLs + "/es/queryDeviceList";
    };

    /// <summary>
    /// One device row. deviceSource, fwVersion and sourceTypeFlag are non-nullable ints, so an
    /// unset value reads as 0, while the status flags are bool? and read null.
    /// </summary>
    public class NetDataQueryDeviceList
    {
        /// <summary>
        /// 设备编号
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 为排序预留secondDeviceName	true	object	名称的拼音
        /// </summary>
        public object sortArr;
        /// <summary>
        /// 纬度
        /// </summary>
        public string latitude;
        /// <summary>
        /// 经度
        /// </summary>
        public string longitude;
        /// <summary>
        /// 在线状态 true 在线
        /// </summary>
        public bool? onlineStatus;
        /// <summary>
        /// 云存储状态 true 开启
        /// </summary>
        public bool? cloudStatus;
        /// <summary>
        /// 图片云存储状态 true 开启
        /// </summary>
        public bool? picCloudStatus;
        /// <summary>
        /// 厂家类型 0.未知，1.小鱼，2.首航，3.hik，4.宇视
        /// </summary>
        public int deviceSource;
        /// <summary>
        /// 固件版本
        /// </summary>
        public int fwVersion;
        /// <summary>
        /// 通过设备序列号判断出来的设备类型0 绑定设备 1云服务，2共享设备
        /// </summary>
        public int sourceTypeFlag;
    };
    #endregion

    #region 查询分组设备数量
    /// <summary>
    /// 查询分组设备数量应答
    /// </summary>
    public class S_QueryGroupDeviceCount : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ResponseModel.QueryGroupDeviceCount data;

        /// 接口唯一识别
        public static string _ID = "queryGroupDeviceCount";
        /// <summary>
        /// _aiproURLs /group path with a ResponseModel.QueryGroupDeviceCount payload.
        /// </summary>
        public static string _URL = _aiproURLs + "/group/queryGroupDeviceCount";
    };
    #endregion

    #region 查询区域列表信息
    /// <summary>
    /// 区域列表信息应答
    /// </summary>
    public class S_QueryRegionList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public List<NetDataQueryRegionList> data;

        /// 接口唯一识别
        public static string _ID = "queryRegionList";
        /// <summary>
        /// Same /es segment as S_QueryDeviceList, returning region rows instead of device rows.
        /// </summary>
        public static string _URL = _proURLs + "/es/queryRegionList";
    };

    /// <summary>
    /// id and regionCode are both strings and kept as separate fields. sortArr is typed object, so
    /// its shape is not fixed here.
    /// </summary>
    public class NetDataQueryRegionList
    {
        /// <summary>
        /// 区域编号
        /// </summary>
        public string regionCode;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string name;
        /// <summary>
        /// 区域id
        /// </summary>
        public string id;
        /// <summary>
        /// 为排序预留secondDeviceName true object 名称的拼音
        /// </summary>
        public object sortArr;
    };
    #endregion

    #region  移云看移动端分组下分页列出设备
    /// <summary>
    /// 移云看移动端分组下分页列出设备应答
    /// </summary>
    public class S_QueryTimePhotoDeviceByPage : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataTimePhotoDeviceByPage data;

        /// 接口唯一识别
        public static string _ID = "queryTimePhotoDeviceByPage";
        /// <summary>
        /// _aiproURLs /timePhoto path, shared with the two time-photo requests below.
        /// </summary>
        public static string _URL = _aiproURLs + "/timePhoto/queryTimePhotoDeviceByPage";
    };

    /// <summary>
    /// Paged wrapper: pageNo, pageSize, totalCount and totalPage sit beside the item list.
    /// </summary>
    public class NetDataTimePhotoDeviceByPage
    {
        public int pageNo;
        public int pageSize;
        public int totalCount;
        /// <summary>
        /// Stored as received, not derived from totalCount and pageSize.
        /// </summary>
        public int totalPage;
        /// <summary>
        /// null until assigned, distinct from an empty page.
        /// </summary>
        public List<NetDataTimePhotoDevice> list;
    };

    /// <summary>
    /// Minimal device entry, name and code only.
    /// </summary>
    public class NetDataTimePhotoDevice
    {
        public string deviceName;
        /// <summary>
        /// deviceCode is a string key, as elsewhere.
        /// </summary>
        public string deviceCode;
    };
    #endregion

    #region 移云看移动端分组下分页列出录像片段
    /// <summary>
    /// 移云看移动端分组下分页列出录像片段应答
    /// </summary>
    public class S_QueryTimePhotoList : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataQueryTimePhotoList data;

        /// 接口唯一识别
        public static string _ID = "queryTimePhotoList";
        /// <summary>
        /// Returns a NetDataQueryTimePhotoList: one video URL and duration plus the clip list.
        /// </summary>
        public static string _URL = _aiproURLs + "/timePhoto/queryTimePhotoList";
    };

    /// <summary>
    /// videoUrl and videoDuration sit at the top level beside videoList.
    /// </summary>
    public class NetDataQueryTimePhotoList
    {
        public string videoUrl;
        /// <summary>
        /// The duration is a string; arithmetic needs parsing.
        /// </summary>
        public string videoDuration;
        /// <summary>
        /// Each entry is a NetDataTimePhotoList.
        /// </summary>
        public List<NetDataTimePhotoList> videoList;
    };

    /// <summary>
    /// One clip entry. All fields are strings.
    /// </summary>
    public class NetDataTimePhotoList
    {
        public string recordId;
        /// <summary>
        /// dateTime and dateTimeSecond are separate strings; nothing here converts one into the
        /// other.
        /// </summary>
        public string dateTime;
        public string fileName;
        /// <summary>
        /// Kept as a string alongside dateTime.
        /// </summary>
        public string dateTimeSecond;
    };
    #endregion

    #region 移云看移动端按录像片段录像地址列表接口

    /// <summary>
    /// 移云看移动端按录像片段录像地址列表接口应答
    /// </summary>
    public class S_QueryTimePhotoVideo : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataTimePhotoVideo data;

        /// 接口唯一识别
        public static string _ID = "queryTimePhotoVideo";
        /// <summary>
        /// Same /timePhoto segment. The payload holds a single video URL.
        /// </summary>
        public static string _URL = _aiproURLs + "/timePhoto/queryTimePhotoVideo";
    };

    /// <summary>
    /// One video address with its duration and time. All fields are strings.
    /// </summary>
    public class NetDataTimePhotoVideo
    {
        public string videoUrl;
        public string videoDuration;
        /// <summary>
        /// dateTime is a string, as in NetDataTimePhotoList.
        /// </summary>
        public string dateTime;
    };
    #endregion

    #region E.取消分享
    /// <summary>
    /// 取消分享
    /// </summary>
    public class S_RemoveShare : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "removeShare";
        /// <summary>
        /// _proAppURLs /share path. No payload field.
        /// </summary>
        public static string _URL = _proAppURLs + "/share/remove";
    };
    #endregion

    #region 保存我的设备分组信息
    /// <summary>
    /// 分组返回
    /// </summary>
    public class NetDataMyGroupListModel
    {
        /// <summary>
        /// groupId is an int here, while NetDataSaveGroupModel.id below is a string.
        /// </summary>
        public int groupId;
        public string groupName;
        /// <summary>
        /// /设备数量
        /// </summary>
        public int deviceCount;
    };

    /// <summary>
    /// 保存分组应答
    /// </summary>
    public class S_SaveGroup : NetDataBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public NetDataSaveGroupModel data;

        /// 接口唯一识别
        public static string _ID = "saveGroup";
        /// <summary>
        /// _proURLs /group path, not the _aiproURLs /group used by the count and move requests.
        /// </summary>
        public static string _URL = _proURLs + "/group/saveGroup";
    };

    /// <summary>
    /// 新建分组应答
    /// </summary>
    public class NetDataSaveGroupModel
    {
        /// <summary>
        /// 返回数据
        /// </summary>
        public string id;
    };
    #endregion

    #region 新增人脸
    /// <summary>
    /// 新增人脸应答
    /// </summary>
    public class S_SendFace : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "sendFace";
        /// <summary>
        /// No payload field. The /face path adds a face entry.
        /// </summary>
        public static string _URL = _aiproURLs + "/face/sendFace";
    };
    #endregion

    #region 预警消息配置接口
    /// <summary>
    /// 预警消息配置接口应答
    /// </summary>
    public class S_SetAlertMessageConfig : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = typeof(S_SetAlertMessageConfig).ToString();
        /// <summary>
        /// The _ID just above is typeof(...).ToString(), the namespace-qualified type name, so
        /// renaming or moving the class changes that key.
        /// </summary>
        public static string _URL = _proURLs + "/alertPoint/add";
    };
    #endregion

    #region 是否有语音变化请求
    /// <summary>
    /// 是否有语音变化应答
    /// </summary>
    public class S_SetDeviceHaveSound : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "setDeviceHaveSound";
        /// <summary>
        /// _aiproURLs /group path. No payload field.
        /// </summary>
        public static string _URL = _aiproURLs + "/group/setDeviceHaveSound";
    };
    #endregion

    #region 客户端消息推送配置设置
    /// <summary>
    /// 客户端消息推送配置设置应答
    /// </summary>
    public class S_SetMsgPushConfig : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "updateAlertUserConfAttr";
        /// <summary>
        /// Write counterpart of S_GetMsgPushConfig. The _ID matches the path tail
        /// updateAlertUserConfAttr.
        /// </summary>
        public static string _URL = _proURLs + "/alert/conf/updateAlertUserConfAttr";

    };
    #endregion

    #region 设置区域入侵设备新闻订阅开关
    /// <summary>
    /// 设置区域入侵设备新闻订阅开关应答
    /// </summary>
    public class S_SetNewsSubscription : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "setNewsSubscription";
        /// <summary>
        /// Writes the subscription flag that S_GetRegionalInvasionDevices and
        /// S_GetRegionalInvasionDeviceStatus report.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/setNewsSubscription";
    };
    #endregion

    #region 设置摄像头背景图片和围栏信息
    /// <summary>
    /// 设置摄像头背景图片和围栏信息应答
    /// </summary>
    public class S_SetRegion : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "setRegion";
        /// <summary>
        /// Write counterpart of S_GetRegion under the same /RegionalInvasion segment.
        /// </summary>
        public static string _URL = _aiproURLs + "/RegionalInvasion/setRegion";
    };
    #endregion

    #region  设置设备音量开关
    /// <summary>
    /// 设置设备音量开关
    /// </summary>
    public class S_UpdateCameraVolume : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "updateCameraVolume";
        /// <summary>
        /// _proURLs /device path. No payload field.
        /// </summary>
        public static string _URL = _proURLs + "/device/updateCameraVolume";
    };
    #endregion

    #region 更新设备报警和录像开关
    /// <summary>
    /// 更新设备报警和录像开关应答
    /// </summary>
    public class S_UpdateDeviceSwitch : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "updateDeviceSwitch";
        /// <summary>
        /// Write counterpart of S_GetDeviceSwitch in /alert/conf.
        /// </summary>
        public static string _URL = _proURLs + "/alert/conf/updateDeviceSwitch";
    };
    #endregion

    #region 安防兼容
    /// <summary> 获取ODM设备信息返回结果实体 </summary>
    public class GetDeviceAbilityData
    {
        /// <summary>
        /// 1.	存储能力 （ 1：支持 0： 不支持）(检查是否有sd卡）
        /// </summary>
        public int storageAbility;
    }

    /// <summary> 获取ODM设备信息 </summary>
    public class S_ZJ_GetDeviceAbility : NetDataBase
    {
        /// 返回码
        public GetDeviceAbilityData data;

        /// 接口唯一识别
        public static string _ID = typeof(S_ZJ_GetDeviceAbility).ToString();
        /// <summary>
        /// The _ID above is also the full type name from typeof. data is a GetDeviceAbilityData
        /// with a single int storageAbility.
        /// </summary>
        public static string _URL = _proURLs + "/equipment/sdk/ZJ_GetDeviceAbility";
    };
    #endregion

    #region 画面局部放大
    /// <summary>
    /// 画面局部放大应答
    /// </summary>
    public class S_ZoomControl : NetDataBase
    {
        /// 接口唯一识别
        public static string _ID = "zoomControl";
        /// <summary>
        /// _proAppURLs path under /profession. No payload field.
        /// </summary>
        public static string _URL = _proAppURLs + "/profession/setZoom";
    };
    #endregion

    /// <summary>
    /// 获取告警详情列表
    /// </summary>
    public class S_CloudPlayGetAiAlertInfoList : NetDataBase
    {
        /// <summary>
        /// 告警信息列表 N
        /// </summary>
        public ResponseModel.AlertInfoDto[] data;

        /// <summary>
        /// 3.1及以上告警详情列表
        /// </summary>
        public int pageNo;

        /// <summary>
        /// 3.1及以上告警详情列表
        /// </summary>
        public int pageSize;

        /// <summary>
        /// total is an int beside pageNo and pageSize, and defaults to 0 when unset.
        /// </summary>
        public int total;

        /// <summary>
        /// typeof(...).ToString() yields
        /// "IModelDataHandle.NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList", so the key follows
        /// the namespace and class name.
        /// </summary>
        public static string _ID = typeof(S_CloudPlayGetAiAlertInfoList).ToString();

        /// <summary>
        /// Same shape as S_CloudPlayGetAlertInfoListV3 below, but a different path
        /// (getAiAlertInfoList).
        /// </summary>
        public static string _URL = _proURLs + "/alert/alertinfo/getAiAlertInfoList";
    };

    /// <summary>
    /// 获取告警详情列表
    /// </summary>
    public class S_CloudPlayGetAlertInfoListV3 : NetDataBase
    {
        /// <summary>
        /// 告警信息列表
        /// </summary>
        public ResponseModel.AlertInfoDto[] data;

        /// <summary>
        /// 3.1及以上告警详情列表
        /// </summary>
        public int pageNo;

        /// <summary>
        /// 3.1及以上告警详情列表
        /// </summary>
        public int pageSize;

        /// <summary>
        /// Stored as received. Nothing here relates it to data.Length.
        /// </summary>
        public int total;

        /// <summary>
        /// Again the full type name, so this key differs from the one above only by class name.
        /// </summary>
        public static string _ID = typeof(S_CloudPlayGetAlertInfoListV3).ToString();

        /// <summary>
        /// Differs from the class above only by path and key; both carry AlertInfoDto arrays and
        /// the same paging fields.
        /// </summary>
        public static string _URL = _proURLs + "/alert/alertinfo/getAlertInfoListV3";
    };
}
