using System.Collections.Generic;

namespace DrareTra
{
    /// <summary>
    /// Telemetry record. The first seven members are fields and the rest are properties. String
    /// properties default to "" so they are not null unless assigned. ct has no initializer and
    /// starts at 0, outside its documented 1–3 range. GetNetworkType returns only 0, 1 or 3 of the
    /// ntype codes.
    /// </summary>
    public class TalleViaLogModel
    {
        /// <summary>
        /// 调用场景
        /// 1：启动初始化，2：重要动作或结果（登录，人脸识别结果，会议室融合成功），3：普通动作（按钮点击，看视频等）
        /// </summary>
        public int actionType;

        /// <summary>
        /// 客户端类型
        /// </summary>
        public int clientType;

        /// <summary>
        /// 日志版本
        /// </summary>
        public string logVersion;

        /// <summary>
        /// 操作时间,精确到秒
        /// </summary>
        public string operateTime;

        /// <summary>
        ///当前客户端所属平台，PC平台传PC，PDA设施设备传PDA，智能面板传BORD
        /// </summary>
        public string channel;

        /// <summary>
        /// 手机型号
        /// </summary>
        public string model;

        /// <summary>
        /// 操作系统的版本号
        /// </summary>
        public string osVersion;

        /// <summary>
        /// 调用来源
        /// 1：主动调用2：监听调用3：依赖调用
        /// </summary>
        public int ct { get; set; }

        /// <summary>
        ///CPU（gHz）,必填项
        /// </summary>
        public double procu { get; set; } = 0d;

        /// <summary>
        /// 进程内存（Mb）,必填项
        /// </summary>
        public long proms { get; set; } = 0L;

        /// <summary>
        /// 未使用内存（Mb）,必填项
        /// </summary>
        public long freems { get; set; } = 0L;

        /// <summary>
        /// 是否连接超时时间,0否，1是，必填项
        /// </summary>
        public int rt { get; set; } = 0;

        /// <summary>
        /// 连接超时时间,单位秒
        /// </summary>
        public long tt { get; set; } = 0L;

        /// <summary>
        /// 是否超大文件，1是小于50M的文件，必填项
        /// </summary>
        public int hs { get; set; } = 0;

        /// <summary>
        /// 文件大小,单位KB
        /// </summary>
        public long wt { get; set; } = 0L;

        /// <summary>
        /// 上传响应时间,必填项
        /// </summary>
        public long httput { get; set; } = 0L;

        /// <summary>
        /// 下载响应时间,必填项
        /// </summary>
        public long httpdt { get; set; } = 0L;

        /// <summary>
        /// 上传速度,必填项
        /// </summary>
        public long httpus { get; set; } = 0L;

        /// <summary>
        /// 下载速度,必填项
        /// </summary>
        public long httpds { get; set; } = 0L;

        /// <summary>
        /// 是否认证服务，0否，1是，必填项
        /// </summary>
        public int at { get; set; } = 0;

        /// <summary>
        /// 是否解析服务，0否，1是,必填项
        /// </summary>
        public int dt { get; set; } = 0;

        /// <summary>
        /// 是否路由注册服务,0否，1是,必填项
        /// </summary>
        public int cr { get; set; } = 0;

        /// <summary>
        /// 是否路由调用服务，0否，1是,必填项
        /// </summary>
        public int io { get; set; } = 0;

        /// <summary>
        /// 目标实例响应时长(ms)
        /// </summary>
        public long tdi { get; set; } = 0L;

        /// <summary>
        /// 总解析时长(ms)
        /// </summary>
        public long td { get; set; } = 0L;

        /// <summary>
        /// nspeed, totalms and totalcu have no initializer and start at 0.
        /// </summary>
        public long nspeed { get; set; }

        public double totalms { get; set; }

        public double totalcu { get; set; }

        /// <summary>
        /// 网络模式,必填0：WIFI%；1：4G；2：断网；3：网络异常；4：其他
        /// </summary>
        public int ntype { get; set; } = 0;

        /// <summary>
        /// 路由平台
        /// </summary>
        public string pid { get; set; } = "";

        /// <summary>
        /// 渠道ID
        /// </summary>
        public string ch { get; set; } = "";

