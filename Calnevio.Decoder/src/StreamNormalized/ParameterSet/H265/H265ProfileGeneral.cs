/*
 * One profile, tier and level record, filled by ParseProfileTierLevel for the general layer or for
 * one sub-layer. Fields absent from the bitstream keep their defaults.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265ProfileGeneral
    {
        /// <summary>
        /// The 32 compatibility flags are allocated here because the parser writes into the array
        /// by index 0 to 31 and never assigns a new one.
        /// </summary>
        public H265ProfileGeneral()
        {
            ProfileCompatibilityFlag = new bool[32];
        }

        public long ProfileIdc { get; internal set; }

        public long ProfileSpace { get; internal set; }

        public bool TierFlag { get; internal set; }

        public bool[] ProfileCompatibilityFlag { get; set; }

        public bool ProgressiveSourceFlag { get; internal set; }

        public bool InterlacedSourceFlag { get; internal set; }

        public bool NonPackedConstraintFlag { get; internal set; }

        public bool FrameOnlyConstraintflag { get; internal set; }

        /// <summary>
        /// Raw 8-bit level code read from the bitstream.
        /// </summary>
        public long LevelIdc { get; internal set; }

        public bool Max12BitConstraintFlag { get; set; }

        public bool Max10BitConstraintFlag { get; internal set; }

        public bool Max8BitConstraintFlag { get; internal set; }

        public bool Max422ChromaConstraintFlag { get; internal set; }

        public bool Max420ChromaConstraintFlag { get; internal set; }

        public bool MaxMonochromeConstraintFlag { get; internal set; }

        public bool IntraConstraintFlag { get; internal set; }

        public bool OnePictureOnlyConstraintFlag { get; internal set; }

        public bool LowerBitrateConstrainerFlag { get; internal set; }

        public bool InbldFlag { get; internal set; }
    }
}
