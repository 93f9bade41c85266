/*
 * Output of H265ParameterSet parsing: the cropped picture size, the parsed VPS and SPS, and the
 * NAL list they came from.
 */
using System.Collections.Generic;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265Metrics
    {
        public int PixelWidth
        {
            get; set;
        }
        public int PixelHeight
        {
            get; set;
        }
        public H265VideoParameterSet VideoParameterSet
        {
            get; set;
        }
        public H265SequenceParameterSet SequenceParameterSet
        {
            get; set;
        }
        public List<H265NalUnit> Nals
        {
            get; internal set;
        }
    }
}
