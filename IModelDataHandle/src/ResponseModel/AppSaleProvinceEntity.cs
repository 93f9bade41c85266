namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Sales channel together with province and city codes.
    /// </summary>
    public class AppSaleProvinceEntity
    {
        /// <summary>
        /// 业务渠道
        /// </summary>
        public string saleId;

        /// <summary>
        /// 省份代码
        /// </summary>
        public string provinceCode;

        /// <summary>
        /// 城市代码
        /// </summary>
        public string cityCode;
    }
}
