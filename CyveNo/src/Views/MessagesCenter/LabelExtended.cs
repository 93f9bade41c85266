using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// 消息类型栏中告警大类的标题
    /// </summary>
    public class LabelExtended : Label
    {
    }
}
