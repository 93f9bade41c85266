using System;
using System.Collections.Generic;

namespace Calnevio.Decoder.StreamNormalized
{
    /// <summary>
    /// IsNeedDecode takes pData by ref, so an implementation may move the pointer, and callers must
    /// use the updated value afterwards.
    /// </summary>
    public interface IStreamNormalized
    {
        /// <summary>
        /// 是否需要进一步解码
        /// </summary>
        /// <param name="pData">数据指针</param>
        /// <param name="length">数据长度</param>
        int IsNeedDecode(ref IntPtr pData, int length);
        /// <summary>
        /// 是否是关键帧
        /// </summary>
        /// <param name="pData">数据指针</param>
        /// <param name="length">数据长度</param>
        bool IsKeyFrame(IntPtr pData, int length);
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="pData">数据指针</param>
        /// <param name="length">数据长度</param>
        List<byte[]> GetParamSetList(IntPtr pData, int length);
    }
}
