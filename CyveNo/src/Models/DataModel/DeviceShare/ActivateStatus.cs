/*
 * Five activation states, 0 to 4; default(ActivateStatus) is 未知 (0).
 */
using System.Windows;
using CyveNo.Device;

namespace CyveNo.Models.DataModel.DeviceShare
{
    public enum ActivateStatus
    {
        未知 = 0,
        已激活 = 1,
        待激活 =2,
        隐藏 =3,
        已失效 =4,
    }
}
