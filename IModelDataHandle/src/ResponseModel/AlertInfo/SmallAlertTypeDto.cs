namespace IModelDataHandle.ResponseModel.AlertInfo
{
    /// <summary>
    /// Small alert type with its name and icon.
    /// </summary>
    public class SmallAlertTypeDto
    {
        /// <summary>
        /// 告警类型
        /// </summary>
        public int? smallAlertType;
        /// <summary>
        /// 告警类型名称
        /// </summary>
        public string smallAlertTypeName;

        /// <summary>
        /// 图片地址
        /// </summary>
        public string iconPicUrl;
    }
}
