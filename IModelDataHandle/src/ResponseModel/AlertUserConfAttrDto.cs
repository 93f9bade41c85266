using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// User alert settings; globalStatus, disturbStatus and alertVoiceStatus use 1 for on and 2 for
    /// off, not 0 and 1.
    /// </summary>
    public class AlertUserConfAttrDto
    {
        /// <summary>
        /// 用户参数ID
        /// </summary>
        public string id;

        /// <summary>
        /// 全局开关1开启全局开启 2关闭全局开启
        /// </summary>
        public int globalStatus;

        /// <summary>
        /// 按告警类型配置
        /// </summary>
        public List<NoticeIntervaDto> noticeIntervalList;

        /// <summary>
        /// 免打扰状态 1开启 2关闭
        /// </summary>
        public int disturbStatus;

        /// <summary>
        /// 免打扰开始时间
        /// </summary>
        public string startTime;

        /// <summary>
        /// 免打扰结束时间
        /// </summary>
        public string endTime;

        /// <summary>
        /// 告警语音提示开关  1开启 2关闭
        /// </summary>
        public int alertVoiceStatus;

        /// <summary>
        /// 消息弹窗的关闭方式
        /// </summary>
        public int msgPopUp;

        /// <summary>
        /// 告警视频弹窗开关, 非0为开启
        /// </summary>
        public int videoPopUp;

    }


}
