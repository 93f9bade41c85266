/*
 * Contract for writing a video file: Create opens it with size, codec and frame rate, timed video
 * and audio writes follow, then Close ends it.
 */
using System;
using Calnevio.Decoder.Enums;

namespace Calnevio.Decoder.Interface
{
    public interface IVideoWriter
    {
        void Create(string fileName, int width = 1920, int height = 1080,
            VideoCodecType videoCodecType = VideoCodecType.H264, int framerate = 15);

        void WriteVideo(DateTime time, IntPtr pData, int length);

        void WriteAudio(DateTime time, IntPtr pData, int length);

        void Close();
    }
}
