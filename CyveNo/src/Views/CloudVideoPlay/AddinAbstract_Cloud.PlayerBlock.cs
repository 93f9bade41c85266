/*
 * Keeps the cloud player block view model passed to the constructor; only this class can replace
 * it.
 */
using DrareTra.Helpers;

namespace CyveNo.Views.CloudVideoPlay
{
    public abstract partial class AddinAbstract_Cloud
    {
        public CloudPlayerBlockItemVM PBlock { get; private set; }

        public AddinAbstract_Cloud(CloudPlayerBlockItemVM block)
        {
            PBlock = block;
        }
    }
}
