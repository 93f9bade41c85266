using System.Runtime.InteropServices;

namespace CyveNo.Sdk
{
    /// <summary>
    /// Native entry points in the 32-bit libtranscode.dll, which only loads into an x86 process.
    /// String arguments are marshalled as ANSI by default, so paths with characters outside the
    /// current code page may not reach the library intact. Return codes come back unchanged.
    /// </summary>
    public class TranscoderSdk
    {
        /// <summary>
        /// This crosses to native code as its int value, 0, 1 and 2 in declaration order.
        /// Reordering the members changes what the library receives.
        /// </summary>
        public enum FF_OS_PLATFORM
        {
            FF_OS_APPLE,        //IOX 设备
            FF_OS_ANDROID,      //安卓设备
            FF_OS_WINDOWS,      //windows
        };

        /*------------------------------------ffmpeg接口---------------------------------------------*/
        /// <summary>
        /// g711a wav 转码 这个接口慎用，因为转码过程是以阻塞方式挡墙线程中处理，转码结束才会返回执行下一跳语句，
        /// 如果在android或者ios主线程中持续阻塞，会导致ANR现象，甚至自动退出APP
        /// </summary>
        /// <param name="inputfile"></param>
        /// <param name="outputfile"></param>
        /// <returns></returns>
        [DllImport("libump\\win-x86\\libtranscode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ffcmd_media_transcode_g711a_wav(string inputfile, string outputfile);

        /// <summary>
        /// 厂家EHome（mpeg4p2）转码 （启动异步线程来处理）
        /// 1、ligduT_InitializeEnvironment_withlicense  初始化转码库 传入的是授权license接口
        /// </summary>
        /// <param name="inputfile"></param>
        /// <param name="outputfile"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="os_platform"></param>
        /// <returns></returns>
        [DllImport("libump\\win-x86\\libtranscode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ffcmd_ehome_mpeg2ps_transcode_mpeg4p14(string inputfile, string outputfile, string key, string iv, TranscoderSdk.FF_OS_PLATFORM os_platform);

        /// <summary>
        /// 原始解析后的mpeg2ps视频，直接转mpeg4p14 转码 （启动异步线程来处理）
        /// 1、ligduT_InitializeEnvironment_withlicense  初始化转码库 传入的是授权license接口
        /// </summary>
        /// <param name="inputfile"></param>
        /// <param name="outputfile"></param>
        /// <returns></returns>
        [DllImport("libump\\win-x86\\libtranscode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ffcmd_mpeg2ps_transcode_mpeg4p14(string inputfile, string outputfile);



        /// <summary>
        /// 获取视频文件信息
        ///  1、ligduT_InitializeEnvironment_withlicense  初始化转码库 传入的是授权license接口
        /// </summary>
        /// <param name="inputfile"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [DllImport("libump\\win-x86\\libtranscode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ffcmd_media_info(string inputfile, ref ffcmd_media_file_context ctx);
    }
}
