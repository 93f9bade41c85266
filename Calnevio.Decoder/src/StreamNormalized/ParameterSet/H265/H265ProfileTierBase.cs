/*
 * Profile data shared by the VPS and SPS objects. ParseProfileTierLevel replaces GeneralProfile
 * and gives the sub-layer arrays one entry per sub-layer below the highest.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265ProfileTierBase
    {
        public H265ProfileTierBase()
        {
            GeneralProfile = new H265ProfileGeneral();
        }

        public H265ProfileGeneral GeneralProfile { get; set; }

        public H265ProfileGeneral[] SubLayerH265Profile { get; set; }

        public bool[] SubLayerProfilePresentFlag { get; set; }

        public bool[] SubLayerLevelPresentFlag { get; set; }
    }
}
