/*
 * Inspects H.264 Annex B buffers held in unmanaged memory. It splits them at four-byte start codes
 * found by a Boyer-Moore search and reads the NAL unit type from the low five bits of the byte
 * after each code. IsNeedDecode keeps SPS, PPS and SEI units in instance fields across calls and
 * returns -1 so the caller skips them. It then prepends the cached units to the next IDR unit by
 * replacing the caller's unmanaged buffer. IsKeyFrame and GetParamSetList only read the buffer and
 * leave that cache alone, so calls to IsNeedDecode on one instance must follow stream order.
 */
using Calnevio.Decoder.Events;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Algorithm;

namespace Calnevio.Decoder.StreamNormalized
{
    public class H264Normalized : IStreamNormalized
    {
        /// <summary>
        /// Pattern
        /// </summary>
        private byte[] _pattern = new byte[] { 0x00, 0x00, 0x00, 0x01 };

        /// <summary>
        /// Each cached unit is stored whole, start code included, so concatenating them later
        /// yields a valid Annex B prefix.
        /// </summary>
        private byte[] _sps = null;
        private byte[] _pps = null;
        private byte[] _sei = null;

        /// <summary>
        ///  是否需要解码 
        ///  H264初始化序列，PPS，SPS，SEI， 此内容不影响解码，渲染 
        ///  需要返回-1 ，后续不进行解码操作 
        /// </summary>
        /// <param name="pData">数据</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public int IsNeedDecode(ref IntPtr pData, int length)
        {
            int result = length;
            byte[] byteData = new byte[length];
            Marshal.Copy(pData, byteData, 0, length);
            // Create BoyerMoore searcher.
            BoyerMoore boyerMoore = new BoyerMoore(_pattern);
            // Search the text.
            List<int> positions = boyerMoore.SearchAll(byteData, 0);
            // Only buffers with zero, one or two start codes are split and classified; with zero
            // the list is empty and length is returned.
            if (positions.Count < 3)
            {
                //分离各个NALU
                List<byte[]> NALUList = new List<byte[]>();
                int len = 0;
                for (int i = 0; i < positions.Count; i++)
                {
                    // The last unit runs to the end of the buffer; every other one ends where the
                    // next start code begins.
                    if (i == positions.Count - 1)
                    {
                        len = byteData.Length - positions[i];
                    }
                    else
                    {
                        len = positions[i + 1] - positions[i];
                    }
                    byte[] buffer = new byte[len];
                    Array.Copy(byteData, positions[i], buffer, 0, buffer.Length);
                    NALUList.Add(buffer);
                }

                foreach (var item in NALUList)
                {
                    // A unit must have at least one byte after its start code to carry the NAL
                    // header.
                    if (item.Length > 4)
                    {
                        byte nalType = (byte)(item[4] & 0x1F);
                        switch (nalType)
                        {
                            // Types 7, 8 and 6 (SPS, PPS, SEI) replace any earlier cached copy and
                            // mark the buffer as not needing decode.
                            case 0x07:
                                _sps = new byte[item.Length];
                                Array.Copy(item, 0, _sps, 0, item.Length);
                                result = -1;
                                break;
                            case 0x08:
                                _pps = new byte[item.Length];
                                Array.Copy(item, 0, _pps, 0, item.Length);
                                result = -1;
                                break;
                            case 0x06:
                                _sei = new byte[item.Length];
                                Array.Copy(item, 0, _sei, 0, item.Length);
                                result = -1;
                                break;
                            // For an IDR unit the output is laid out as SPS, PPS, optional SEI,
                            // then the IDR, each copied at the running sum of the earlier lengths.
                            case 0x05:
                                if (_sps != null && _pps != null)
                                {
                                    byte[] data;
                                    if (_sei != null)
                                    {
                                        data = new byte[_sps.Length + _pps.Length + _sei.Length + item.Length];
                                        Array.Copy(_sps, 0, data, 0, _sps.Length);
                                        Array.Copy(_pps, 0, data, _sps.Length, _pps.Length);
                                        Array.Copy(_sei, 0, data, _sps.Length + _pps.Length, _sei.Length);
                                        Array.Copy(item, 0, data, _sps.Length + _pps.Length + _sei.Length, item.Length);
                                    }
                                    else
                                    {
                                        data = new byte[_sps.Length + _pps.Length + item.Length];
                                        Array.Copy(_sps, 0, data, 0, _sps.Length);
                                        Array.Copy(_pps, 0, data, _sps.Length, _pps.Length);
                                        Array.Copy(item, 0, data, _sps.Length + _pps.Length, item.Length);
                                    }

                                    // The cache is cleared so the next IDR is not prefixed again
                                    // unless fresh parameter sets arrive first.
                                    _sps = null;
                                    _pps = null;
                                    _sei = null;
                                    // 重新赋值给ref属性data，为什么不直接使用byteData变量，是因为byteData变量是新Copy出来的一个
                                    // 实质上修改并不能修改最原本传进来的值所以这里需要手动赋值
                                    Marshal.FreeHGlobal(pData);
                                    pData = Marshal.AllocHGlobal(data.Length);
                                    Marshal.Copy(data, 0, pData, data.Length);
                                    result = data.Length;
                                }
                                else if (result == -1)
                                {
                                    result = length;
                                }

                                break;
                            // Any other unit type drops the cached sets, so parameter sets only
                            // pair with an IDR that follows them without other units in between.
                            default:
                                _sps = null;
                                _pps = null;
                                _sei = null;
                                if (result == -1)
                                {
                                    result = length;
                                }
                                break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 判断是否为关键I帧
        /// </summary>
        /// <param name="pData">数据</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public bool IsKeyFrame(IntPtr pData, int length)
        {
            bool result = false;
            byte[] byteData = new byte[length];
            Marshal.Copy(pData, byteData, 0, length);
            // Pattern
            byte[] pattern = new byte[] { 0x00, 0x00, 0x00, 0x01 };
            // Create Boyer-Moore algorithm object.
            BoyerMoore boyerMoore = new BoyerMoore(pattern);
            // Search the text.
            List<int> positions = boyerMoore.SearchAll(byteData, 0);
            if (positions.Count >= 0)
            {
                foreach (int p in positions)
                {
                    byte nalType = (byte)(byteData[p + 4] & 0x1F);
                    if (nalType == 0x05)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects SPS and PPS from a buffer with at least three start codes. The locals shadow
        /// the fields, so the IsNeedDecode cache is not touched. A later occurrence overwrites an
        /// earlier one. The list holds SPS then PPS, each with its start code, or null unless both
        /// were found.
        /// </summary>
        public List<byte[]> GetParamSetList(IntPtr pData, int length)
        {
            List<byte[]> result = null;
            byte[] byteData = new byte[length];
            Marshal.Copy(pData, byteData, 0, length);
            byte[] _sps = null;
            byte[] _pps = null;

            BoyerMoore boyerMoore = new BoyerMoore(_pattern);
            List<int> positions = boyerMoore.SearchAll(byteData, 0);
            if (positions != null && positions.Count >= 3)
            {
                for (int i = 0; i < positions.Count; i++)
                {
                    int len = 0;
                    if (i == positions.Count - 1)
                    {
                        len = byteData.Length - positions[i];
                    }
                    else
                    {
                        len = positions[i + 1] - positions[i];
                    }

                    // The NAL header byte sits right after the four start-code bytes.
                    int position = positions[i] + 4;
                    byte nalType = (byte)(byteData[position] & 0x1F);
                    switch (nalType)
                    {
                        case 0x07:
                            _sps = new byte[len];
                            Array.Copy(byteData, positions[i], _sps, 0, _sps.Length);
                            break;
                        case 0x08:
                            _pps = new byte[len];
                            Array.Copy(byteData, positions[i], _pps, 0, _pps.Length);
                            break;
                    }
                }
            }

            if (_sps != null && _pps != null)
            {
                result = new List<byte[]>() { _sps, _pps };
            }

            return result;
        }
    }
}
