using IModelDataHandle.ResponseModel.AI;

namespace IModelDataHandle.ResponseModel.AlertInfo
{
    public class AlertInfoDetailDto
    {
        /// <summary>
        /// 预警id
        /// </summary>
        public string id;

        /// <summary>
        /// 预警来源 3国标
        /// </summary>
        public int? deviceSource;

        /// <summary>
        /// 2旧 5 新
        /// </summary>
        public int? treeType;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 业务参数集合
        /// </summary>
        public AlertInfoDetailParaDto @params;
    }
}
