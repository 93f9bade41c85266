using System.Windows;
using CyveNo.Device;

namespace CyveNo.Models.DataModel.CloudRadio.GroupManage
{
    /// <summary>
    /// 组件状态
    /// </summary>
    public enum IsConnHorn
    {
        /// <summary>
        /// 未知
        /// </summary>
        未知 = 0,
        /// <summary>
        /// 是
        /// </summary>
        是 = 1,
        /// <summary>
        /// 否
        /// </summary>
        否 = 2
    }
}
