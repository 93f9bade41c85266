using System;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Package record; durationType 0 is month, 1 is per use and 2 is year.
    /// </summary>
    public class NetDataPackage
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string orderId;

        /// <summary>
        /// 套餐id
        /// </summary>
        public string crmPackageId;

        /// <summary>
        /// 套餐名称
        /// </summary>
        public string crmPackageName;

        /// <summary>
        /// 手机id
        /// </summary>
        public string phoneId;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 时长类型 0月 1次 2年
        /// </summary>
        public int durationType;

        /// <summary>
        /// 套餐生效时间
        /// </summary>
        public DateTime startTime;

        /// <summary>
        /// 失效时间
        /// </summary>
        public DateTime endTime;

        /// <summary>
        /// 状态 0 无效 1有效 
        /// </summary>
        public int status;

        /// <summary>
        /// 云存储标识
        /// </summary>
        public int cloudTag;

        /// <summary>
        /// 类型 0 设备 1终端
        /// </summary>
        public int type;

        /// <summary>
        /// 套餐类型 0本地 1 CRM
        /// </summary>
        public int crmPackageType;

        /// <summary>
        /// 订单类型 0系统分配 1用户购买
        /// </summary>
        public int orderType;

        /// <summary>
        /// 支付金额
        /// </summary>
        public int payFee;

        /// <summary>
        /// 支付方式 100：系统赠送,200：在线支付,202：微信支付,	201：支付宝支付,209：第三方支付,300：积分兑换
        /// </summary>
        public string payType;

        /// <summary>
        /// 套餐编码
        /// </summary>
        public string crmPackageCode;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime;

    }
}
