using System;
using System.Collections.Generic;
using DrareTra.Enums;

namespace DrareTra.Contracts
{
    /// <summary>
    /// 视频播放状态参数
    /// </summary>
    [Serializable]
    public class PlayerBlockStatusModel
    {
        /// <summary>
        /// 窗口序号
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 是否选中状态
        /// </summary>
        public BoolWithStamp IsSelected { get; set; }=new BoolWithStamp(){Value = false};

        /// <summary>
        /// 是否双击
        /// </summary>
        public BoolWithStamp IsDoubleClick { get; set; } = new BoolWithStamp();

        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayerStateTypeEnum PlayState { get; set; }

        //鼠标参数(事件对象类)
        public MouseParameters MouseParameters { get; set; } = new MouseParameters();

        /// <summary>
        /// 当前触发状态改变的对象
        /// </summary>
        public List<object> TriggerObjList { get; set; }
    }

    /// <summary>
    /// 附带时间戳bool
    /// </summary>
    [Serializable]
    public class BoolWithStamp
    {
        /// <summary>
        /// 值
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long TimeStamp { get; set; }
    }

    /// <summary>
    /// 鼠标事件参数
    /// </summary>
    [Serializable]
    public class MouseParameters
    {
        /// <summary>
        /// 行为
        /// </summary>
        public MouseActionEnum MouseAction { get; set; }

        /// <summary>
        /// 鼠标按键
        /// </summary>
        public MouseButtonEnum MouseButton { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long TimeStamp { get; set; }
    }

    /// <summary>
    /// 鼠标按键
    /// </summary>
    [Serializable]
    public enum MouseButtonEnum
    {
        //
        // 摘要:
        //     按左按钮。
        Left = 0,
        //
        // 摘要:
        //     按中间按钮。
        Middle = 1,
        //
        // 摘要:
        //     按右按钮。
        Right = 2,
        //
        // 摘要:
        //     按了第一个 XBUTTON。
        XButton1 = 3,
        //
        // 摘要:
        //     按了第二个 XBUTTON。
        XButton2 = 4,
    }

    /// <summary>
    /// 鼠标事件
    /// </summary>
    [Serializable]
    public enum MouseActionEnum
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 按下
        /// </summary>
        Down,

        /// <summary>
        /// 松开
        /// </summary>
        Up,

        /// <summary>
        /// 双击
        /// </summary>
        DoubleClick,
    }
}
