/*
 * Decodes H.265 through a native HiSilicon decoder handle and delivers each finished picture as
 * packed 8-bit I420 bytes to a decode listener and an optional window drawer. Init reserves a
 * channel id from a table shared by all instances and creates the handle with managed allocation
 * and logging callbacks; it must run before DecodeFrame. Dispose deletes the handle and marks the
 * channel id free for reuse. DecodeFrame feeds a buffer to the native decoder repeatedly,
 * advancing by the bytes reported consumed, until it asks for more data or stops producing frames.
 * The framed-input and snapshot entry points throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Events;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.VideoDrawer;
using Calnevio.Decoder.Wrapper.HiSilicon;

namespace Calnevio.Decoder.VideoDecoders.HiSilicon
{
    internal class HiSiliconH265 : BaseVideoDecoder
    {
        /// <summary>
        /// Shared across instances, this maps every channel id ever handed out to whether it is in
        /// use. Ids start at 1 and entries are only added or flagged, never removed, so the keys
        /// stay 1..Count.
        /// </summary>
        private static Dictionary<uint, bool> _channelIdList = new Dictionary<uint, bool>();
        /// <summary>
        /// Guards the shared channel table; _decoderLocker only protects a single instance.
        /// </summary>
        private static readonly object _chennelIdLocker = new object();

        private readonly object _decoderLocker = new object();

        /// <summary>
        /// The callback delegates are kept in fields so the garbage collector does not reclaim them
        /// while the native decoder can still call them through the function pointers passed at
        /// Create.
        /// </summary>
        private HiSiliconH265Sdk.AlgMallocFxn _mallocFxn;
        private HiSiliconH265Sdk.AlgFreeFxn _freeFxn;
        private HiSiliconH265Sdk.AlgLogFxn _logFxn;
        /// <summary>
        /// Zero until Create succeeds and again after Dispose; DecodeFrame returns early while it
        /// is zero.
        /// </summary>
        private IntPtr _decHandle = IntPtr.Zero;
        private uint _channelId;

        private IntPtr _hwnd;
        private Control _control;
        private VideoDrawSizeMode _drawSizeMode;
        private IDrawer _drawer;

        public HiSiliconH265()
        {
            RegisterBinaries("Decoders\\HiSilicon");
            _mallocFxn = new HiSiliconH265Sdk.AlgMallocFxn(MallocFxn);
            _freeFxn = new HiSiliconH265Sdk.AlgFreeFxn(FreeFxn);
            _logFxn = new HiSiliconH265Sdk.AlgLogFxn(LogFxn);
        }

        public override void Init(IntPtr windowHwnd, VideoDrawerType videoDrawerType = VideoDrawerType.Gdi, VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Resize)
        {
            _hwnd = windowHwnd;
            _drawSizeMode = drawSizeMode;

            if (windowHwnd != IntPtr.Zero)
            {
                // Control.FromHandle returns null for a handle that isn't a Windows Forms control.
                // In that case nothing is drawn, though a drawer may still be created.
                _control = Control.FromHandle(windowHwnd);
                if (videoDrawerType != VideoDrawerType.None)
                {
                    _drawer = DrawerFactory.CreateDrawer(videoDrawerType);
                    _drawer.Init(windowHwnd, drawSizeMode);
                }
            }

            // The channel id is reserved before Create and passed in InitParam; each callback
            // takes a channel id as its first argument.
            _channelId = GetUnUsedChannelId();
            // The limits are fixed at 1920x1080 with 8-bit depth, single-threaded decoding and
            // output in display order.
            var para = new HiSiliconH265Sdk.InitParam
            {
                ChannelId = _channelId,
                MaxWidth = 1920,
                MaxHeight = 1080,
                MaxRefNum = 2,
                MaxVPSNum = 2,
                MaxSPSNum = 2,
                MaxPPSNum = 8,
                BitDepth = 8,
                MvcEnable = 0,
                ThreadType = HiSiliconH265Sdk.ThreadType.SingleThread,
                OutputOrder = HiSiliconH265Sdk.OutputOrder.DisplayOrder,
                MallocFxn = _mallocFxn,
                FreeFxn = _freeFxn,
                LogFxn = _logFxn
            };

            // Create fills _decHandle by ref and returns 0 on success. Any other value resets the
            // handle and throws, leaving IsInit false.
            int ret = HiSiliconH265Sdk.Create(ref _decHandle, ref para);
            if (ret != 0)
            {
                _decHandle = IntPtr.Zero;
                throw new Exception("Decoder init failed!");
            }

            IsInit = true;
        }

        /// <summary>
        /// Native log messages are discarded.
        /// </summary>
        private void LogFxn(uint channelId, HiSiliconH265Sdk.AlgLogLevel level, IntPtr msg)
        {
        }

        /// <summary>
        /// Memory the native decoder requests comes from AllocHGlobal in MallocFxn, so it has to be
        /// released with FreeHGlobal; these two callbacks stay paired.
        /// </summary>
        private void FreeFxn(uint channelId, IntPtr mem)
        {
            Marshal.FreeHGlobal(mem);
        }

        /// <summary>
        /// The requested size is cast to int and the channel id is ignored.
        /// </summary>
        private IntPtr MallocFxn(uint channelId, uint size)
        {
            return Marshal.AllocHGlobal((int)size);
        }

        public override void DecodeFrame(IntPtr data, int length, long timeStamp = 0)
        {
            if (!IsInit)
            {
                throw new Exception("You must init decoder first!");
            }

            lock (_decoderLocker)
            {
                if (_decHandle == IntPtr.Zero)
                {
                    return;
                }

                // With no window and no listener, the input is dropped before it reaches the
                // native decoder.
                if ((_hwnd == IntPtr.Zero) && !IsOnDecodeCompleteEventRegistered())
                {
                    return;
                }

                var inArgs = new HiSiliconH265Sdk.InArgs
                {
                    DecodeMode = HiSiliconH265Sdk.DecodeMode.Decode,
                    Stream = data,
                    StreamLen = (uint)length
                };
                var outArgs = new HiSiliconH265Sdk.OutArgs();
                // A nonzero return from this first call ends the method without output.
                var ret = HiSiliconH265Sdk.DecodeFrame(_decHandle, ref inArgs, ref outArgs);
                uint bytesCount = 0;
                if (ret == 0)
                {
                    // The loop stops when the decoder needs more bits. On FrameReady it delivers
                    // the frame, adds BytsConsumed to the running total and, if input remains,
                    // decodes again from that offset, continuing only when that call returns 0.
                    // Any other status, an exhausted buffer or a failed call leaves through the
                    // break. Example: with length 5000 and 3000 bytes consumed first, the second
                    // call starts at offset 3000 with 2000 bytes.
                    while (outArgs.DecodeStatus != HiSiliconH265Sdk.DecodeStatus.NeedMoreBits)
                    {
                        if (outArgs.DecodeStatus == HiSiliconH265Sdk.DecodeStatus.FrameReady)
                        {
                            // Checked again for each frame, so a listener removed partway through
                            // a buffer stops delivery for the rest of it.
                            if ((_hwnd == IntPtr.Zero) && !IsOnDecodeCompleteEventRegistered())
                            {
                                return;
                            }

                            var height = (int)outArgs.DecHeight;
                            var width = (int)outArgs.DecWidth;
                            // The decoder's planes are copied into a stride-free I420 array, and
                            // an unmanaged copy is made for the drawer, which takes a pointer;
                            // that copy is freed right after drawing.
                            var multiViewBytes = GetMultiViewYuvBytes(outArgs);
                            var multiViewBytesPtr = Marshal.AllocHGlobal(multiViewBytes.Length);
                            Marshal.Copy(multiViewBytes, 0, multiViewBytesPtr, multiViewBytes.Length);

                            if (IsOnDecodeCompleteEventRegistered())
                            {
                                OnDecodeComplete(new OnDecodeCompleteEventArgs(multiViewBytes, multiViewBytes.Length, width, height));
                            }

                            if ((_hwnd != IntPtr.Zero) && _control != null)
                            {
                                _drawer?.DrawFrame(_control.Width, _control.Height, multiViewBytesPtr, multiViewBytes.Length, width, height);
                            }

                            Marshal.FreeHGlobal(multiViewBytesPtr);

                            // BytsConsumed is reported per call, so the running total is the
                            // offset of the next unread input byte.
                            bytesCount += outArgs.BytsConsumed;
                            if (bytesCount < length)
                            {
                                var dataIntPtr = IntPtr.Add(data, (int)bytesCount);
                                inArgs.Stream = dataIntPtr;
                                inArgs.StreamLen = ((uint)length - bytesCount);
                                ret = HiSiliconH265Sdk.DecodeFrame(_decHandle, ref inArgs, ref outArgs);
                                if (ret == 0)
                                    continue;
                            }
                        }
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Copies the managed buffer to unmanaged memory for the pointer overload and frees it
        /// after the synchronous decode.
        /// </summary>
        public override void DecodeFrame(byte[] bytes, long timeStamp = 0)
        {
            IntPtr dataPtr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, dataPtr, bytes.Length);
            DecodeFrame(dataPtr, bytes.Length, timeStamp);
            Marshal.FreeHGlobal(dataPtr);
        }

        public override void DecodeSdFrame(IntPtr data, int length, ConnectType connectType = ConnectType.P2P)
        {
            throw new NotSupportedException();
        }

        public override void DecodeSdFrame(byte[] bytes, ConnectType connectType = ConnectType.P2P)
        {
            throw new NotSupportedException();
        }

        public override void SnapShot(string picPath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes the native handle, disposes the drawer and marks the channel id free so a later
        /// Init in any instance can reuse it. Afterwards DecodeFrame returns at its handle check
        /// because the handle is zero.
        /// </summary>
        public override void Dispose()
        {
            if (!IsInit)
            {
                return;
            }

            lock (_decoderLocker)
            {
                if (_decHandle != IntPtr.Zero)
                {
                    HiSiliconH265Sdk.Delete(_decHandle);
                    _decHandle = IntPtr.Zero;
                }

                if (_drawer != null)
                {
                    _drawer.Dispose();
                    _drawer = null;
                }

                RemoveChannelId(_channelId);
            }
        }

        /// <summary>
        /// Returns 1 for an empty table. Otherwise it reuses the first free id in the dictionary's
        /// enumeration, or appends Count+1 when none is free. Key 0 never occurs in the table, so
        /// the default pair FirstOrDefault returns when nothing matches has Key 0 and signals that
        /// no id is free. Example: {1 used, 2 used} gives 3, and {1 used, 2 free} gives 2.
        /// </summary>
        private uint GetUnUsedChannelId()
        {
            uint curChannelId = 1;
            lock (_chennelIdLocker)
            {
                if (_channelIdList.Count == 0)
                {
                    _channelIdList.Add(1, true);
                }
                else
                {
                    var unUsedChannel = _channelIdList.FirstOrDefault(o => o.Value == false);
                    if (unUsedChannel.Key == 0)
                    {
                        curChannelId = (uint)(_channelIdList.Count + 1);
                        _channelIdList.Add(curChannelId, true);
                    }
                    else
                    {
                        curChannelId = unUsedChannel.Key;
                        _channelIdList[curChannelId] = true;
                    }
                }
            }
            return curChannelId;
        }

        /// <summary>
        /// Marks the id free instead of removing it, which keeps the keys contiguous for the
        /// Count+1 rule; unknown ids are ignored.
        /// </summary>
        private void RemoveChannelId(uint channelId)
        {
            lock (_chennelIdLocker)
            {
                if (_channelIdList.ContainsKey(channelId))
                {
                    _channelIdList[channelId] = false;
                }
            }
        }

        /// <summary>
        /// Builds packed I420 by dropping row padding. Each of the DecHeight luma rows copies
        /// DecWidth bytes out of YStride, then each half-height U and V row copies DecWidth/2 bytes
        /// out of UVStride. Example: 1920x1080 with YStride 2048 copies 1920 of every 2048 bytes
        /// for 1080 rows, then 540 rows of 960 bytes per chroma plane, 3110400 bytes in all.
        /// </summary>
        private byte[] GetMultiViewYuvBytes(HiSiliconH265Sdk.OutArgs outArgs)
        {
            uint yLength = outArgs.DecWidth * outArgs.DecHeight;
            uint uLength = (outArgs.DecWidth * outArgs.DecHeight) / 4;
            uint vLength = uLength;

            // Each plane is first copied whole, padding included, into a managed array so its rows
            // can be sliced by stride.
            var yBytes = new byte[outArgs.DecHeight * outArgs.YStride];
            var uBytes = new byte[(outArgs.DecHeight >> 1) * outArgs.UVStride];
            var vBytes = new byte[uBytes.Length];

            Marshal.Copy(outArgs.OutYUV[0], yBytes, 0, yBytes.Length);
            Marshal.Copy(outArgs.OutYUV[1], uBytes, 0, uBytes.Length);
            Marshal.Copy(outArgs.OutYUV[2], vBytes, 0, vBytes.Length);

            byte[] result = new byte[yLength + uLength + vLength];
            int resultCount = 0;

            // 8bit-y
            for (int line = 0; line < outArgs.DecHeight; line++)
            {
                Array.Copy(yBytes, line * outArgs.YStride, result, resultCount, outArgs.DecWidth);
                resultCount += (int)outArgs.DecWidth;
            }

            // 8bit-u
            for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
            {
                Array.Copy(uBytes, line * outArgs.UVStride, result, resultCount, (outArgs.DecWidth >> 1));
                resultCount += (int)(outArgs.DecWidth >> 1);
            }

            // 8bit-v
            for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
            {
                Array.Copy(vBytes, line * outArgs.UVStride, result, resultCount, (outArgs.DecWidth >> 1));
                resultCount += (int)(outArgs.DecWidth >> 1);
            }

            return result;
        }

        /// <summary>
        /// Extracts the planes in the same way as GetMultiViewYuvBytes, but branches on the luma
        /// and chroma bit depths the decoder reports.
        /// </summary>
        private byte[] GetYuvBytes(HiSiliconH265Sdk.OutArgs outArgs)
        {
            uint yLength = outArgs.DecWidth * outArgs.DecHeight;
            uint uLength = (outArgs.DecWidth * outArgs.DecHeight) / 4;
            uint vLength = uLength;

            var yBytes = new byte[outArgs.DecHeight * outArgs.YStride];
            var uBytes = new byte[(outArgs.DecHeight >> 1) * outArgs.UVStride];
            var vBytes = new byte[uBytes.Length];

            Marshal.Copy(outArgs.OutYUV[0], yBytes, 0, yBytes.Length);
            Marshal.Copy(outArgs.OutYUV[1], uBytes, 0, uBytes.Length);
            Marshal.Copy(outArgs.OutYUV[2], vBytes, 0, vBytes.Length);

            byte[] result = new byte[yLength + uLength + vLength];
            // When both depths are 8, luma rows are copied exactly as in GetMultiViewYuvBytes; the
            // other branches handle mixed or deeper depths.
            int resultCount = 0;


            // Y
            if (outArgs.BitDepthY == 8)
            {
                if (outArgs.BitDepthC == 8)
                {
                    // 8bit-y
                    for (int line = 0; line < outArgs.DecHeight; line++)
                    {
                        Array.Copy(yBytes, line * outArgs.YStride, result, resultCount, outArgs.DecWidth);
                        resultCount += (int)outArgs.DecWidth;
                    }
                }
                else
                {
                    // 10bit-16bit-y
                    for (int line = 0; line < outArgs.DecHeight; line++)
                    {
                        // Here luma is 8-bit but chroma is not, so each luma byte is followed by a
                        // zero byte. A value v becomes the little-endian 16-bit value v, matching
                        // the two-byte chroma samples.
                        for (int i = 0; i < outArgs.DecWidth; i++)
                        {
                            Array.Copy(yBytes, line * outArgs.YStride + i, result, resultCount, 1);
                            resultCount += 1;
                            Array.Copy(new byte[] { 0 }, 0, result, resultCount, 1);
                            resultCount += 1;
                        }
                    }
                }
            }
            else
            {
                // For deeper luma, each row is read from offset line*YStride*2 and copied as
                // DecWidth*2 bytes, two per sample.
                for (int line = 0; line < outArgs.DecHeight; line++)
                {
                    Array.Copy(yBytes, line * outArgs.YStride * 2, result, resultCount, outArgs.DecWidth * 2);
                    resultCount += (int)outArgs.DecWidth * 2;
                }
            }


            // UV
            if (outArgs.BitDepthC == 8)
            {
                // With 8-bit chroma, rows are copied like luma when luma is also 8-bit; otherwise
                // each chroma byte is widened to two bytes with a zero high byte to match the
                // two-byte luma.
                if (outArgs.BitDepthY == 8)
                {
                    // 8bit-u
                    for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
                    {
                        Array.Copy(uBytes, line * outArgs.UVStride, result, resultCount, (outArgs.DecWidth >> 1));
                        resultCount += (int)(outArgs.DecWidth >> 1);
                    }
                    // 8bit-v
                    for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
                    {
                        Array.Copy(vBytes, line * outArgs.UVStride, result, resultCount, (outArgs.DecWidth >> 1));
                        resultCount += (int)(outArgs.DecWidth >> 1);
                    }
                }
                else
                {
                    // 10bit-16bit-u
                    for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
                    {
                        for (int i = 0; i < (outArgs.DecWidth >> 1); i++)
                        {
                            Array.Copy(uBytes, line * outArgs.UVStride + i, result, resultCount, 1);
                            resultCount += 1;
                            Array.Copy(new byte[] { 0 }, 0, result, resultCount, 1);
                            resultCount += 1;
                        }
                    }

                    // 10bit-16bit-v
                    for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
                    {
                        for (int i = 0; i < (outArgs.DecWidth >> 1); i++)
                        {
                            Array.Copy(vBytes, line * outArgs.UVStride + i, result, resultCount, 1);
                            resultCount += 1;
                            Array.Copy(new byte[] { 0 }, 0, result, resultCount, 1);
                            resultCount += 1;
                        }
                    }
                }
            }
            else
            {
                // For deeper chroma, each U row and then each V row is read from offset
                // line*UVStride*2 as (DecWidth/2)*2 bytes.
                for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
                {
                    Array.Copy(uBytes, line * outArgs.UVStride * 2, result, resultCount, (outArgs.DecWidth >> 1) * 2);
                    resultCount += (int)(outArgs.DecWidth >> 1) * 2;
                }

                for (int line = 0; line < (outArgs.DecHeight >> 1); line++)
                {
                    Array.Copy(vBytes, line * outArgs.UVStride * 2, result, resultCount, (outArgs.DecWidth >> 1) * 2);
                    resultCount += (int)(outArgs.DecWidth >> 1) * 2;
                }
            }

            return result;
        }
    }
}
