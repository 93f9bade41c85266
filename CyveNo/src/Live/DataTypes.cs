/*
 * Integer-backed enums for live viewing: pan, tilt, zoom and focus commands, player states and
 * stream quality.
 */
namespace CyveNo.Live
{
    //ptz控制类型
    public enum DeviceControlType
    {
        Stop = 0,
        TurnUp = 1,
        TurnDown = 2,
        TurnLeft = 3,
        TurnRight = 4,
        /// <summary>
        /// Unnumbered members continue from 4, so TurnClose is 5 and TurnStart 11.
        /// </summary>
        TurnClose,//变近
        TurnFar,//变远
        TurnLeftUp,//左上
        TurnLeftDown,//左下
        TurnRightUp,//右上
        TurnRightDown,//右下
        TurnStart//开始调整
    }

    /// <summary>
    /// 设备移动动作
    /// </summary>
    public enum DeviceActionType
    {
        /// <summary>
        /// Values are explicit and out of member order: Up 17 lies between Left 16 and Right 18.
        /// </summary>
        TurnLeft = 16,
        TurnRight = 18,
        TurnUp = 17,
        TurnDown = 19
    }
    public enum LivePlayState
    {
        /// <summary>
        /// No member has value 1; Connect starts at 2.
        /// </summary>
        None = 0,
        Connect = 2,//直播连接中
        Play = 3, //播放开始
        Pause = 4,
        Stop = 5, //播放结束
        OutLine = 6, //设备无法连接，服务器返回离线信息
        ReOpen = 7
    }

    public enum LiveResolutionState
    {
        HighDefinition = 0,
        StandardDefinition = 1
    }

    public enum ZoomControlType
    {
        Stop = 0,
        Plus = 1,
        Minus = 2
    }

    public enum FocusControlType
    {
        Stop = 0,
        Plus = 1,
        Minus = 2
    }
}
