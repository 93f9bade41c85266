/*
 * Decodes raw H.264 data through the native HiSilicon decoder and hands each decoded picture to
 * subscribers, to a drawer bound to a window, or to both. Init creates the drawer and the native
 * handle. DecodeFrame feeds in the input, then drains every picture the decoder has ready, copying
 * its three planes into one contiguous Y-then-U-then-V buffer. Dispose releases the native handle
 * and the drawer, sharing a lock with DecodeFrame so the handle is not destroyed during a decode
 * call. Snapshots and the Sd frame methods throw NotSupportedException.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Events;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.VideoDrawer;
using Calnevio.Decoder.Wrapper;
using Calnevio.Decoder.Wrapper.HiSilicon;

namespace Calnevio.Decoder.VideoDecoders.HiSilicon
{
    internal class HiSiliconH264 : BaseVideoDecoder
    {
        /// <summary>
        /// 解码器句柄
        /// </summary>
        private IntPtr _decHandle;

        /// <summary>
        /// 解码帧信息
        /// </summary>
        private HiSiliconH264Sdk.hiH264_DEC_FRAME_S _decFrame;

        /// <summary>
        /// 展示图像的窗口句柄
        /// </summary>
        private IntPtr _hwnd;


        /// <summary>
        /// WinForms control behind the window handle; its current Width and Height are passed to
        /// the drawer on every frame.
        /// </summary>
        private Control _control;

        /// <summary>
        /// 图像尺寸方式
        /// </summary>
        private VideoDrawSizeMode _drawSizeMode;

        /// <summary>
        /// 解码时的数据锁
        /// </summary>
        private object _decoderLocker = new object();

        /// <summary>
        /// 图像绘制器
        /// </summary>
        private IDrawer _drawer;

        public HiSiliconH264()
        {
            // Runs before any native call, so the HiSilicon DLL folder matching the process
            // bitness is on the search path when the SDK is first used.
            RegisterBinaries("Decoders\\HiSilicon");
        }

        #region BaseVideoDecoder

        public override void Init(IntPtr windowHwnd,
            VideoDrawerType videoDrawerType = VideoDrawerType.Gdi,
            VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Resize)
        {
            _hwnd = windowHwnd;
            _drawSizeMode = drawSizeMode;
            // With a zero handle, only the native decoder is created and results reach callers
            // through OnDecodeCompleteEvent alone; VideoDrawerType.None keeps the control but
            // creates no drawer.
            if (windowHwnd != IntPtr.Zero)
            {
                _control = Control.FromHandle(windowHwnd);
                if (videoDrawerType != VideoDrawerType.None)
                {
                    _drawer = DrawerFactory.CreateDrawer(videoDrawerType);
                    _drawer.Init(windowHwnd, drawSizeMode);
                }
            }

            // Picture size, buffer count and work mode are fixed here and passed by reference to
            // Hi264DecCreate. GenerateWorkMode(true, false, false, false) yields 0: direct output
            // clears the base bit and no flag bits are added.
            HiSiliconH264Sdk.hiH264_DEC_ATTR_S m_Attr = new HiSiliconH264Sdk.hiH264_DEC_ATTR_S
            {
                uPictureFormat = 0,
                uStreamInType = 0,
                uPicWidthInMB = 0x78,
                uPicHeightInMB = 0x43,
                uBufNum = 4,
                uWorkMode = GenerateWorkMode(true, false, false, false)
            };

            _decHandle = HiSiliconH264Sdk.Hi264DecCreate(ref m_Attr);
            _decFrame = new HiSiliconH264Sdk.hiH264_DEC_FRAME_S();

            // IsInit is set even if Hi264DecCreate returned a zero handle; DecodeFrame then
            // returns quietly at its handle check instead of throwing.
            IsInit = true;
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

                // With neither a window nor a decode subscriber, nothing would consume the output,
                // so the input is not fed to the decoder at all.
                if (_hwnd == IntPtr.Zero && !IsOnDecodeCompleteEventRegistered())
                {
                    return;
                }

                // The first call passes the new input. Each later call in the loop passes no data,
                // so the decoder emits any further pictures it still holds, until it returns -1.
                // The code treats a return of 0 with bError 0 as a picture ready in _decFrame.
                int result = HiSiliconH264Sdk.Hi264DecFrame(_decHandle, data, (uint) length, 0, ref _decFrame, 0);
                while (result != -1)
                {
                    if (result == 0 && _decFrame.bError == 0)
                    {
                        if (_hwnd == IntPtr.Zero && !IsOnDecodeCompleteEventRegistered())
                        {
                            return;
                        }

                        int pic_height = (int) _decFrame.uHeight;
                        int pic_width = (int) _decFrame.uWidth;
                        // Plane sizes assume 4:2:0 sampling. For a 1920x1080 picture, Y is
                        // 2,073,600 bytes and U and V are 518,400 each, 3,110,400 in all.
                        int ySize = pic_width * pic_height;
                        int uSize = pic_width * pic_height / 4;
                        int vSize = uSize;

                        /* alloc mem */
                        IntPtr pImgData = Marshal.AllocHGlobal(ySize + uSize + vSize);
                        // The planes are copied tightly packed with no row stride: Y at offset 0,
                        // U at ySize, V at ySize + uSize. Both drawers read the buffer with that
                        // layout.
                        WinApi.CopyMemory(pImgData, _decFrame.pY, (uint) ySize);
                        WinApi.CopyMemory(IntPtr.Add(pImgData, ySize), _decFrame.pU, (uint) uSize);
                        WinApi.CopyMemory(IntPtr.Add(pImgData, ySize + uSize), _decFrame.pV, (uint) vSize);

                        if (IsOnDecodeCompleteEventRegistered())
                        {
                            // Subscribers get their own managed copy, so they may keep the array
                            // after the handler returns.
                            byte[] imgBytes = new byte[ySize + uSize + vSize];
                            Marshal.Copy(pImgData, imgBytes, 0, imgBytes.Length);
                            OnDecodeComplete(new OnDecodeCompleteEventArgs(imgBytes, imgBytes.Length, pic_width,
                                pic_height));
                        }

                        if (_hwnd != IntPtr.Zero && _control != null)
                        {
                            // The drawer is called synchronously and pImgData is freed right after
                            // it returns, so a drawer that uses the data later must copy it first,
                            // as SdlDrawer does.
                            _drawer?.DrawFrame(_control.Width, _control.Height, pImgData,
                                ySize + uSize + vSize, pic_width, pic_height);
                        }

                        Marshal.FreeHGlobal(pImgData);
                    }

                    //Get Next Frame
                    result = HiSiliconH264Sdk.Hi264DecFrame(_decHandle, IntPtr.Zero, 0, 0, ref _decFrame, 0);
                }
            }
        }

        /// <summary>
        /// The unmanaged copy lives only for the synchronous decode call and is freed once that
        /// call returns.
        /// </summary>
        public override void DecodeFrame(byte[] bytes, long timeStamp = 0)
        {
            IntPtr pBytes = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, pBytes, bytes.Length);
            DecodeFrame(pBytes, bytes.Length, timeStamp);
            Marshal.FreeHGlobal(pBytes);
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
        /// Does nothing before Init. Afterwards the handle and drawer are released under the decode
        /// lock, so a running DecodeFrame finishes first, and later calls find a zero handle and
        /// return.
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
                    HiSiliconH264Sdk.Hi264DecDestroy(_decHandle);
                    _decHandle = IntPtr.Zero;
                }
                if (_drawer != null)
                {
                    _drawer.Dispose();
                    _drawer = null;
                }
            }
        }

        /// <summary>
        /// 生成新的工作模式码
        /// </summary>
        /// <param name="directOutput"></param>
        /// <param name="watermark"></param>
        /// <param name="deinterlace"></param>
        /// <param name="multiThread"></param>
        /// <returns></returns>
        private uint GenerateWorkMode(bool directOutput = false, bool watermark = false, bool deinterlace = false,
            bool multiThread = true)
        {
            // Bit value 1 is set unless direct output is requested; watermark, deinterlace and
            // multi-thread OR in 2, 16 and 32. The default arguments give 1 | 32 = 33.
            uint mode;
            if (directOutput)
            {
                mode = 0;
            }
            else
            {
                // 默认启动显示方式
                mode = 1;
            }

            if (watermark)
            {
                mode |= 2;
            }

            if (deinterlace)
            {
                mode |= 16;
            }

            if (multiThread)
            {
                mode |= 32;
            }

            return mode;
        }

        #endregion
    }
}
