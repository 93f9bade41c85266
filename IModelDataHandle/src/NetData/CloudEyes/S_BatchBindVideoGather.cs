/*
 * Names the command and endpoint that bind video-gather packages to devices. It also defines the
 * two item shapes a bind request lists: the devices (deviceInfoData) and the package orders
 * (orderInfoData).
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 为设备绑定视频汇聚服务套餐
    /// </summary>
    public class S_BatchBindVideoGather : NetDataBase
    {
        public S_BatchBindVideoGather()
        {

        }
        //cmd id
        public static string _ID = "batchBindVideoGather";
        public static string _URL = _proURLs + "/videoGather/batchBindVideoGather";
    }

    /// <summary>
    /// 绑定请求中的设备（deviceInfo 的一项）
    /// </summary>
    public class deviceInfoData
    {
        public string deviceCode;

        /// <summary>
        /// This is a string here, while the device replies in this namespace carry deviceSource as
        /// int or int?.
        /// </summary>
        public string deviceSource;
    }

    /// <summary>
    /// 绑定请求中的套餐订单（orderInfo 的一项）
    /// </summary>
    public class orderInfoData
    {
        public string id;

        public string crmPackageId;

        public string orderId;

        public string source;
    }
}
