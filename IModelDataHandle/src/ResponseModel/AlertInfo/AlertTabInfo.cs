using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel.AlertInfo
{
    /// <summary>
    /// A tab and the alert kinds it may show, using the big-type codes 1 to 5.
    /// </summary>
    public class AlertTabInfo
    {
        /// <summary>
        /// tab标题
        /// </summary>
        public string tabName;

        /// <summary>
        /// 告警Tab可显示的告警大类 1:人为预警 2:坏境预警  3:人脸库预警 4:安全预警 5:异常状态预警
        /// </summary>
        public int displayBigAlertType;

        /// <summary>
        /// 数据集合
        /// </summary>
        public List<AlertTypeInfoDto> data;


    }
}
