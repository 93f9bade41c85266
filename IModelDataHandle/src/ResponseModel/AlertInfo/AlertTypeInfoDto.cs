using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel.AlertInfo
{
    public class AlertTypeInfoDto
    {

        /// <summary>
        /// Alert type id.
        /// </summary>
        public string id;

        /// <summary>
        /// 大告警类型 1-人为预警 2-坏境预警 3-人脸库预警 4-安全预警 5-异常状态预警
        /// </summary>
        public int? bigAlertType;

        /// <summary>
        /// Display name of the big type.
        /// </summary>
        public string bigAlertTypeName;

        /// <summary>
        /// 细告警类型  1-检测到人员入侵 2-碰撞报警 3-震动告警 4-车辆离线 5-车牌识别 6-感烟报警 7-感温报警 8-火焰识别 等
        /// </summary>
        public List<SmallAlertTypeDto> smallAlertTypeList;

        /// <summary>
        /// Times are kept as strings.
        /// </summary>
        public string createTime;

        public string updateTime;

    }
}
