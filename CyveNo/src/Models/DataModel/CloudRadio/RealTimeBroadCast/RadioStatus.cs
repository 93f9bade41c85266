/*
 * Broadcast outcome with English aliases: SUCCESS equals 0 and FAIL equals 1.
 */
using System.Windows;
using CyveNo.Device;

namespace CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast
{
    public enum RadioStatus
    {
        成功播报 = 0,
        播报失败 =1,
        SUCCESS = 成功播报,
        FAIL = 播报失败
    }
}
