/*
 * Provides the shared base for video decoders. Concrete decoders implement init, decoding,
 * snapshot and disposal, and this class owns the three completion events and the helpers that
 * raise them or check for subscribers. Decoders call the IsXRegistered checks to skip work that no
 * subscriber would receive, and call the protected On methods to publish results. A static helper
 * lets a decoder's constructor point the Windows DLL search path at its native binaries before any
 * native call is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Events;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.Wrapper;

namespace Calnevio.Decoder.VideoDecoders
{
    abstract class BaseVideoDecoder : IVideoDecoder
    {
        /// <summary>
        /// 初始化
        /// </summary>
        protected bool IsInit;

        public abstract void Dispose();
        public abstract void Init(IntPtr windowHwnd,
            VideoDrawerType videoDrawerType = VideoDrawerType.Gdi,
            VideoDrawSizeMode drawSizeMode = VideoDrawSizeMode.Resize);

        public abstract void DecodeFrame(IntPtr data, int length, long timeStamp = 0);

        public abstract void DecodeFrame(byte[] bytes, long timeStamp = 0);

        public abstract void DecodeSdFrame(IntPtr data, int length,
            ConnectType connectType = ConnectType.P2P);

        public abstract void DecodeSdFrame(byte[] bytes,
            ConnectType connectType = ConnectType.P2P);

        public abstract void SnapShot(string picPath);

        /// <summary>
        /// 视频解码成功后触发回调
        /// </summary>
        public event EventHandler<OnDecodeCompleteEventArgs> OnDecodeCompleteEvent;

        /// <summary>
        /// 快照完成后触发回调
        /// </summary>
        public event EventHandler<OnSnapShotCompleteEventArgs> OnSnapShotCompleteEvent;

        /// <summary>
        /// 视频码流平滑处理时的回调
        /// </summary>
        public event EventHandler<OnStreamNormalizedEventArgs> OnStreamNormalizedEvent;


        #region Register

        /// <summary>
        /// 注册快照结束后的回调
        /// </summary>
        /// <param name="onSnapShotComplete"></param>
        public void RegisterSnapShotCompleteCallBack(EventHandler<OnSnapShotCompleteEventArgs> onSnapShotComplete)
        {
            // Handlers accumulate, so registering the same delegate twice makes it run twice for
            // each event.
            this.OnSnapShotCompleteEvent += onSnapShotComplete;
        }

        /// <summary>
        /// 注册视频解码完毕后的回调
        /// </summary>
        /// <param name="onDecodeComplete"></param>
        public virtual void RegisterDecodeCompleteCallBack(EventHandler<OnDecodeCompleteEventArgs> onDecodeComplete)
        {
            this.OnDecodeCompleteEvent += onDecodeComplete;
        }

        /// <summary>
        /// 注册平滑码流后的回调
        /// </summary>
        /// <param name="onStreamNormalized"></param>
        public void RegisterStreamNormalizedCallBack(EventHandler<OnStreamNormalizedEventArgs> onStreamNormalized)
        {
            this.OnStreamNormalizedEvent += onStreamNormalized;
        }

        #endregion

        #region Event

        protected virtual void OnSnapShotComplete(OnSnapShotCompleteEventArgs e)
        {
            // The null-conditional invoke makes raising with no subscribers a no-op. Handlers run
            // synchronously on the raising thread; for decode results in HiSiliconH264, that is
            // the thread calling DecodeFrame.
            OnSnapShotCompleteEvent?.Invoke(this, e);
        }

        protected virtual void OnDecodeComplete(OnDecodeCompleteEventArgs e)
        {
            OnDecodeCompleteEvent?.Invoke(this, e);
        }

        protected virtual void OnStreamNormalized(OnStreamNormalizedEventArgs e)
        {
            OnStreamNormalizedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Lets a decoder skip copying pixel data into managed arrays when no handler would receive
        /// it.
        /// </summary>
        protected bool IsOnDecodeCompleteEventRegistered()
        {
            return OnDecodeCompleteEvent != null;
        }

        protected bool IsOnStreamNormalizedEventRegistered()
        {
            return OnStreamNormalizedEvent != null;
        }

        protected bool IsOnSnapShotCompleteEventRegistered()
        {
            return this.OnSnapShotCompleteEvent != null;
        }

        #endregion

        #region Dll

        /// <summary>
        /// 已注册的路径
        /// </summary>
        private static List<string> _registeredPath = new List<string>();

        /// <summary>
        /// Searches upward from the current directory for "&lt;path&gt;\x64" or "&lt;path&gt;\x86",
        /// chosen by process bitness, and makes the first match the DLL search directory. For
        /// example, with current directory C:\app\bin, path Decoders\HiSilicon and a 64-bit
        /// process, it tries C:\app\bin\Decoders\HiSilicon\x64, then C:\app\Decoders\HiSilicon\x64,
        /// then C:\Decoders\HiSilicon\x64. It stops when GetParent returns null at the root.
        /// </summary>
        protected static void RegisterBinaries(string path)
        {
            // A path is recorded only when its folder was found, so a path that was not found is
            // searched again on every call.
            if (_registeredPath.Contains(path))
            {
                return;
            }

            // Non-Windows platforms fall through without registering anything.
            switch (System.Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    string currentPath = System.Environment.CurrentDirectory;
                    string arch = System.Environment.Is64BitProcess ? "x64" : "x86";
                    while (currentPath != null)
                    {
                        string dllPath = Path.Combine(currentPath, Path.Combine(path, arch));
                        if (Directory.Exists(dllPath))
                        {
                            RegisterLibrariesSearchPath(dllPath);
                            _registeredPath.Add(path);
                            break;
                        }

                        currentPath = Directory.GetParent(currentPath)?.FullName;
                    }

                    break;
            }
        }

        /// <summary>
        /// 注册库文件的搜索路径
        /// </summary>
        /// <param name="path"></param>
        private static void RegisterLibrariesSearchPath(string path)
        {
            // SetDllDirectory holds a single directory per process, so registering a second
            // decoder's folder replaces the first one for later native loads.
            switch (System.Environment.OSVersion.Platform)
            {
                // Windows
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    WinApi.SetDllDirectory(path);
                    break;
            }
        }

        #endregion
    }
}