        /// <summary>
        /// 客户端IP，必填项
        /// </summary>
        public string ip { get; set; } = "";

        /// <summary>
        /// 终端MAC地址
        /// </summary>
        public string mac { get; set; } = "";

        /// <summary>
        /// 屏幕尺寸
        /// </summary>
        public string scrsz { get; set; } = "";

        /// <summary>
        /// DM：MN P：PC PA：PDA,必填项
        /// </summary>
        public string osty { get; set; } = "";

        /// <summary>
        /// 操作系统,必填项
        /// </summary>
        public string osvs { get; set; } = "";

        /// <summary>
        /// 手机品牌,必填项
        /// </summary>
        public string br { get; set; } = "";

        /// <summary>
        /// 当前系统版本号,必填项
        /// </summary>
        public string ov { get; set; } = "";

        /// <summary>
        /// 平台接入服务地址,必填项
        /// </summary>
        public string pt { get; set; } = "";

        /// <summary>
        /// 终端唯一标识,必填项
        /// </summary>
        public string t { get; set; } = "";

        /// <summary>
        /// 用户唯一标识,必填项
        /// </summary>
        public string ut { get; set; } = "";

        /// <summary>
        /// 用户唯一标识,必填项
        /// </summary>
        public string uid { get; set; } = "";

        /// <summary>
        /// 数据中心的唯一标识,必填项
        /// </summary>
        public string dc { get; set; } = "";

        /// <summary>
        /// 服务类型标识,必填项
        /// </summary>
        public string fty { get; set; } = "";

        /// <summary>
        /// 网站地址
        /// </summary>
        public string url { get; set; } = "";

        /// <summary>
        /// 商家新接口API地址
        /// </summary>
        public string api { get; set; } = "";

        /// <summary>
        /// 服务器唯一标识
        /// </summary>
        public string ctid { get; set; } = "";

        /// <summary>
        /// 请求ID,用于跟踪从前端到服务层到底层
        /// </summary>
        public string ri { get; set; } = "";

        /// <summary>
        /// 错误描述信息
        /// </summary>
        public string msg { get; set; } = "";

        /// <summary>
        /// 错误描述信息
        /// </summary>
        public string errmsg { get; set; } = "";

        /// <summary>
        /// 扩展信息
        /// </summary>
        public object et { get; set; } = "";

        /// <summary>
        /// 操作指令主版
        /// </summary>
        public string v { get; set; } = "";

        /// <summary>
        /// 持久化存储的KV数据
        /// </summary>
        public string kv { get; set; } = "";

        /// <summary>
        /// 操作结果,0否，1是,必填项
        /// </summary>
        public string dd { get; set; } = "";

        /// <summary>
        /// 客户端唯一标识,传iccid,enpuid,sn,gaid,mac,udid,imei/oaid,avc. 按顺序优先级依次来传值.优先级:iccid>enpuid>sn>andriod(gaid>mac>udid>imei/oaid>avcid),  ios(gaid>mac>udid>avcid) vc>sn>posid>gaid>mac,必填项
        /// </summary>
        public string ph { get; set; } = "";

        /// <summary>
        /// 客户端版本号，格式4位版本号，7.383.4.12063,必填项
        /// </summary>
        public string vs { get; set; } = "";

        /// <summary>
        /// 批账号APPID
        /// </summary>
        public string appId { get; set; } = "";

        /// <summary>
        /// 图形处理器、显卡芯片
        /// </summary>
        public string gpu { get; set; } = "";

        /// <summary>
        /// 中央处理器、处理器芯片
        /// </summary>
        public string cpu { get; set; } = "";

        /// <summary>
        /// 屏幕显示区域：分辨率
        /// </summary>
        public string scrrs { get; set; } = "";

        /// <summary>
        /// The property initializers above run before this empty body.
        /// </summary>
        public TalleViaLogModel()
        {

        }

        /// <summary>
        /// One dictionary shared by every instance and thread for the life of the process.
        /// Dictionary has no internal locking, so concurrent writers must synchronise.
        /// </summary>
        public static Dictionary<string, string> deviceCode2ri = new Dictionary<string, string>();
    }
}
