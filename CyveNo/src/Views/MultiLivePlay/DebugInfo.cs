/*
 * Holds a set of public fields with no methods or checks, so any code can set or read any value.
 */
namespace CyveNo.Views.MultiLivePlay
{
    class DebugInfo
    {
        public string protocol;
        public long resW;
        public long resH;
        public float decodeFrameRate;
        public float playFrameRate;
        public float dropRate;
        public string videoCodcType;
        public string audioCodcType;
    }
}
