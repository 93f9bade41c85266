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
}
