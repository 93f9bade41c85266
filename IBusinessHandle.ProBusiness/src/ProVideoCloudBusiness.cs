/*
 * Declares ProVideoCloudBusiness for IVideoCloudMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProVideoCloudBusiness : IVideoCloudMethod
    {
        public ProVideoCloudBusiness()
        {
        }
    }
}
