/*
 * Declares the reply models for the service and open-edition endpoints. Each class pairs a static
 * _ID, used as the request and event key, with a static _URL built from one of the two base
 * addresses on NetDataBase, and adds public fields for the values the reply carries. The request
 * classes in RequestHttps pass an _ID and _URL pair to HttpMgr and add an EventMgr listener under
 * that same _ID. Classes with no instance fields of their own add only an id and an address. Some
 * classes point at the same path under different _IDs, which keeps listeners for each use apart.
 */
using IModelDataHandle.ResponseModel;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 校验设备数量
    /// </summary>
    public class S_CheckDeviceCount : NetDataBase
    {
        /// <summary>
        /// The _ID is also the EventMgr key that a request class listens on, so it must stay unique
        /// among the classes that share a listener space.
        /// </summary>
        public static string _ID = "checkDeviceCount";
        /// <summary>
        /// A static initializer runs once per type, so _URL keeps the base address read the first
        /// time the class is used; later changes to the BaseProURLs setting do not reach it.
        /// </summary>
        public static string _URL = _proURLs + "/gbDevice/checkDeviceCount";
        /// <summary>
        /// Holds the reply payload as a typed object rather than a list.
        /// </summary>
        public GbCheckDeviceCountRespDto data;
    }

    /// <summary>
    /// Declares only an id and address; the class has no reply fields of its own.
    /// </summary>
    public class S_AddFace_Pro : NetDataBase
    {
        public static string _ID = "addFace";
        /// <summary>
        /// Built on _BaseURLs with a "/pro" path segment, unlike most face calls here, which use
        /// _proURLs; changing the base changes the host the call goes to.
        /// </summary>
        public static string _URL = _BaseURLs + "/pro/ai/addFace";
    }

    public class S_AddNewGroup_Pro : NetDataBase
    {
        public static string _ID = "addGroupInfo";
        public static string _URL = _proURLs + "/groupUser/addGroupInfo";
        /// <summary>
        /// Id of the group the add call returns.
        /// </summary>
        public int groupId;
    }

    public class S_CancelFace_Pro : NetDataBase
    {
        public static string _ID = "cancelFace";
        public static string _URL = _proURLs + "/ai/cancelFace";
    }

    /// <summary>
    /// 清理缓存
    /// </summary>
    public class S_ClearCache_Pro : NetDataBase
    {
        public static string _ID = "clearCache";
        /// <summary>
        /// Uses the service base (_BaseURLs), so this call goes to the host in the BaseURLs
        /// setting, not BaseProURLs.
        /// </summary>
        public static string _URL = _BaseURLs + "/gw/pushpro/api/clearCache";
    }

    /// <summary>
    /// 删除人脸
    /// </summary>
    public class S_DeleteFace_Pro : NetDataBase
    {
        public static string _ID = "deleteFace";
        public static string _URL = _proURLs + "/ai/deleteFace";
    }

    public class S_DelNewGroup_Pro : NetDataBase
    {
        public static string _ID = "deleteGroupInfo";
        public static string _URL = _proURLs + "/groupUser/deleteGroupInfo";
    }

    /// <summary>
    /// 导出消息报警邮件
    /// </summary>
    public class S_ExportAlarmMessage_Pro : NetDataBase
    {
        public static string _ID = "exportAlarmMessage";
        public static string _URL = _BaseURLs + "/gw/pushpro/device/exportAlarmMessage";
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    public class S_GetAIdeviceByPage_Pro : NetDataBase
    {
        public static string _ID = "getAIdeviceByPage";
        public static string _URL = _proURLs + "/ai/getAIdeviceByPage";
        /// <summary>
        /// A single model object for the page, unlike the alarm classes below, which keep a list in
        /// data.
        /// </summary>
        public GetAIDataModelList data;
    }

    /// <summary>
    /// 获取AI消息报警数据
    /// </summary>
    public class S_GetAlarmAIMessage_Pro : NetDataBase
    {
        public static string _ID = "getWarnMsg";
        public static string _URL = _BaseURLs + "/gw/pushpro/device/getWarnMsg";
        /// <summary>
        /// One entry per AI alarm message in the requested page; GetAlarmAIMessage in
        /// ReqMsgAlarmData asks for this reply.
        /// </summary>
        public List<NetDataAlarmAIMessageDto> data;
    }

    /// <summary>
    /// 获取消息报警图片地址
    /// </summary>
    public class S_GetAlarmAIMessagePicture_Pro : NetDataBase
    {
        public static string _ID = "imageDownloadAddress";
        /// <summary>
        /// The reply carries one address in imageUrl rather than a list.
        /// </summary>
        public static string _URL = _BaseURLs + "/gw/pushpro/device/imageDownloadAddress";
        /// <summary>
        /// 加密url地址
        /// </summary>
        public string imageUrl;
    }

    /// <summary>
    /// 消息报警数据
    /// </summary>
    public class S_GetAlarmMessage_Pro : NetDataBase
    {
        public static string _ID = "getAlarmMessage";
        public static string _URL = _BaseURLs + "/gw/pushpro/device/getAlarmMessage";
        /// <summary>
        /// Reply to GetMsgAlarmPageList, which sends the same paging model as the AI call but to
        /// the getAlarmMessage path.
        /// </summary>
        public List<NetDataAlarmMessageDto> data;
    }

    /// <summary>
    /// 人脸报警
    /// </summary>
    public class S_GetAlarmMsg_Pro : NetDataBase
    {
        public static string _ID = "getAlarmMsg";
        public static string _URL = _BaseURLs + "/gw/pushpro/ai/getAlarmMsg";
        public List<NetDataFaceAIAlarmMessageDto> data;
        /// <summary>
        /// Paging state of the face alarm list: hasNextPage tells whether another page can be asked
        /// for, and totalPage gives the page count.
        /// </summary>
        public bool hasNextPage;
        public int totalPage;
    }

    /// <summary>
    /// 报警详情
    /// </summary>
    public class S_GetAlarmMsgDetail_Pro : NetDataBase
    {
        public static string _ID = "getAlarmMsgDetail";
        public static string _URL = _BaseURLs + "/gw/pushpro/ai/getAlarmMsgDetail";
        /// <summary>
        /// 消息报警
        /// </summary>
        public string msgId;
        /// <summary>
        /// 人脸抓拍
        /// </summary>
        public string catchPatImageUrl;
        /// <summary>
        /// 上传人脸图片
        /// </summary>
        public string imageUrl;
        /// <summary>
        /// 场景背景
        /// </summary>
        public string bgImageUrl;
        /// <summary>
        /// 相似度
        /// </summary>
        public string similarity;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;
        /// <summary>
        /// Plain string fields like the ones above; time is a string, not a parsed date.
        /// </summary>
        public string deviceCode;
        public string time;
        public string userName;
        /// <summary>
        /// 数据库备注
        /// </summary>
        public string remark;
    }

    /// <summary>
    /// 机动车报警数据
    /// </summary>
    public class S_GetCarAlarmMsg_Pro : NetDataBase
    {
        public static string _ID = "getCarAlarmMsg";
        public static string _URL = _BaseURLs + "/gw/pushpro/car/getCarAlarmMsg";
        /// <summary>
        /// Car alarms carry full paging: pageNo and pageSize echo the request, while totalPage and
        /// totalCount describe the whole result. For example, totalCount 45 with pageSize 20 gives
        /// totalPage 3 when pages are rounded up.
        /// </summary>
        public List<Alarm> data;
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
    }

    /// <summary>
    /// 机动车报警详情
    /// </summary>
    public class S_GetCarAlarmMsgDetail_Pro : NetDataBase
    {
        public static string _ID = "getCarAlarmMsgDetail";
        public static string _URL = _BaseURLs + "/gw/pushpro/car/getCarAlarmMsgDetail";
        public string msgId;
        public string carImageUrl;
        public string carNum;
        public string bgImageUrl;
        public string deviceName;
        public string deviceCode;
        public string time;
        /// <summary>
        /// The car alarm type is kept as a string here, while S_GetDeviceType_Pro holds its type as
        /// an int.
        /// </summary>
        public string type;
        public string userName;
        /// <summary>
        /// 数据库备注
        /// </summary>
        public string remark;
    }

    public class S_GetDeviceAbilitySwitch_Pro : NetDataBase
    {
        public static string _ID = "getDeviceAbilitySwitch";
        public static string _URL = _BaseURLs + "/app/v2/common/getDeviceAbilitySwitch";
        /// <summary>
        /// Capability flags are nested in a featureSet object instead of flat fields.
        /// </summary>
        public NetDataFeatureSet featureSet;
    }

    /// <summary>
    /// 设备列表
    /// </summary>
    public class S_GetDeviceList_Push_Pro : NetDataBase
    {
        public static string _ID = "getDeviceList_Pushpro";
        /// <summary>
        /// The _ID suffix "_Pushpro" sets this id apart from "getDeviceListPro" on
        /// S_DeviceList_Pro, so listeners for the two device lists do not collide.
        /// </summary>
        public static string _URL = _BaseURLs + "/gw/pushpro/device/getDeviceList";
        public List<NetDataDeviceDto> data;
        /// <summary>
        /// Paging fields are nullable here, so a value the reply leaves out stays null instead of
        /// reading as 0 or false.
        /// </summary>
        public int? pageSize;
        public int? pageNo;
        public bool? hasNextPage;
        public int? totalPage;
        public int? totalCount;
    }

    /// <summary>
    /// 获取人脸布控列表
    /// </summary>
    public class S_GetFaceControlList_Pro : NetDataBase
    {
        public static string _ID = "getFaceControlList";
        public static string _URL = _proURLs + "/ai/getFaceControlList";
        /// <summary>
        /// List of face control entries, each held as a GetFaceControlListModel.
        /// </summary>
        public List<GetFaceControlListModel> data;
    }

    public class S_GetFaceDetail_Pro : NetDataBase
    {
        public static string _ID = "getFaceDetail";
        public static string _URL = _proURLs + "/ai/getFaceDetail";
        public string id;
        public string userName;
        public string remark;
        public string imageUrl;
        /// <summary>
        /// A non-nullable int, so a status the reply leaves out reads as 0.
        /// </summary>
        public int status;
    }

    /// <summary>
    /// 获取车牌开关
    /// </summary>
    public class S_GetCarSwitch_Pro : NetDataBase
    {
        public static string _ID = "getCarSwitch";
        public static string _URL = _proURLs + "/car/getCarSwitch";
        /// <summary>
        /// A plain int; 0 is both the default and a possible switch value, so a missing value
        /// cannot be told apart from 0.
        /// </summary>
        public int status;
    }

    /// <summary>
    /// 设备状态
    /// </summary>
    public class S_DeviceState_Pro : NetDataBase
    {
        public static string _ID = "getDeviceStatusPro";
        public static string _URL = _proURLs + "/devicePro/getDeviceStatus";
        /// <summary>
        /// Defaults to false, so a reply without the flag reads as offline.
        /// </summary>
        public bool onlineStatus;
    }

    /// <summary>
    /// 视频加密密钥
    /// </summary>
    public class S_GetVideoSecurityCode_Pro : NetDataBase
    {
        public static string _ID = "getVideoSecurityCodeKJ";
        public static string _URL = _proURLs + "/videoPro/getVideoSecurityCode";
        /// <summary>
        /// These statuses are strings, not ints or bools, so callers compare them as text.
        /// </summary>
        public string cameraStatus;
        public string dormancyStatus;
        public string videoSecretName;
        public string videoSecretKey;
        public string ddns;
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    public class S_GetUserInformation_Pro : NetDataBase
    {
        public static string _ID = "getUserInformation";
        public static string _URL = _proURLs + "/groupUser/getUserInformation";
        public string userId;
        public string userName;
        public string role;
        public string phone;
        /// <summary>
        /// 人脸识别 1开启 0未开启
        /// </summary>
        public int? faceRecognition;
        /// <summary>
        /// 有线转无线访问 1开启 0未开启
        /// </summary>
        public int? radioAccess;
        /// <summary>
        /// 实时组调
        /// </summary>
        public int? realTimeGroupCall;
        /// <summary>
        /// 车牌识别
        /// </summary>
        public int? carNumRecognition;
        /// <summary>
        /// 车牌搜索
        /// </summary>
        public int? carNumSearch;
        /// <summary>
        /// 云调度
        /// </summary>
        public int? cloudRadio;
        /// <summary>
        /// 实名认证 1开启 0未开启
        /// </summary>
        public int? authorized;
    }

    /// <summary>
    /// 我的组织架构
    /// </summary>
    public class S_MyGroupDeviceList_Pro : NetDataBase
    {
        public static string _ID = "getGroupDeviceInfo";
        public static string _URL = _proURLs + "/groupUser/getGroupDeviceInfo";
        /// <summary>
        /// The device list comes as an array, together with a typed watermark object.
        /// </summary>
        public NetDataMyGroupDeviceListModel[] deviceList;
        public WaterMark waterMark;
    }

    /// <summary>
    /// 我的组织架构
    /// </summary>
    public class S_MyGroupTree_Pro : NetDataBase
    {
        public static string _ID = "queryGroupInfoList";
        public static string _URL = _proURLs + "/groupUser/queryGroupInfoList";
        /// <summary>
        /// Array of group nodes that make up the organization tree.
        /// </summary>
        public NetDataMyGroupListModel[] groupInfoList;
    }

    /// <summary>
    /// 敏感词检测
    /// </summary>
    public class S_SensitiveWordCheck : NetDataBase
    {
        public static string _ID = "checkAntiWord";
        public static string _URL = _proURLs + "/common/checkAntiWord";
        /// <summary>
        /// 敏感词检测
        /// </summary>
        public int? data;
    }

    /// <summary>
    /// 新增车牌
    /// </summary>
    public class S_AddCarInfo_Pro : NetDataBase
    {
        public static string _ID = "addCarInfo";
        public static string _URL = _proURLs + "/car/addCarInfo";
    }

    /// <summary>
    /// 删除车牌
    /// </summary>
    public class S_DeleteCar_Pro : NetDataBase
    {
        public static string _ID = "deleteCar";
        public static string _URL = _proURLs + "/car/deleteCar";
    }

    public class S_GetCarDetail_Pro : NetDataBase
    {
        public static string _ID = "getCarDetail";
        public static string _URL = _proURLs + "/car/getCarDetail";
        /// <summary>
        /// Upper-case ID, unlike the lower-case id on S_GetFaceDetail_Pro; code that reads these
        /// fields must match the case exactly.
        /// </summary>
        public string ID;
        public string userName;
        public string remark;
        public string carNum;
        public string type;
    }

    /// <summary>
    /// 获取AI设备列表
    /// </summary>
    public class S_GetAICardeviceByPage_Pro : NetDataBase
    {
        /// <summary>
        /// The _ID "getAICardeviceByPage" differs from the path name getCarDeviceList, so listeners
        /// subscribe by this id, not by the path.
        /// </summary>
        public static string _ID = "getAICardeviceByPage";
        public static string _URL = _proURLs + "/car/getCarDeviceList";
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
        public bool hasNextPage;
        /// <summary>
        /// The device page sits in deviceCodeList, not in data as in the other paged classes.
        /// </summary>
        public List<Devices> deviceCodeList;
    }

    /// <summary>
    /// 根据设备编码获取设备名称
    /// </summary>
    public class S_GetDeviceNameByCode_Pro : NetDataBase
    {
        public static string _ID = "getDeviceNameByCode";
        public static string _URL = _proURLs + "/car/getDeviceNameByCode";
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;
    }

    public class S_GetDeviceType_Pro : NetDataBase
    {
        public static string _ID = "checkDeviceType";
        public static string _URL = _proURLs + "/devicePro/checkDeviceType";
        /// <summary>
        /// Starts at -1, so a type that is never assigned stands apart from the real value 0.
        /// </summary>
        public int type = -1;
    }

    /// <summary>
    /// 获取车牌详情列表
    /// </summary>
    public class S_GetCarListByAccount_Pro : NetDataBase
    {
        public static string _ID = "getCarListByAccount";
        public static string _URL = _proURLs + "/car/getCarListByAccount";
        public List<CarInfo> data;
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
    }

    /// <summary>
    /// 获取AI机动车人像设备列表
    /// </summary>
    public class S_GetCarAIDeviceList_Pro : NetDataBase
    {
        public static string _ID = "getCarAIDeviceList";
        /// <summary>
        /// Same path as S_GetFaceAIDeviceList_Pro and S_DeviceList_Pro; only the _ID differs, which
        /// lets the car, face and general device lists each have their own listener.
        /// </summary>
        public static string _URL = _proURLs + "/devicePro/getDeviceList";
        public NetDataDeviceList[] deviceList;
    }

    /// <summary>
    /// 获取机动车AI组织架构
    /// </summary>
    public class S_GetCarAIDeviceTree_Pro : NetDataBase
    {
        public static string _ID = "getCarAIReginWithGroupList";
        /// <summary>
        /// Shares the getReginWithGroupList path with the face and general tree classes, told apart
        /// only by _ID.
        /// </summary>
        public static string _URL = _proURLs + "/groupPro/getReginWithGroupList";
        public NetDataDeviceTree[] reginWithGroupList;
    }

    /// <summary>
    /// 获取人脸AI设备列表
    /// </summary>
    public class S_GetFaceAIDeviceList_Pro : NetDataBase
    {
        public static string _ID = "getFaceAIDeviceList";
        /// <summary>
        /// Same path as the car device list; the id "getFaceAIDeviceList" keeps its event separate.
        /// </summary>
        public static string _URL = _proURLs + "/devicePro/getDeviceList";
        public NetDataDeviceList[] deviceList;
    }

    /// <summary>
    /// 获取人脸AI组织架构
    /// </summary>
    public class S_GetFaceAIDeviceTree_Pro : NetDataBase
    {
        public static string _ID = "getFaceAIReginWithGroupList";
        /// <summary>
        /// Same tree path as the car and general tree classes, under its own id.
        /// </summary>
        public static string _URL = _proURLs + "/groupPro/getReginWithGroupList";
        public NetDataDeviceTree[] reginWithGroupList;
    }

    public class S_DeviceList_Pro : NetDataBase
    {
        public static string _ID = "getDeviceListPro";
        public static string _URL = _proURLs + "/devicePro/getDeviceList";
        public NetDataDeviceList[] deviceList;
        /// <summary>
        /// Declared as object here, while S_MyGroupDeviceList_Pro types its watermark as WaterMark,
        /// so readers of this class must cast.
        /// </summary>
        public object waterMark;
        /// <summary>
        /// 云录设备 topicId
        /// </summary>
        public string isDefault;
    }

    public class S_DeviceTree_Pro : NetDataBase
    {
        public static string _ID = "getReginWithGroupList";
        /// <summary>
        /// The general tree id; the car and face variants reuse the path with longer ids.
        /// </summary>
        public static string _URL = _proURLs + "/groupPro/getReginWithGroupList";
        public NetDataDeviceTree[] reginWithGroupList;
    }
}
