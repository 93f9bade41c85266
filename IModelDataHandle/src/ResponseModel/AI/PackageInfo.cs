namespace IModelDataHandle.ResponseModel.AI
{
    /// <summary>
    /// 设备已绑定的AI套餐（AI能力）
    /// </summary>
    public class PackageInfo
    {
        /// <summary>
        /// AI能力类型
        /// </summary>
        public int aiType;

        public string aiName;

        /// <summary>
        /// AI能力图标地址
        /// </summary>
        public string aiIcon;
    }
}
