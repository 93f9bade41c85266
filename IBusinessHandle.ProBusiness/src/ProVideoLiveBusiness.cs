/*
 * Declares ProVideoLiveBusiness for IVideoLiveMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProVideoLiveBusiness : IVideoLiveMethod
    {
        public ProVideoLiveBusiness()
        {
        }
    }
}
