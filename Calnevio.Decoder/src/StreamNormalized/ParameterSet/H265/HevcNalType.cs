/*
 * HEVC NAL unit types carry the standard's six-bit nal_unit_type values from 0 to 47, read from
 * bits 1 to 6 of the first header byte, so 0x40 gives (0x40 >> 1) & 0x3F = 32, a VPS. Values 0 to
 * 31 are slice types, and Unknown (255) lies outside the field's range.
 */
using System;
using System.Text;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public enum HevcNalType
    {
        #region  Hevc 定义的 Nal Type

        TrailN = 0, TrailR = 1, TsaN = 2, TsaR = 3, StsaN = 4,
        StsaR = 5, RadlN = 6, RadlR = 7, RaslN = 8, RaslR = 9,
        ReservedVclN10 = 10, ReservedVclN12 = 12, ReservedVclN14 = 14,
        ReservedVclR11 = 11, ReservedVclR13 = 13, ReservedVclR15 = 15,
        BlaWLp = 16, BlaWRadl = 17, BlaNLp = 18, IdrWRadl = 19, IdrNLp = 20,
        CraNut = 21, ReservedIrapVcl22 = 22, ReservedIrapVcl23 = 23,
        ReservedVcl24 = 24, ReservedVcl25 = 25, ReservedVcl26 = 26,
        ReservedVcl27 = 27, ReservedVcl28 = 28, ReservedVcl29 = 29,
        ReservedVcl30 = 30, ReservedVcl31 = 31, VpsNut = 32, SpsNut = 33,
        PpsNut = 34, AudNut = 35, EosNut = 36, EobNut = 37, FdNut = 38,
        PrefixSeiNut = 39, SuffixSeiNut = 40, ReservedNvcl41 = 41,
        ReservedNvcl42 = 42, ReservedNvcl43 = 43, ReservedNvcl44 = 44,
        ReservedNvcl45 = 45, ReservedNvcl46 = 46, ReservedNvcl47 = 47,

        #endregion

        Unknown = 255
    }
}
