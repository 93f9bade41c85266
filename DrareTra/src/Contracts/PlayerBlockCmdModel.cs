using System;
using DrareTra.Enums;

namespace DrareTra.Contracts
{
    /// <summary>
    /// 播放器的针对父控件的响应命令
    /// </summary>
    [Serializable]
    public class PlayerBlockCmdModel
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public PlayerBlockCmdEnum CmdType { get; set; }

        /// <summary>
        ///    对应命令类型的值
        /// </summary>
        public bool Value { get; set; }
    }

    /// <summary>
    /// 回调命令
    /// </summary>
    [Serializable]
    public enum PlayerBlockCmdEnum
    {
        /// <summary>
        /// 窗口选中状态
        /// </summary>
        Select,

        /// <summary>
        /// 宫格布局改变后重新绘制窗口
        /// </summary>
        UpdateRender,

        /// <summary>
        /// 高斯模糊开关（Value 为开）
        /// </summary>
        Gaussianblur,
    }
}
