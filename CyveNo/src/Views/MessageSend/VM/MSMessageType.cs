using System.CodeDom;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Contexts;
using System.Security.Policy;
using System.Windows;
using System.Windows.Media.Animation;
using HandyControl.Controls;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;

namespace CyveNo.Views.MessageSend.VM
{
    /// <summary>
    /// Values 1 to 26 carry over to the message-type numbers used elsewhere; 8 and 9 are unused.
    /// </summary>
    public enum MSMessageType
    {
        /// <summary>
        /// 离线
        /// </summary>
        OfflineMsg = 1,
        /// <summary>
        /// 运动
        /// </summary>
        MoveMsg = 2,
        /// <summary>
        /// 巡航
        /// </summary>
        PatrolMsg = 3,

        /// <summary>
        /// 延时摄影
        /// </summary>
        EpitomeTimeMsg = 4,

        /// <summary>
        /// 区域
        /// </summary>
        RegionMsg = 5,

        /// <summary>
        /// 车牌
        /// </summary>
        CarMsg = 6,

        /// <summary>
        /// 人脸
        /// </summary>
        FaceMsg = 7,

        /// <summary>
        /// 上线
        /// </summary>
        OnlineMsg = 10,

        /// <summary>
        /// 有人经过
        /// </summary>
        SomeoneMoveMsg = 11,

        /// <summary>
        /// 统计(08) 使用其他
        /// </summary>
        PassengerStaticMsg = 12,

        /// <summary>
        /// 厨房帽
        /// </summary>
        KitchenCapMsg = 13,

        /// <summary>
        /// 烟雾火焰  或许会用到模拟数据
        /// </summary>
        SmokingMsg = 14,

        /// <summary>
        /// 口罩
        /// </summary>
        MaskRecognitioinMsg = 15,

        /// <summary>
        /// 打手机
        /// </summary>
        PlayPhoneMsg = 16,

        /// <summary>
        /// 火焰
        /// </summary>
        FireMsg = 17,

        /// <summary>
        /// 安全生产人脸   或许会用到模拟数据
        /// </summary>
        SafetyFaceMsg= 18,

        /// <summary>
        /// 安全生产车牌  或许会用到模拟数据
        /// </summary>
        SafetyCarMsg = 19,

        /// <summary>
        /// 安全生产区域  或许会用到模拟数据
        /// </summary>
        SafetyRegionMsg = 20,

        /// <summary>
        /// 大象  或许会用到模拟数据
        /// </summary>
        Elephant = 21,

        /// <summary>
        /// 电瓶车  或许会用到模拟数据
        /// </summary>
        ElectricVehicle = 22,
        /// <summary>
        /// Matches MsgType.waterMonitorInvasion at 23.
        /// </summary>
        waterMonitorInvasion=23,
        /// <summary>
        /// 停留报警
        /// </summary>
        stayAlert=24,
        /// <summary>
        /// Shares 25 with MsgType.waterLevelAlarms, so the same number means a different alarm
        /// depending on the enum used.
        /// </summary>
        CrowdAggregation=25,
        /// <summary>
        /// 安全帽
        /// </summary>
        Protective=26,
    }
}
