using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// 共享设备
    /// </summary>
    public class NetDataShareDevice
    {
        /// <summary>
        /// 云存储能力 0-无;1-有
        /// </summary>
        public int cloudStatus;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 摄像机主链接URL
        /// </summary>
        public string cameraServerUrl;

        /// <summary>
        /// 摄像机类型
        /// </summary>
        public string cameraType;

        /// <summary>
        /// 摄像机类型名称
        /// </summary>
        public string cameraTypeName;

        /// <summary>
        /// 昵称（摄像机名称）
        /// </summary>
        public string cameraNickName;

        /// <summary>
        /// 连接模式（P2P,ST,VTM,CTM）
        /// </summary>
        public string linkedType;

        /// <summary>
        /// 支持的服务
        /// </summary>
        public string supportService;

        /// <summary>
        /// 设备验证码（随机生成）
        /// </summary>
        public string accessCode;

        /// <summary>
        /// 摄像机的内部登录账号
        /// </summary>
        public string inPassword;

        /// <summary>
        /// 设备账号
        /// </summary>
        public string equipAdmin;

        /// <summary>
        /// 设备密码
        /// </summary>
        public string equipPass;

        /// <summary>
        /// 状态
        /// </summary>
        public string status;

        /// <summary>
        /// 激活时间
        /// </summary>
        public string activeDate;

        /// <summary>
        /// 失效时间
        /// </summary>
        public string deactiveDate;

        /// <summary>
        /// 子网IP
        /// </summary>
        public string wanIp;

        /// <summary>
        /// 子网端口
        /// </summary>
        public string saccesCode;

        /// <summary>
        /// 是否支持告警转发的摄像机
        /// </summary>
        public string isForward;

        /// <summary>
        /// 推送状态
        /// </summary>
        public int pushStatus;

        /// <summary>
        /// 最新消息的时间
        /// </summary>
        public string latestMsgTime;

        /// <summary>
        /// 推送频率
        /// </summary>
        public int pushFrequency;

        /// <summary>
        /// 推送间隔
        /// </summary>
        public string pushInterval;

        /// <summary>
        /// 图像翻转标识
        /// </summary>
        public int inversionFlag;

        /// <summary>
        /// 秘钥
        /// </summary>
        public string secretKey;

        /// <summary>
        /// 向量
        /// </summary>
        public string vector;

        /// <summary>
        /// 机器登录密码
        /// </summary>
        public string password;

        /// <summary>
        /// 被分享次数
        /// </summary>
        public int shareFlag;

        /// <summary>
        /// 已经分享次数
        /// </summary>
        public int shareCount;

        /// <summary>
        /// 分享设备拥有的权限
        /// </summary>
        public string ownedPrivilege;

        /// <summary>
        /// 分享设备剩余权限
        /// </summary>
        public string availablePrivilege;

        /// <summary>
        /// 摄像机所属的账户编号
        /// </summary>
        public string hostPhoneId;

        /// <summary>
        /// 云存储上传模式
        /// </summary>
        public int uploadMode;

        /// <summary>
        /// 云存储上传模式开关
        /// </summary>
        public int uploadModeSwitch;

        /// <summary>
        /// 激活状态 0未激活 1已激活 2已过期
        /// </summary>
        public int activateStatus;

        /// <summary>
        /// 云存储上传视频过期时间
        /// </summary>
        public int expires;

        /// <summary>
        /// 设备SN码 针对C1新设备
        /// </summary>
        public string snCode;

        /// <summary>
        /// 设备版本信息 2普通版 3P1自定义版(网关设备) 4C1赋能版
        /// </summary>
        public int fwverType;

        /// <summary>
        /// 代表了机器型号
        /// </summary>
        public int trademark;

        /// <summary>
        /// 设备在线离线消息铃声
        /// </summary>
        public string bellMessage;

        /// <summary>
        /// 设备来源
        /// </summary>
        public int? deviceSource;

        /// <summary>
        /// 版本信息
        /// </summary>
        public int? fwVersion;
        /// <summary>
        /// 云存储状态：1、2 为已开通
        /// </summary>
        public int videoCloudStatus;
    }
}
