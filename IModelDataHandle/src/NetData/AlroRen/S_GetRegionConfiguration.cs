namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 获取设备树的显示方式配置
    /// </summary>
    public class S_GetRegionConfiguration : NetDataBase
    {
        public RegionConfigurationDto data;

        public S_GetRegionConfiguration()
        {

        }
        //cmd id
        public static string _ID = "getRegionConfiguration";
        public static string _URL = _proURLs + "/region/getRegionConfiguration";
    }

    /// <summary>
    /// 设备树显示方式
    /// </summary>
    public class RegionConfigurationDto
    {
        /// <summary>
        /// 0 按区域显示, 1 按行业显示
        /// </summary>
        public int displayMethod;

        /// <summary>
        /// 1 按行业分组, 2 不分组
        /// </summary>
        public int industryMethod;
    }
}
