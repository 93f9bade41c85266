/*
 * Holds the properties parsed from an H.264 stream: picture size, crop offsets, profile and level,
 * reference-frame and macroblock counts, picture order count and timing. Size, crop and profile
 * are public fields, while the rest have setters internal to the assembly, so outside callers can
 * only read them. The constructor guarantees that TimingInformation is never null and that it
 * starts marked as not present. ToString prints size, crop and profile/level on three lines.
 */
using System.Text;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H264
{
    public class H264Metrics
    {
        public int CropBottom;
        public int CropLeft;
        public int CropRight;
        public int CropTop;
        public int PixelHeight;

        public int PixelWidth;
        public H264Profile Profile;

        public H264Metrics()
        {
            // TimingInformation is created up front so readers can check TimingInformationPresent
            // without a null test.
            TimingInformation = new H264TimingInformation();
        }

        public int Level { get; internal set; }

        public bool GapsInFrameAllowed { get; internal set; }

        public long NumberOfReferenceFrames { get; internal set; }
        public long MacroblockWidth { get; internal set; }
        public long MacroblockHeight { get; internal set; }

        public long PictureOrderCount { get; internal set; }

        public bool Cropping { get; internal set; }

        public long SequenceId { get; internal set; }

        public H264TimingInformation TimingInformation { get; internal set; }

        public override string ToString()
        {
            var result = new StringBuilder("");

            result.AppendFormat("Pixel Width {0}, Pixel Height {1}\n", PixelWidth, PixelHeight);
            // The crop values are printed in left, top, right, bottom order, which is not the
            // order the fields are declared in.
            result.AppendFormat("Crop {0}, {1}, {2}, {3}\n", CropLeft, CropTop, CropRight, CropBottom);
            result.AppendFormat("Profile {0}, Level {1}\n", Profile, Level);
            return result.ToString();
        }

        public class H264TimingInformation
        {
            internal H264TimingInformation()
            {
                // Timing starts absent; the tick and scale values mean nothing until a parser sets
                // this flag.
                TimingInformationPresent = false;
            }

            public bool TimingInformationPresent { get; internal set; }

            public long NumUnitsInTick { get; internal set; }

            public long Timescale { get; internal set; }

            public bool FixedFramerate { get; internal set; }
        }
    }
}
