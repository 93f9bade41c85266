namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Client entry; clientType is 1 for PC, 2 for Android and 3 for iOS.
    /// </summary>
    public class AppClientInfoEntity
    {
        /// <summary>
        /// 客户端类别 1 PC 2 android 3 ios 
        /// </summary>
        public int clientType;

        /// <summary>
        /// 安装包路径
        /// </summary>
        public string installUrl;

        /// <summary>
        /// 安装路径
        /// </summary>
        public string installationPath;

        /// <summary>
        /// 安装注册路径
        /// </summary>
        public string installregeditPath;

        /// <summary>
        /// 包名
        /// </summary>
        public string packageName;

        /// <summary>
        /// urlSchema
        /// </summary>
        public string urlSchema;

        /// <summary>
        /// 扩展字段
        /// </summary>
        public string expand;

        /// <summary>
        /// 小程序id
        /// </summary>
        public string smallProgramId;


        /// <summary>
        /// 集成方式 1 详情页地址跳转
        /// </summary>
        public int accessMethod;

        /// <summary>
        /// 打开方式
        /// </summary>
        public int openType;

        /// <summary>
        /// 展示方式 1页面
        /// </summary>
        public string showType;

        /// <summary>
        /// 是否开通
        /// </summary>
        public int dredgeStatus;

        /// <summary>
        /// 页面入口
        /// </summary>
        public string appEnterUrl;

        /// <summary>
        /// 客户端信息 0服务详情1xx客户端2xx小程序
        /// </summary>
        public int appInfo;

        /// <summary>
        /// 小程序id
        /// </summary>
        public string appletsId;

        /// <summary>
        /// 隐私政策地址
        /// </summary>
        public string privacyPolicy;

        /// <summary>
        /// 服务协议地址
        /// </summary>
        public string serviceAgreement;
    }
}
