using System.Windows;
using CyveNo.Device;

namespace CyveNo.Models.DataModel.CloudRadio.TimedBroadCast
{
    /// <summary>
    /// Values start at 1, so a zero left by default initialisation matches no member. Cancelling
    /// (5) is numbered after cancelled (4).
    /// </summary>
    public enum OpearType
    {
        /// <summary>
        /// 待执行
        /// </summary>
        待执行 = 1,
        /// <summary>
        /// 执行中
        /// </summary>
        执行中 = 2,
        /// <summary>
        /// 已完成
        /// </summary>
        已完成 =3,
        /// <summary>
        /// 已取消
        /// </summary>
        已取消 = 4,
        /// <summary>
        /// 取消中
        /// </summary>
        取消中 = 5,
    }
}
