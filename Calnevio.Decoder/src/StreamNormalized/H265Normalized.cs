/*
 * Repacks an H.265 Annex B buffer held in unmanaged memory so that parameter sets arriving apart
 * from their IDR picture reach the decoder as one unit. IsNeedDecode splits a buffer with fewer
 * than four start codes into NAL units and caches VPS, SPS, PPS and SEI units in instance fields
 * across calls. When an IDR unit follows a complete cache, it frees the caller's buffer, allocates
 * a merged one and hands it back through the ref pointer. IsKeyFrame and GetParamSetList only scan
 * a buffer. One instance must see the stream in order, because the cache carries state from one
 * call to the next.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Algorithm;

namespace Calnevio.Decoder.StreamNormalized
{
    /// <summary>
    /// 265 码流标准化
    /// </summary>
    public class H265Normalized : IStreamNormalized
    {
        /// <summary>
        /// Only the four-byte start code 00 00 00 01 is searched, so a NAL unit introduced by a
        /// three-byte 00 00 01 stays inside the preceding slice.
        /// </summary>
        private byte[] _pattern = new byte[4] { 0, 0, 0, 1 };

        /// <summary>
        /// Cached slices, each copied with its leading start code. They persist between calls and
        /// are cleared after a merge or whenever any other NAL type is seen.
        /// </summary>
        private byte[] _vps;
        private byte[] _sps;
        private byte[] _pps;
        private byte[] _sei;

        /// <summary>
        /// Returns the length the caller should decode from pData, or -1 when the buffer held only
        /// parameter sets or SEI that were cached. pData must come from Marshal.AllocHGlobal,
        /// because an IDR merge frees it with FreeHGlobal and replaces it with a new block that the
        /// caller then owns.
        /// </summary>
        public int IsNeedDecode(ref IntPtr pData, int length)
        {
            int resultLength = length;

            byte[] managedByte = new byte[length];

            Marshal.Copy(pData, managedByte, 0, length);

            var bs = new BoyerMoore(_pattern);
            // The slicing below treats these offsets as ascending. Bytes before the first start
            // code belong to no slice and are dropped.
            var offsetSlice = bs.SearchAll(managedByte, 0);

            // Such a buffer is returned untouched, and the cache is neither read nor cleared. A
            // buffer with no start code also returns length, since the loops below then do
            // nothing.
            if (offsetSlice.Count >= 4) //如果分割出来的数据大于等于四份，那么vps,sps,pps,3种帧是都有的，无需进行拼接处理
            {
                return resultLength;
            }

            List<byte[]> nalSlice = new List<byte[]>();

            var splicingLength = 0;

            for (int i = 0; i < offsetSlice.Count; i++)
            {
                // Each slice runs from its start code to the next one, or to the buffer end for
                // the last. For example, offsets 0, 30 and 42 in a 100-byte buffer give slices of
                // 30, 12 and 58 bytes.
                if (i == offsetSlice.Count - 1)
                {
                    splicingLength = managedByte.Length - offsetSlice[i];
                }
                else
                {
                    splicingLength = offsetSlice[i + 1] - offsetSlice[i];
                }

                byte[] nal = new byte[splicingLength];

                Array.Copy(managedByte, offsetSlice[i], nal, 0, nal.Length);

                nalSlice.Add(nal);
            }



            for (int i = 0; i < nalSlice.Count; i++)
            {
                byte[] itemNal = nalSlice[i];
                // A usable slice needs the 4-byte start code plus the 2-byte NAL header, so at
                // least 6 bytes; shorter slices change neither the cache nor the result.
                if (itemNal.Length <= 5)
                {
                    continue;
                }
                //5字节应该是判断帧类型的关键
                int nalType = (Convert.ToUInt16(itemNal[4]) & 0x7E) >> 1;

                // The NAL type is bits 1 to 6 of the first header byte. For example, 0x40 gives
                // (0x40 & 0x7E) >> 1 = 32 and 0x26 gives 19.
                switch (nalType)
                {
                    // A later slice of the same type overwrites the cached one, so only the most
                    // recent VPS, SPS, PPS or SEI is merged.
                    case 32:
                        {
                            //这是265的VPS帧
                            //保存住并且什么都不做
                            _vps = new byte[itemNal.Length];
                            Array.Copy(itemNal, 0, _vps, 0, itemNal.Length);
                            resultLength = -1;//不让此帧显示
                        }
                        break;
                    case 33:
                        {
                            //这是265的SPS帧
                            //保存住并且什么都不做
                            _sps = new byte[itemNal.Length];
                            Array.Copy(itemNal, 0, _sps, 0, itemNal.Length);
                            resultLength = -1;//不让此帧显示
                        }
                        break;
                    case 34:
                        {
                            //这是265的PPS帧
                            //保存住并且什么都不做
                            _pps = new byte[itemNal.Length];
                            Array.Copy(itemNal, 0, _pps, 0, itemNal.Length);
                            resultLength = -1;//不让此帧显示
                        }
                        break;
                    case 39:
                        {
                            //SEI帧，先缓存
                            _sei = new byte[itemNal.Length];
                            Array.Copy(itemNal, 0, _sei, 0, itemNal.Length);
                            resultLength = -1;//不让此帧显示
                        }
                        break;
                    // Type 19 is the only type merged here. If VPS, SPS or PPS is missing,
                    // continue moves to the next slice of the for loop and leaves the cache and
                    // the result as they were. A missing SEI is allowed and is simply left out.
                    case 19:
                        {
                            //这是265的IDR帧
                            //开始拼接之前保存的帧
                            if (_vps == null || _sps == null || _pps == null)
                            {
                                //关键帧缓存不完整，不解码
                                continue;
                            }
                            //拼接帧第一版：VPS+SPS+PPS+SEI+IFrame
                            byte[] idrMerge;

                            // Cached slices keep their start codes, so the merged buffer stays
                            // start-code delimited. For example, 28, 46 and 11 bytes of parameter
                            // sets plus a 5000-byte IDR with no SEI give 5085 bytes.
                            if (_sei != null)
                            {
                                //有SEI
                                idrMerge = new byte[_vps.Length + _sps.Length + _pps.Length + _sei.Length + itemNal.Length];

                                Array.Copy(_vps, 0, idrMerge, 0, _vps.Length);
                                Array.Copy(_sps, 0, idrMerge, _vps.Length, _sps.Length);
                                Array.Copy(_pps, 0, idrMerge, _vps.Length + _sps.Length, _pps.Length);
                                Array.Copy(_sei, 0, idrMerge, _vps.Length + _sps.Length + _pps.Length, _sei.Length);
                                Array.Copy(itemNal, 0, idrMerge, _vps.Length + _sps.Length + _pps.Length + _sei.Length, itemNal.Length);
                            }
                            else
                            {
                                //拼接帧第二版：VPS+SPS+PPS+IFrame
                                idrMerge = new byte[_vps.Length + _sps.Length + _pps.Length + itemNal.Length];

                                Array.Copy(_vps, 0, idrMerge, 0, _vps.Length);
                                Array.Copy(_sps, 0, idrMerge, _vps.Length, _sps.Length);
                                Array.Copy(_pps, 0, idrMerge, _vps.Length + _sps.Length, _pps.Length);
                                Array.Copy(itemNal, 0, idrMerge, _vps.Length + _sps.Length + _pps.Length, itemNal.Length);
                            }


                            //释放掉关键帧缓存信息
                            _vps = null;
                            // After this, the next IDR is merged only once a fresh VPS, SPS and
                            // PPS have arrived.
                            _sps = null;
                            _pps = null;
                            _sei = null;

                            //释放掉非托管内存
                            Marshal.FreeHGlobal(pData);

                            // The old block is already freed at this point, so pData must be
                            // reassigned before returning.
                            pData = Marshal.AllocHGlobal(idrMerge.Length);//申请内存

                            Marshal.Copy(idrMerge, 0, pData, idrMerge.Length);//将合成后的关键帧拷入非托管内存

                            // This overrides a -1 set earlier in the same buffer. For example, PPS
                            // then IDR, with VPS and SPS cached from earlier calls, returns the
                            // merged length.
                            resultLength = idrMerge.Length;
                        }
                        break;
                    default:
                        {
                            //其他判定为非I帧的帧，直接释放掉关键帧缓存信息
                            _vps = null;
                            _sps = null;
                            _pps = null;
                            _sei = null;
                            // Restoring length means a buffer such as SPS followed by a P slice is
                            // passed through at its original size instead of being hidden, but the
                            // SPS is no longer cached.
                            if (resultLength == -1)
                            {
                                resultLength = length;
                            }
                        }
                        break;
                }
            }

            return resultLength;
        }

        /// <summary>
        /// Reports whether any NAL unit after a four-byte start code has type 19. A start code in
        /// the last four bytes has no header byte in range and is skipped.
        /// </summary>
        public bool IsKeyFrame(IntPtr pData, int length)
        {
            byte[] managedBufferData = new byte[length];

            Marshal.Copy(pData, managedBufferData, 0, length);

            var bs = new BoyerMoore(new byte[] { 0, 0, 0, 1 });
            var offsetSlice = bs.SearchAll(managedBufferData, 0);

            if (offsetSlice.Count >= 0)
            {
                foreach (var item in offsetSlice)
                {
                    if (item + 4 >= managedBufferData.Length)
                    {
                        continue;
                    }

                    var nalType = (managedBufferData[item + 4] & 0x7E) >> 1;

                    if (nalType == 19)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Returns the VPS, SPS and PPS slices (start codes included) in that order. It returns
        /// null unless all three are present and at least three start codes were found. For a
        /// repeated type the last occurrence wins, and the instance cache is not touched.
        /// </summary>
        public List<byte[]> GetParamSetList(IntPtr pData, int length)
        {
            List<byte[]> keyFrame = null;

            byte[] managedBufferData = new byte[length];

            Marshal.Copy(pData, managedBufferData, 0, length);

            byte[] vps = null;
            byte[] sps = null;
            byte[] pps = null;

            var bs = new BoyerMoore(_pattern);
            var offsetSlice = bs.SearchAll(managedBufferData, 0);


            //关键帧必然会包含一个IFrame帧
            if (offsetSlice != null && offsetSlice.Count >= 3)
            {
                for (int i = 0; i < offsetSlice.Count; i++)
                {
                    int len = 0;
                    if (i == offsetSlice.Count - 1)
                    {
                        len = managedBufferData.Length - offsetSlice[i];
                    }
                    else
                    {
                        len = offsetSlice[i + 1] - offsetSlice[i];
                    }

                    var headOffset = offsetSlice[i] + 4;

                    if (headOffset >= managedBufferData.Length)
                    {
                        continue;
                    }

                    var nalType = (managedBufferData[headOffset] & 0x7E) >> 1;

                    //判断H265帧类型
                    if (nalType == 32)
                    {
                        //This is vps frame
                        vps = new byte[len];
                        Array.Copy(managedBufferData, offsetSlice[i], vps, 0, vps.Length);
                    }
                    else if (nalType == 33)
                    {
                        //this is sps frame
                        sps = new byte[len];
                        Array.Copy(managedBufferData, offsetSlice[i], sps, 0, sps.Length);
                    }
                    else if (nalType == 34)
                    {
                        //this is pps frame
                        pps = new byte[len];
                        Array.Copy(managedBufferData, offsetSlice[i], pps, 0, pps.Length);
                    }
                }
            }

            if (vps != null && sps != null && pps != null)
            {
                keyFrame = new List<byte[]>
                {
                    vps, sps, pps
                };
            }

            return keyFrame;
        }
    }
}
