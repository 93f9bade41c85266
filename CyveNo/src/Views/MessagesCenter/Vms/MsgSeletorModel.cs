/*
 * Plain field container for filter conditions; MsgSeletorVM fills only the dates and device code
 * before publishing it.
 */
using System;

namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// 新告警消息选择框
    /// </summary>
    public class MsgSeletorModel
    {
        public DateTime beginDate;
        public DateTime endDate;
        public string deviceCode;
        public string msgType;
        public string content;
    }
}
