/*
 * Declares ProLogBusiness for ILogMethod, with only an empty constructor.
 */
using IBusiness;

namespace IBusinessHandle.ProBusiness
{
    public class ProLogBusiness : ILogMethod
    {
        public ProLogBusiness()
        {
        }
    }
}
