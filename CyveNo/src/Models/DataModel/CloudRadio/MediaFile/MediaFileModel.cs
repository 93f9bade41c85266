using System.Collections.Concurrent;
using System.Windows;
using CyveNo.Device;

namespace CyveNo.Models.DataModel.CloudRadio.MediaFile
{
    /// <summary>
    /// 获取文件类型
    /// </summary>
    public enum GetFileType
    {
        /// <summary>
        /// 播报动态
        /// </summary>
        媒体文件 = 1,
        /// <summary>
        /// 实时播报
        /// </summary>
        实时播报 = 2,
        /// <summary>
        /// 定时播报
        /// </summary>
        定时播报 = 3
    }

    /// <summary>
    /// 文件来源查询类型
    /// </summary>
    public enum MediaFileSourceType
    {
        /// <summary>
        /// 全部
        /// </summary>
        全部 = 0,
        /// <summary>
        /// 文字转语音
        /// </summary>
        文字转语音 = 3,
        /// <summary>
        /// 上传音频文件
        /// </summary>
        上传音频文件 = 1,
        /// <summary>
        /// 在线录音
        /// </summary>
        在线录音 = 2
    }

    /// <summary>
    /// 文件审核状态查询类型
    /// </summary>
    public enum MediaFileAuditType
    {
        /// <summary>
        /// 全部
        /// </summary>
        全部 = 0,
        /// <summary>
        /// 未审核
        /// </summary>
        未审核 = 1,
        /// <summary>
        /// 审核通过
        /// </summary>
        通过 = 2,
        /// <summary>
        /// 审核拒绝
        /// </summary>
        拒绝 = 3,
        /// <summary>
        /// 逻辑删除
        /// </summary>
        逻辑删除 = 4
    }
}
