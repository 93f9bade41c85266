namespace CyveNo.Views
{
    /// <summary>
    /// 告警消息类型（MsgMoveModel.MsgType 的取值）
    /// </summary>
    public enum EnumMsgType
    {
        /// <summary>
        /// 未成年人检测告警。取值沿 Models.DataModel.MsgCenter.MsgMove.MsgType 的编号顺延（该处最大为 25）。
        /// </summary>
        FACEDETECTFORADULTS = 26
    }
}
